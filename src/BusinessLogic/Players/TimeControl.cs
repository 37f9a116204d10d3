/*
 * Holds a per-move search limit of either depth or time, using int.MaxValue to mean
 * no limit on the other bound; instances come from the factories or subclasses, since the
 * constructor is protected.
 */
using System.Globalization;
namespace Pragmatichess.BusinessLogic.Players
{
	public class TimeControl
	{
		private int _maxDepth;
		private int _maxMillisecondsPerMove;
		public static TimeControl Default
		{
			get
			{
				// Three seconds per move with no depth limit.
				return CreateFixedTime(3000);
			}
		}
		protected TimeControl(int maxDepth, int maxMillisecondsPerMove)
		{
			this._maxDepth = maxDepth;
			this._maxMillisecondsPerMove = maxMillisecondsPerMove;
		}
		public static TimeControl CreateFixedTime(int milliseconds)
		{
			return new TimeControl(int.MaxValue, milliseconds);
		}
		public static TimeControl CreateFixedDepth(int depth)
		{
			return new TimeControl(depth, int.MaxValue);
		}
		public int MaxDepth
		{
			get
			{
				return this._maxDepth;
			}
		}
		public int MaxMillisecondsPerMove
		{
			get
			{
				return this._maxMillisecondsPerMove;
			}
		}
		public override string ToString()
		{
			// A depth limit is reported before a time limit; only when both equal int.MaxValue
			// does the text read infinite.
			if (this._maxDepth != int.MaxValue)
			{
				return string.Format(CultureInfo.InvariantCulture, "depth {0}", this._maxDepth);
			}
			if (this._maxMillisecondsPerMove != int.MaxValue)
			{
				return string.Format(CultureInfo.InvariantCulture, "movetime {0}", this._maxMillisecondsPerMove);
			}
			return "infinite";
		}
	}
}
