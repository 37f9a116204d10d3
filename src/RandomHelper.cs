/*
 * Picks one non-empty line from a text reader in a single pass, storing only the current choice,
 * with each line equally likely. An input with no non-empty lines returns an empty string.
 */
using System;
using System.IO;

namespace Pragmatichess {
	class RandomHelper {
		/// <summary>
		/// Returns random line in a text reader.
		/// </summary>
		/// <param name="tr">Text reader to pick random line from.</param>
		/// <returns>Randomly selected line from the specified reader.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="tr"/> is null.</exception>
		public static string RandomLine(TextReader tr) {
			if (tr == null) {
				throw new ArgumentNullException("tr");
			}
			string result = string.Empty;
			int linesCount = 0;
			string s;
			while ((s = tr.ReadLine()) != null) {
				// Skip empty lines.
				if (s.Length == 0) {
					continue;
				}
				// The k-th non-empty line replaces the current choice with probability 1/k. For
				// example, the third line wins with chance 1/3, which leaves every line equally
				// likely at the end.
				if (rnd.Next(++linesCount) == 0) {
					result = s;
				}
			}
			return result;
		}

		private static readonly Random rnd = new Random();
	}
}
