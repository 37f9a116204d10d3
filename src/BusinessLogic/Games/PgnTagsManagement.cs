/*
 * Converts between Game objects and PgnTags, and moves PgnTags to and from text. Reading goes
 * through LoadPgnTable, then GameFromPgnTags, which replays the move words on a start board.
 * Writing goes through PgnTagsFromGame, then SavePgnTags. The move text written by GetMovesString
 * ends with the result string, which is what LoadPgnTable looks for to close a game. The
 * CurrentIndex tag carries the shown position across a save and load.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Pragmatichess.BusinessLogic.Utilities;

namespace Pragmatichess.BusinessLogic.Games
{
	/// <summary>
	/// Converting between pgn tags and game.
	/// </summary>
	public class PgnTagsManagement
	{
		#region Methods

		/// <summary>
		/// Returns a new game constructed from pgn's tags.
		/// </summary>
		/// <param name="pgnTags"></param>
		/// <returns></returns>
		public static Game GameFromPgnTags(PgnTags pgnTags)
		{
			if (pgnTags == null)
			{
				throw new ArgumentNullException("pgnTags");
			}
			// An empty or missing FEN means the classic start; board 0 of the game is always the
			// start board.
			Board board = IsNullOrEmpty(pgnTags.Fen) ? Board.InitialClassic : Board.Parse(pgnTags.Fen);
			ArrayList boards = new ArrayList();
			boards.Add(board);
			Board currentBoard = board;
			// Words are taken one at a time, and a number prefix is cut at the first dot, so
			// "12.e4" becomes "e4" and a bare "12." becomes empty. Any word for which
			// SanConverter.GetBoard returns null is skipped, so the list holds the start board
			// plus one board per accepted move.
			string[] words = pgnTags.Moves.Split(' ');
			foreach(string san in words)
			{
				string noDotsSan = san;
				int dot = san.IndexOf('.');
				if (dot >= 0)
				{
					noDotsSan = san.Substring(dot+1);
				}
				Board newBoard = Utilities.SanConverter.GetBoard(currentBoard, noDotsSan);
				if (newBoard != null)
				{
					currentBoard = newBoard;
					boards.Add(currentBoard);
				}
			}
			Board[] boardArray = (Board[])boards.ToArray(typeof(Board));
			int currentIndex = pgnTags.CurrentIndex;
			// An out-of-range index, including the default -1, falls back to the last board: with
			// 3 boards, -1 becomes 2.
			if (currentIndex < 0 || currentIndex >= boardArray.Length)
			{
				currentIndex = boardArray.Length-1;
			}
			Game game = new Game(pgnTags, boardArray, currentIndex);
			return game;
		}

		/// <summary>
		/// Returns the PGN tags constructed from the game.
		/// </summary>
		/// <param name="game"></param>
		/// <returns></returns>
		public static PgnTags PgnTagsFromGame(Game game)
		{
			if (game == null)
			{
				throw new ArgumentNullException("game");
			}
			// Writes into the object that game.PgnTags returns and hands that same object back,
			// rather than building a new one.
			PgnTags pgnTags = game.PgnTags;
			pgnTags.Result = game.ResultString();
			pgnTags.CurrentIndex = game.CurrentIndex;
			// If the start is the classic initial position, Variant and Fen are left as they were.
			// Any other start is stored as FEN, and a start that is not classic at all also gets
			// the variant tag.
			if (!game.StartBoard.IsInitialClassic())
			{
				if (!game.StartBoard.IsClassic())
				{
					pgnTags.Variant = "Fischerandom";
				}
				pgnTags.Fen = game.StartBoard.ToFen();
			}
			pgnTags.Moves = GetMovesString(game);
			return pgnTags;
		}

		public static PgnTags[] LoadPgnTable(TextReader tr)
		{
			if (tr == null)
			{
				throw new ArgumentNullException("tr");
			}
			ArrayList tables = new ArrayList();
			PgnTags pgnTags = new PgnTags();
			StringBuilder sb = new StringBuilder();
			while(true)
			{
				String line = tr.ReadLine();
				if (line == null)
				{
					break;
				}
				line = line.Trim();
				if (line.Length == 0)
				{
					continue;
				}
				string tagName, tagValue;
				if (GetTag(line, out tagName, out tagValue))
				{
					pgnTags.SetTag(tagName, tagValue);
					continue;
				}
				sb.Append(line);
				sb.Append(" ");
				// A move line that contains the current Result value closes the game; with the
				// default "*", the text needs a "*". Move text after the last such line is not
				// returned.
				if (line.IndexOf(pgnTags.Result) >= 0)
				{
					pgnTags.Moves = sb.ToString();
					tables.Add(pgnTags);
					pgnTags = new PgnTags();
					sb = new StringBuilder();
				}
			}
			return (PgnTags[])tables.ToArray(typeof(PgnTags));
		}

        private static bool IsNullOrEmpty(String s)
        {
            return s == null || s.Length == 0;
        }

		internal static void SavePgnTags(TextWriter tw, PgnTags pgnTags)
		{
			WriteTag(tw, "Event",  pgnTags.Event);
			WriteTag(tw, "Site",   pgnTags.Site);
			WriteTag(tw, "Date",   pgnTags.Date);
			WriteTag(tw, "Round",  pgnTags.Round);
			WriteTag(tw, "White",  pgnTags.White);
			WriteTag(tw, "Black",  pgnTags.Black);
			WriteTag(tw, "Result", pgnTags.Result);
			if (!IsNullOrEmpty(pgnTags.Variant))
			{
				WriteTag(tw, "Variant", pgnTags.Variant);
			}
			if (!IsNullOrEmpty(pgnTags.Fen))
			{
				// SetUp is written alongside FEN, but SetTag has no case for it, so it is dropped
				// when read back.
				WriteTag(tw, "SetUp", "1");
				WriteTag(tw, "FEN", pgnTags.Fen);
			}
			WriteTag(tw, "CurrentIndex", pgnTags.CurrentIndex.ToString(CultureInfo.InvariantCulture));
			tw.WriteLine();
			tw.WriteLine(pgnTags.Moves);
			tw.WriteLine();
		}

		private static string GetMovesString(Game game)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				for (int i = 1; i < game.Count; i++)
				{
					Board previousBoard = game[i-1];
					Board nextBoard = game[i];
					// A move number goes before each white move, detected because the board after
					// it has black to move. For i = 1 this writes "1. ", and for i = 3 it writes
					// "2. ".
					if (!nextBoard.WhiteMove)
					{
						sw.Write("{0}. ", i / 2 + 1);
					}
					string san = SanConverter.GetSan(previousBoard, nextBoard.Move);
					sw.Write(san);
					sw.Write(' ');
				}
				sw.Write(game.ResultString());
				return sw.ToString();
			}
		}

		private static void WriteTag(TextWriter tw, string tagName, object tagValue)
		{
			tw.WriteLine("[{0} \"{1}\"]", tagName, tagValue);
		}

		private static bool GetTag(string s, out string tagName, out string tagValue)
		{
			tagName = string.Empty;
			tagValue = string.Empty;
			// The name runs from after the bracket to the first quote, and the value from the
			// first quote to the last, both trimmed: [Round "3"] gives Round and 3. A bracketed
			// line with no quote makes Substring throw.
			if (s.StartsWith("[") && s.EndsWith("]"))
			{
				int i = s.IndexOf("\"");
				int j = s.LastIndexOf("\"");
				tagName  = s.Substring(1, i-1).Trim();
				tagValue = s.Substring(i+1, j-i-1).Trim();
				if (tagName.Length > 0)
				{
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
