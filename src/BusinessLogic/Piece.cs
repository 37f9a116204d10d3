/*
 * Piece codes run white 0–5, empty 6, black 7–12, with the kinds in the same order for both
 * colors.
 */
namespace Pragmatichess.BusinessLogic
{
	public class Piece
	{
		public const byte WhitePawn   = 0x00;
		public const byte WhiteKnight = 0x01;
		public const byte WhiteBishop = 0x02;
		public const byte WhiteRook   = 0x03;
		public const byte WhiteQueen  = 0x04;
		public const byte WhiteKing   = 0x05;
		public const byte Empty       = 0x06;
		public const byte EmptySquare = Empty;
		public const byte BlackPawn   = 0x07;
		public const byte BlackKnight = 0x08;
		public const byte BlackBishop = 0x09;
		public const byte BlackRook   = 0x0a;
		public const byte BlackQueen  = 0x0b;
		public const byte BlackKing   = 0x0c;

		public static bool IsWhite(int piece)
		{
			// Empty is neither white nor black.
			return piece < Empty;
		}

		public static bool IsBlack(int piece)
		{
			return piece > Empty;
		}

		public static int ToOpponent(int piece)
		{
			// Same kind of piece, other color, found through the gap of 7: WhiteRook 3 becomes
			// BlackRook 10, and Empty stays 6.
			if (piece < Empty)
			{
				return piece + 7;
			}
			if (piece > Empty)
			{
				return piece - 7;
			}
			return Empty;
		}
	}
}
