/*
 * Translates between moves and their standard algebraic spellings. For a given position it builds
 * a table from every spelling to the child position that spelling produces. Both public methods
 * rebuild that table from the parent's BuildPositions on each call. A spelling shared by two
 * children is stored as null, so GetSan only picks spellings that lead back to one move, and
 * GetPosition returns null for unknown or ambiguous text.
 */
using System;
using System.Collections;

namespace Pragmatichess.BusinessLogic
{
	/// <summary>
	/// Converts moves to and from standard algebraic notation.
	/// </summary>
	internal static class SanConverter
	{
		/// <summary>
		/// Indexed by the piece codes in Figure; pawns and the Empty slot map to no letter, so pawn
		/// spellings start with a square or file.
		/// </summary>
		static readonly string[] figures = { "", "N", "B", "R", "Q", "K", "", "", "N", "B", "R", "Q", "K" };

		public static string GetSan(Board parent, Move move)
		{
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (move == null)
            {
                throw new ArgumentNullException("move");
            }

            string san = null;
            
            Hashtable hashTable = GetTable(parent);
            
			// A move can have several SAN spellings; the shortest one that maps uniquely back to
			// this move is chosen, and of two equally long ones the file form ("Nbd2"), whose
			// letter sorts after the rank form's digit ("N1d2"). If none is unique, the result is
			// null.
			foreach (string key in hashTable.Keys)
			{
				Board p = (Board)hashTable[key];

				if (p != null && move.Equals(p.Move))
				{
					if (san == null || san.Length > key.Length || (san.Length == key.Length && string.CompareOrdinal(key, san) > 0))
					{
						san = key;
					}
				}
			}

			return san;
		}

        public static Board GetPosition(Board parent, string san)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (san == null)
            {
                throw new ArgumentNullException("san");
            }

            Hashtable hashTable = GetTable(parent);
            // A spelling that is present but stored as null because it is ambiguous returns null,
            // just like an absent one.
            if (hashTable.Contains(san))
            {
                return (Board)hashTable[san];
            }

            return null;
        }
        
		/// <summary>
		/// A second child with the same spelling turns the entry into null, and it stays null. For
		/// example, knights on b1 and f3 both adding "Nd2" leave only "Nbd2", "Nfd2" and the rank
		/// forms usable.
		/// </summary>
		private static void Add(Hashtable table, string san, Board pos)
		{
			if (table.Contains(san))
			{
				table[san] = null;
				return;
			}

			table[san] = pos;
		}

		private static Hashtable GetTable(Board parent)
		{
			Hashtable res = new Hashtable();
			Board[] pss = parent.BuildPositions();

            foreach (Board pos in pss)
            {
                Move m = pos.Move;

                // Checkmate is tested first, so a mating move ends in "#" rather than "+".
                string check = "";
                if (Game.Result(pos) == GameResult.Checkmate)
                {
                    check = "#";
                }
                else if (pos.Check)
                {
                    check = "+";
                }

                if (m.MoveType == MoveType.ShortCastling)
                {
                    Add(res, "O-O" + check, pos);
                    continue;
                }

                if (m.MoveType == MoveType.LongCastling)
                {
                    Add(res, "O-O-O" + check, pos);
                    continue;
                }
                
                // The moving piece is read from the parent, because in the child the source square
                // has already been vacated.
                int fig = parent[m.SourceSquare];
                string figure = figures[fig];
                char file = Square.GetFileName(m.SourceSquare);
                char rank = Square.GetRankName(m.SourceSquare);
                
                // A capture is detected by the piece count dropping, which also covers en passant,
                // where the destination square was empty.
                bool cap = NumberOfPieces(parent) != NumberOfPieces(pos);
                string capture = (cap) ? "x" : "";
                string to = capture + Square.GetName(m.DestinationSquare);
                
                switch (m.MoveType)
                {
                    case MoveType.QueenPromotion: 
                        to += "=Q"; 
                        break;
                    case MoveType.RookPromotion: 
                        to += "=R"; 
                        break;
                    case MoveType.BishopPromotion: 
                        to += "=B"; 
                        break;
                    case MoveType.KnightPromotion: 
                        to += "=N"; 
                        break;
                }
                
                to += check;

                // Capturing pawns get only the file form, such as "exd5". Non-capturing pawns fall
                // through to the four forms below with no letter, giving "e2e4", "ee4", "2e4" and
                // "e4".
                if (fig == Figure.WP || fig == Figure.BP)
				{
					if (cap)
					{
						Add(res, file + to, pos);
						continue;
					}
				}
                
                // Each other move is registered under all four spellings, from fully qualified to
                // bare; Add leaves only the unambiguous ones usable.
                Add(res, figure + file + rank + to, pos);
				Add(res, figure + file + to, pos);
				Add(res, figure + rank + to, pos);
                Add(res, figure + to, pos);
            }
            
            return res;
        }

        private static int NumberOfPieces(Board pos)
        {
            int count = 0;

            for (int i = 0; i < pos.Length; i++)
            {
                if (pos[i] != Figure.Empty)
                {
                    count++;
                }
            }

            return count;
        }
	}
}
