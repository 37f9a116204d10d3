/*
 * Exercises the game model, PGN round trips through GameTableManagement, the move rules, the
 * computer players and the application form end to end. Play turns SAN strings into moves and
 * fails the test at the first move SanConverter cannot read. Several tests build a
 * WinChessApplication, drive it through HumanMove, LoadGame and SaveGame, and dispose it at the
 * end. One test waits on ChangeGameEvent for a reply that a computer player makes on another
 * thread. Some tests depend on the machine: an engine at a fixed path, the help file beside the
 * assembly, and the temp folder.
 */
using System.Data;
using System.Globalization;
using System.IO;
using Pragmatichess.BusinessLogic;
using Pragmatichess.BusinessLogic.Players;
using Xunit;

namespace Pragmatichess.Tests
{
	public class GameTests
	{
		/// <summary>
		/// Each step replaces the game with the one MakeMove returns, using the move stored on the
		/// position SanConverter built; the SAN text is the assertion message, so a failure names
		/// the move that was refused.
		/// </summary>
		static Game Play(Game game, params string[] sans)
		{
			foreach (string san in sans)
			{
				Board next = SanConverter.GetPosition(game.CurrentPosition, san);
				Assert.True(next != null, san);
				game = game.MakeMove(next.Move);
			}
			return game;
		}

		[Fact]
		public void ShortGameEndsInMateAndSurvivesPgn()
		{
			Game game = Play(new Game(), "f3", "e5", "g4", "Qh4#");
			Assert.Equal(GameResult.Checkmate, game.Result());
			Assert.Equal("0-1", game.ResultString());
			// Once the game is mated, MakeMove returns null instead of a game.
			Assert.Null(game.MakeMove(Move.Parse("e2e4")));

			DataTable table = GameTableManagement.CreateGameTable();
			GameTableManagement.AddGame(table, game);
			GameTableManagement.AddGame(table, Play(new Game(), "e4"));
			// Both games go through one PGN string. Five positions come back for the first game:
			// the start plus four moves. The second game comes back with two.
			DataTable read = GameTableManagement.LoadGameTable(new StringReader(GameTableManagement.GetPgn(table)));
			Assert.Equal(2, read.Rows.Count);
			Game back = GameTableManagement.CreateGame(read.Rows[0]);
			Assert.Equal(5, back.Count);
			Assert.Equal(GameResult.Checkmate, back.Result());
			Assert.Equal(2, GameTableManagement.CreateGame(read.Rows[1]).Count);

			// Castling that gives check is written and read with its "+".
			table = GameTableManagement.CreateGameTable();
			GameTableManagement.AddGame(table, Play(new Game(Board.Parse("5k2/8/8/8/8/8/8/4K2R w K - 0 1")), "O-O+"));
			string pgn = GameTableManagement.GetPgn(table);
			Assert.Contains("1. O-O+ *", pgn);
			// Two positions are the start and the castling.
			Assert.Equal(2, GameTableManagement.CreateGame(GameTableManagement.LoadGameTable(new StringReader(pgn)).Rows[0]).Count);
		}

		[Fact]
		public void IllegalMoveIsRefused()
		{
			Assert.Null(SanConverter.GetPosition(Board.InitialClassic, "e5"));
			Assert.Null(SanConverter.GetPosition(Board.InitialClassic, "Ke2"));
		}

		[Fact]
		public void CastlingEnPassantAndPromotion()
		{
			Game game = Play(new Game(), "e4", "d5", "e5", "f5", "exf6", "Nc6", "fxg7", "Be6", "gxh8=Q", "Qd6", "Nf3", "O-O-O", "Be2", "Nf6", "O-O");
			Board board = game.CurrentPosition;
			Assert.Equal(MoveType.ShortCastling, board.Move.MoveType);
			Assert.Equal((int)Piece.WhiteKing, (int)board[Square.Parse("g1")]);
			Assert.Equal((int)Piece.BlackKing, (int)board[Square.Parse("c8")]);
			Assert.Equal((int)Piece.WhiteQueen, (int)board[Square.Parse("h8")]);
			// The emptied f5 shows that exf6 removed the pawn that had just moved past it.
			Assert.Equal((int)Piece.Empty, (int)board[Square.Parse("f5")]);

			// Thirty captures before a pawn that may promote no longer leave room for its four
			// promotions; the generator keeps what fits and the quiet moves.
			Play(new Game(Board.Parse("1N2N1NK/N2NN2N/2n2n2/NN1NN1NN/NN1NN1NN/2n2n2/N2NN2p/kN1NN1N1 b - - 0 1")), "Nd8");
		}

		[Fact]
		public void ThreefoldRepetitionIsADraw()
		{
			Game game = Play(new Game(), "Nf3", "Nf6", "Ng1", "Ng8", "Nf3", "Nf6", "Ng1", "Ng8");
			Assert.Equal(GameResult.Draw, game.Result());
			// Index 7 is one move before the end. By then the start position has appeared only at
			// indices 0 and 4, so Result judges the current index rather than the end of the game.
			Assert.Equal(GameResult.None, game.ChangeIndex(7).Result());
		}

		[Fact]
		public void DefaultSettingsPgnLoadsItsPosition()
		{
			// The PGN in the default settings must parse into a single position with white to
			// move.
			DataTable table = GameTableManagement.LoadGameTable(new StringReader(new Configuration.Config().Pgn));
			Game game = GameTableManagement.CreateGame(table.Rows[0]);
			Assert.Equal(1, game.Count);
			Assert.True(game.WhiteMove);
		}

		[Fact]
		public void OlderApplicationTakesTheHumanMove()
		{
			var app = new Pragmatichess.BusinessLogic.Games.ChessApplication();
			HumanPlayer.MakeMove(app, Move.Parse("e2e4"));
			Assert.False(app.Game.WhiteMove);
		}

		[Fact]
		public void PragmaticPlayerFindsMateInOne()
		{
			// Searching to depth 3 is enough to find a mate in one.
			Assert.True(Test.EpdTest("6k1/5ppp/8/8/8/8/8/R5K1 w - - bm Ra8#;", new PragmaticPlayer(), TimeControl.CreateFixedDepth(3)));
		}

		[Theory]
		[InlineData("PragmaticPlayer", "")]
		[InlineData("UciPlayer", "/usr/games/stockfish")]
		public void ComputerPlayerAnswersTheHumanMove(string playerType, string properties)
		{
			var app = new Forms.WinChessApplication();
			app.LoadBlackPlayer(playerType, properties);
			app.TimeControl = TimeControl.CreateFixedDepth(4);
			var answered = new System.Threading.ManualResetEvent(false);
			// The handler runs on every game change, but the count reaches 3 only with the reply:
			// the start, e4, and the answer. The UCI case needs an engine at the given path.
			app.ChangeGameEvent += delegate { if (app.Game.Count == 3) answered.Set(); };
			app.HumanMove(Move.Parse("e2e4"));
			Assert.True(answered.WaitOne(20000));
			Assert.True(app.Game.WhiteMove);
			app.Dispose();
		}

		[Fact]
		public void SavedFenAndPgnFilesOpenAgain()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Saving under a culture whose date format differs from the PGN date form checks that
			// the Date tag is still written with dots and a four-digit year.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			var app = new Forms.WinChessApplication();
			app.HumanMove(Move.Parse("e2e4"));
			string fen = Path.Combine(Path.GetTempPath(), "pragmatichess-test.fen");
			string pgn = Path.ChangeExtension(fen, ".pgn");
			app.SaveGame(fen);
			app.SaveGame(pgn);
			CultureInfo.CurrentCulture = culture;
			Assert.Matches("\\[Date \"\\d{4}\\.\\d\\d\\.\\d\\d\"\\]", File.ReadAllText(pgn));
			app.NewGame();
			app.LoadGame(fen);
			// The FEN file holds only the position, so one position comes back with black to move;
			// the PGN file gives back both positions.
			Assert.Equal(1, app.Game.Count);
			Assert.False(app.Game.WhiteMove);
			app.LoadGame(pgn);
			Assert.Equal(2, app.Game.Count);
			app.Dispose();
		}

		[Fact]
		public void GameWithAnAddressGetsTheEmailPlayer()
		{
			DataTable table = GameTableManagement.LoadGameTable(new StringReader("[White \"me@example.org\"]\n[Black \"you@example.org\"]\n\n1. e4 *\n"));
			var app = new Forms.WinChessApplication();
			// The address-shaped White name makes the application give white the email player,
			// while black gets a human player.
			app.LoadGame(table.Rows[0]);
			Assert.IsType<HumanPlayer>(app.BlackPlayer);
			Assert.IsType<Pragmatichess.BusinessLogic.Players.EmailPlayer>(app.WhitePlayer);
			app.Dispose();
		}

		[Fact]
		public void HelpFileLiesNextToTheProgram()
		{
			// The assembly's CodeBase gives the program's folder; the help file's first four
			// bytes, read as ASCII, must match the signature.
			string folder = Path.GetDirectoryName(new System.Uri(typeof(Forms.MainForm).Assembly.CodeBase).LocalPath);
			byte[] header = new byte[4];
			using (FileStream chm = File.OpenRead(Path.Combine(folder, "pragmatichess.chm")))
			{
				chm.Read(header, 0, 4);
			}
			Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(header));
		}
	}
}
