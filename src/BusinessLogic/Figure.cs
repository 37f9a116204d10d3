namespace Pragmatichess.BusinessLogic
{
    /// <summary>
	/// Piece codes.
    /// </summary>
    public static class Figure
	{
        /// <summary>
		/// White pawn.
        /// </summary>
        public const byte WP = 0;

        /// <summary>
		/// White knight.
        /// </summary>
        public const byte WN = 1;

        /// <summary>
		/// White bishop.
        /// </summary>
        public const byte WB = 2;

        /// <summary>
		/// White rook.
        /// </summary>
        public const byte WR = 3;

        /// <summary>
		/// White queen.
        /// </summary>
        public const byte WQ = 4;

        /// <summary>
		/// White king.
        /// </summary>
        public const byte WK = 5;
        
        /// <summary>
		/// Empty.
        /// </summary>
        public const byte Empty = 6;

        /// <summary>
		/// Black pawn.
        /// </summary>
        public const byte BP = 7;

        /// <summary>
		/// Black knight.
        /// </summary>
        public const byte BN = 8;

        /// <summary>
		/// Black bishop.
        /// </summary>
        public const byte BB = 9;

        /// <summary>
		/// Black rook.
        /// </summary>
        public const byte BR = 10;

        /// <summary>
		/// Black queen.
        /// </summary>
        public const byte BQ = 11;

        /// <summary>
		/// Black king.
        /// </summary>
        public const byte BK = 12;

		 /// <summary>
		/// Determines whether specified value is white piece.
		/// </summary>
		/// <param name="figure">The value.</param>
		/// <returns>
		/// true - figure is white, otherwise false.
		/// </returns>
		public static bool IsWhite(int figure)
		{
			// The codes 0 to 5 are white and 7 to 12 are black; Empty (6) belongs to neither,
			// which is why both tests use strict comparisons.
			return (figure < Empty);
		}

		/// <summary>
		/// Determines whether specified value is black piece.
		/// </summary>
		/// <param name="figure">The value.</param>
		/// <returns>
		/// true - figure is black, otherwise false.
		/// </returns>
		public static bool IsBlack(int figure)
		{
			return (figure > Empty);
		}

		/// <summary>
        /// Converts specified value to white type piece.
		/// </summary>
        /// <param name="figure">The piece.</param>
		/// <returns>Converted value.</returns>
		public static int ToWhite(int figure)
		{
			if (figure > Empty)
			{
				// The two colours are offset by 7, for example BQ 11 becomes WQ 4. Empty passes
				// through unchanged.
				figure -= 7;
			}

			return figure;
		}

		/// <summary>
        /// Converts specified value to black type piece.
		/// </summary>
        /// <param name="figure">The value.</param>
		/// <returns>Converted value.</returns>
		public static int ToBlack(int figure)
		{
			if (figure < Empty)
			{
				figure += 7;
			}

			return figure;
		}
	}
}
