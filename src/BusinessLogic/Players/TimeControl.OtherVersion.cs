using System;
using System.Globalization;

namespace Pragmatichess.BusinessLogic.Players
{
	/// <summary>
    /// Described time for a move.
	/// </summary>
	public class TimeControl
	{
        /// <summary>
		/// Максимальное число полуходов.
        /// </summary>
		private int maxDepth;

        /// <summary>
		/// Максимальное число миллисекунд для одного хода.
        /// </summary>
		private int maxMillisecondsPerMove;

		/// <summary>
		/// Creates a new <see cref="TimeControl"/>.
		/// </summary>
        public TimeControl()
            : this(int.MaxValue, 3000)
		{
		}

		/// <summary>
		/// Creates a new <see cref="TimeControl"/>.
		/// </summary>
		/// <param name="maxDepthArg">Максимальное число полуходов.</param>
		/// <param name="maxMillisecondsPerMoveArg">Максимальное число миллисекунд для одного хода.</param>
        public TimeControl(int maxDepthArg, int maxMillisecondsPerMoveArg)
		{
			// Int32.MaxValue in either field means no limit, and ToString relies on that value.
			this.maxDepth = maxDepthArg;
			this.maxMillisecondsPerMove = maxMillisecondsPerMoveArg;
		}

        public static TimeControl CreateFixedTime(int maxMillisecondsPerMoveArg)
        {
            return new TimeControl(Int32.MaxValue, maxMillisecondsPerMoveArg);
        }

        public static TimeControl CreateFixedDepth(int maxDepthArg)
        {
            return new TimeControl(maxDepthArg, Int32.MaxValue);
        }

        /// <summary>
		/// Максимальное число полуходов.
        /// </summary>
		/// <value>Максимальное число полуходов.</value>
		public int MaxDepth
		{
			get
			{
				return this.maxDepth;
			}
		}

        /// <summary>
		/// Максимальное число миллисекунд для одного хода.
        /// </summary>
		/// <value>Максимальное число миллисекунд для одного хода.</value>
		public int MaxMillisecondsPerMove
		{
			get
			{
				return this.maxMillisecondsPerMove;
			}
		}

		/// <summary>
		/// Returns a textual description of the time control.
		/// </summary>
		/// <returns>"depth N", "movetime N" or "infinite".</returns>
		public override string ToString()
		{
			// Depth takes precedence: if both limits are set, only the depth is reported.
			if (this.maxDepth != Int32.MaxValue)
			{
				return string.Format(CultureInfo.InvariantCulture, "depth {0}", this.maxDepth);
			}

			if (this.maxMillisecondsPerMove != Int32.MaxValue)
			{
				return string.Format(CultureInfo.InvariantCulture, "movetime {0}", this.maxMillisecondsPerMove);
			}

			return "infinite";
		}
	}
}
