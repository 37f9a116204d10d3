namespace Pragmatichess.BusinessLogic.Utilities
{
	/// <summary>
	/// Transposition table.
	/// </summary>
	internal class TTable
	{
        /// <summary>
        /// Default table size.
        /// </summary>
	    const int DefaultSize = 65536;
        
        /// <summary>
        /// Table entry.
        /// </summary>
		private TTableEntry[] table;

        /// <summary>
        /// Creates a new <see cref="TTable"/>.
        /// </summary>
        public TTable()
            : this(DefaultSize)
        {
        }

        /// <summary>
        /// Creates a new <see cref="TTable"/> with given size. 
        /// </summary>
        /// <param name="size">The size.</param>
		public TTable(int size)
		{
			this.table = new TTableEntry[size];
			for (int i = 0; i < this.table.Length; i++)
			{
				this.table[i] = new TTableEntry();
			}
		}


		private TTableEntry GetEntry(long hashCode)
		{
			// The index is the remainder of the hash, which is negative for a negative hashCode,
			// so that case throws.
			return this.table[hashCode % this.table.Length];
		}

		/// <summary>
		/// Looks the table.
		/// </summary>
		/// <param name="hashCode">The hash code.</param>
		/// <param name="level">The level.</param>
		/// <param name="lower">The lower bound.</param>
		/// <param name="upper">The upper bound.</param>
		public void LookTable(long hashCode, int level, ref int lower, ref int upper)
		{
			TTableEntry entry = this.GetEntry(hashCode);
			// A hit requires both the full hash and an exact level; otherwise lower and upper keep
			// the caller's values.
			if (entry.HashCode == hashCode && entry.Level == level)
			{
				lower = entry.Lower;
				upper = entry.Upper;
			}
		}

		/// <summary>
		/// Stores the table.
		/// </summary>
		/// <param name="hashCode">The hash code.</param>
		/// <param name="level">The level.</param>
		/// <param name="lower">The lower bound.</param>
		/// <param name="upper">The upper bound.</param>
		public void StoreTable(long hashCode, int level, int lower, int upper)
		{
			TTableEntry entry = this.GetEntry(hashCode);
			// Storing always replaces the slot, with no check of the depth already there.
			entry.HashCode = hashCode;
			entry.Level = (short)level;
			// The bounds are narrowed to short, so values outside the short range wrap around.
			entry.Lower = (short)lower;
			entry.Upper = (short)upper;
		}

		private class TTableEntry
		{
            public long HashCode;
            public short Lower;
            public short Upper;
            public short Level;
		}
	}
}
