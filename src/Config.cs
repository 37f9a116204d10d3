/*
 * Settings kept between runs: each side's player type name, game text, board orientation and
 * strength level.
 */
namespace Pragmatichess
{
	using BusinessLogic.Players;

	public class Config
	{
		public string WhitePlayer = typeof(HumanPlayer).Name;
		public string BlackPlayer = typeof(PragmaticPlayer).Name;

		public string Pgn = "[FEN \"1q3r1k/6pp/8/4N3/8/1Q5P/6P1/7K w - - 0 1\"]\n*";

		public bool WhiteBottom = true;

		public int Level = 1;
	}
}
