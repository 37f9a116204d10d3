/*
 * Numbers the 64 squares from 0 at a8 to 63 at h1, row by row, so the low three bits give the file
 * and the high bits count rows down from rank 8; helpers split an index, mirror it, and convert to
 * and from names like e4.
 */
using System;
namespace Pragmatichess.BusinessLogic
{
	public class Square
	{
		public const byte A8 = 0;
		public const byte B8 = 1;
		public const byte C8 = 2;
		public const byte D8 = 3;
		public const byte E8 = 4;
		public const byte F8 = 5;
		public const byte G8 = 6;
		public const byte H8 = 7;
		public const byte A7 = 8;
		public const byte B7 = 9;
		public const byte C7 = 10;
		public const byte D7 = 11;
		public const byte E7 = 12;
		public const byte F7 = 13;
		public const byte G7 = 14;
		public const byte H7 = 15;
		public const byte A6 = 16;
		public const byte B6 = 17;
		public const byte C6 = 18;
		public const byte D6 = 19;
		public const byte E6 = 20;
		public const byte F6 = 21;
		public const byte G6 = 22;
		public const byte H6 = 23;
		public const byte A5 = 24;
		public const byte B5 = 25;
		public const byte C5 = 26;
		public const byte D5 = 27;
		public const byte E5 = 28;
		public const byte F5 = 29;
		public const byte G5 = 30;
		public const byte H5 = 31;
		public const byte A4 = 32;
		public const byte B4 = 33;
		public const byte C4 = 34;
		public const byte D4 = 35;
		public const byte E4 = 36;
		public const byte F4 = 37;
		public const byte G4 = 38;
		public const byte H4 = 39;
		public const byte A3 = 40;
		public const byte B3 = 41;
		public const byte C3 = 42;
		public const byte D3 = 43;
		public const byte E3 = 44;
		public const byte F3 = 45;
		public const byte G3 = 46;
		public const byte H3 = 47;
		public const byte A2 = 48;
		public const byte B2 = 49;
		public const byte C2 = 50;
		public const byte D2 = 51;
		public const byte E2 = 52;
		public const byte F2 = 53;
		public const byte G2 = 54;
		public const byte H2 = 55;
		public const byte A1 = 56;
		public const byte B1 = 57;
		public const byte C1 = 58;
		public const byte D1 = 59;
		public const byte E1 = 60;
		public const byte F1 = 61;
		public const byte G1 = 62;
		public const byte H1 = 63;
		/// <summary>
		/// Index within the row: 0 is the a-file, 7 the h-file.
		/// </summary>
		public static int File(int square)
		{
			return square & 7;
		}
		/// <summary>
		/// Row counted from the top: 0 is rank 8, 7 is rank 1, so E4 (36) gives 4.
		/// </summary>
		public static int Rank(int square)
		{
			return square >> 3;
		}
		/// <summary>
		/// A square is dark when file and row parity differ: A8 (0) gives 0 vs 0, light; B8 (1)
		/// gives 1 vs 0, dark.
		/// </summary>
		public static bool IsDark(int square)
		{
			return (square & 1) != (square >> 3 & 1);
		}
		/// <summary>
		/// Flips the row and keeps the file, so E2 (52, row 6) maps to row 1, index 12, which is
		/// E7.
		/// </summary>
		public static int Symmetric(int square)
		{
			return (7 - Rank(square)) * 8 + File(square);
		}
		public static char GetFileName(int square)
		{
			return (char)('a' + File(square));
		}
		public static char GetRankName(int square)
		{
			// Row 0 gives '8' and row 7 gives '1'.
			return (char)('8' - Rank(square));
		}
		public static string GetName(int square)
		{
			return string.Concat(GetFileName(square), GetRankName(square));
		}
		public static int Parse(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// Expects at least two characters and checks no range: "e4" gives 4 + ('8' - '4') * 8 =
			// 36, which is E4.
			return name[0] - 'a' + ('8' - name[1]) * 8;
		}
	}
}
