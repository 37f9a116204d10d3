/*
 * Checks one test position: ParseEpd builds a game and the expected move from the text, then
 * EpdTest lets the engine move and compares the two moves by reference.
 */
using Pragmatichess.BusinessLogic.Games;
using Pragmatichess.BusinessLogic.Utilities;
using System;
namespace Pragmatichess.BusinessLogic.Players
{
	public class Test
	{
		public static bool EpdTest(string epd, PragmaticPlayer player, TimeControl timeControl)
		{
			if (epd == null)
			{
				throw new ArgumentNullException("epd");
			}
			if (player == null)
			{
				throw new ArgumentNullException("player");
			}
			if (timeControl == null)
			{
				throw new ArgumentNullException("timeControl");
			}
			Game game;
			Move bestMove;
			ParseEpd(epd, out game, out bestMove);
			Move move = player.CompMove(game, timeControl);
			return object.ReferenceEquals(move, bestMove);
		}
		internal static void ParseEpd(string epd, out Game game, out Move bestMove)
		{
			int bmIndex = epd.IndexOf("bm");
			int semicolonIndex = epd.IndexOf(";");
			// Text before bm becomes the position, with 0 1 appended as the move counters; bm must
			// be present and precede the first semicolon, else IndexOf gives -1 and Substring
			// throws.
			string fen = epd.Substring(0, bmIndex) + "0 1";
			// Skips bm and one space, so "w - - bm Qd1+;" yields the move name Qd1+.
			int nameStart = bmIndex + 3;
			string name = epd.Substring(nameStart, semicolonIndex - nameStart);
			game = new Game(Board.Parse(fen));
			bestMove = SanConverter.GetPosition(game.CurrentPosition, name).Move;
		}
	}
}
