/*
 * Records a game as its PGN tags, the array of positions from the start, and the index of the
 * position being shown. Game objects are not modified after construction: MakeMove and the Goto
 * methods return new ones, this one, or null when the index is out of range. Result checks
 * threefold repetition over the earlier positions first, then the board-level tests for mate,
 * stalemate, the fifty-move rule and insufficient material.
 */
using System;
using System.Globalization;
using System.IO;

namespace Pragmatichess.BusinessLogic.Games
{
	public sealed class Game
	{
		private PgnTags _pgnTags;
		private Board[] _boards;
		private int _currentIndex;

		internal Game(PgnTags pgnTags, Board[] boards, int currentIndex)
		{
			if (pgnTags == null)
			{
				throw new ArgumentNullException("pgnTags");
			}
			if (boards == null)
			{
				throw new ArgumentNullException("boards");
			}
			if (currentIndex < 0 || currentIndex >= boards.Length)
			{
				throw new ArgumentOutOfRangeException("currentIndex");
			}

			_pgnTags = pgnTags;
			_boards = boards;
			_currentIndex = currentIndex;
		}

		/// <summary>
		/// Starts at index 0 with empty tags.
		/// </summary>
		private Game(Board board)
		{
			if (board == null)
			{
				throw new ArgumentNullException("board");
			}
			_pgnTags = new PgnTags();
			_boards = new Board[] {board};
		}

		public static Game NewChess
		{
			get
			{
				Board board = Board.InitialClassic;
				return new Game(board);
			}
		}

		public static Game NewChess960
		{
			get
			{
				int id = random.Next(960);
				Board board = Board.FromId(id);
				return new Game(board);
			}
		}

		public static Game FromFen(string fen)
		{
			Board board = Board.Parse(fen);
			return new Game(board);
		}

		public PgnTags PgnTags
		{
			get { return _pgnTags; }
		}

		public int Count
		{
			get { return _boards.Length; }
		}

		public Board this[int boardIndex]
		{
			get { return _boards[boardIndex]; }
		}

		public int CurrentIndex
		{
			get { return _currentIndex; }
		}

		public Board StartBoard
		{
			get { return _boards[0]; }
		}

		public Board CurrentBoard
		{
			get { return _boards[_currentIndex]; }
		}

		public bool WhiteMove
		{
			get { return CurrentBoard.WhiteMove; }
		}

		/// <summary>
		/// The same boards in the game class that the players think over.
		/// </summary>
		internal BusinessLogic.Game ToPlayerGame()
		{
			return new BusinessLogic.Game(new Tags(), _boards, _currentIndex);
		}

		public override string ToString()
		{
			return ToPgn();
		}

		public string ToPgn()
		{
			PgnTags pgnTags = PgnTagsManagement.PgnTagsFromGame(this);
			using (TextWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				PgnTagsManagement.SavePgnTags(writer, pgnTags);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Returns null when the game is already decided or the move is illegal. Positions after
		/// the current index are dropped, so playing from an earlier position branches the game: at
		/// index 3 of 10 boards, the result holds boards 0 to 4.
		/// </summary>
		public Game MakeMove(Move move)
		{
			if(move == null)
			{
				throw new ArgumentNullException("move");
			}
			if (Result() != GameResult.None)
			{
				return null;
			}
			Board nextBoard = CurrentBoard.MakeMove(move);
			if(nextBoard == null)
			{
					return null;
			}
			int nextIndex = CurrentIndex + 1;
			Board[] nextBoards = new Board[nextIndex + 1];
			Array.Copy(_boards, 0, nextBoards, 0, nextIndex);
			nextBoards[nextIndex] = nextBoard;
			return new Game(_pgnTags, nextBoards, nextIndex);
		}

		public Game GotoFirst()
		{
			return ChangeIndex(0);
		}

		public Game GotoPrevious()
		{
			return ChangeIndex(CurrentIndex - 1);
		}

		public Game GotoNext()
		{
			return ChangeIndex(CurrentIndex + 1);
		}

		public Game GotoLast()
		{
			return ChangeIndex(Count - 1);
		}

		/// <summary>
		/// Returns this for the same index; otherwise the new Game shares the same boards array.
		/// </summary>
		private Game ChangeIndex(int currentIndex)
		{
			if (currentIndex == _currentIndex)
			{
				return this;
			}
			if(currentIndex < 0 || currentIndex >= Count)
			{
				return null;
			}
			return new Game(_pgnTags, _boards, currentIndex);
		}

		public GameResult Result()
		{
			if (IsThreeFoldRepetition())
			{
				return GameResult.Draw;
			}

			return Result(CurrentBoard);
		}

		/// <summary>
		/// A checkmate counts against the side to move.
		/// </summary>
		internal string ResultString()
		{
			GameResult result = Result();
			if (result == GameResult.None)
			{
				return "*";
			}
			if (result == GameResult.Draw)
			{
				return "1/2-1/2";
			}
			if (result == GameResult.Checkmate)
			{
				return WhiteMove ? "0-1" : "1-0";
			}
			throw new InvalidOperationException();
		}

		internal static GameResult Result(Board board)
		{
			if (board == null)
			{
				throw new ArgumentNullException("board");
			}

			if(!board.ExistLegalMove())
			{
				return board.Check ? GameResult.Checkmate : GameResult.Draw;
			}

			if (board.IsDrawFiftyMove())
			{
				return GameResult.Draw;
			}
			if (board.IsDrawInsufficientMaterial())
			{
				return GameResult.Draw;
			}
			
			return GameResult.None;
		}

		/// <summary>
		/// Counts earlier positions equal to the current one; two matches plus the current position
		/// make three occurrences.
		/// </summary>
		private bool IsThreeFoldRepetition()
		{
			int count = 0;
			for(int i=0; i<CurrentIndex; i++)
			{
				if (CurrentBoard.IsRepetition(_boards[i]))
				{
					count++;
				}
			}
			return count >= 2;
		}

		private readonly static Random random = new Random();
	}
}
