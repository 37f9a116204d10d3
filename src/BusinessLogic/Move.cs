/*
 * Represents a move as a source square, a destination square and a move type on a 64-square board.
 * It also builds static per-square tables of the moves each piece kind could make from each
 * square, with no board involved. The tables are built once, in field order, by converting each
 * square to 0x88 form, adding direction offsets and dropping results that leave the board. Table
 * entries are shared Move instances, so the History counter that AddHistory bumps and ResetHistory
 * clears is shared by every user of a table.
 */
using System;
using System.Globalization;

namespace Pragmatichess.BusinessLogic
{
	#region Delegates

	public delegate bool IsCheckDelegate(int[] pieces, int[][] kings, int square);

	#endregion

	/// <summary>
	/// Represents chess move.
	/// Immutable.
	/// </summary>
	public sealed class Move
	{
		#region Constants

		/// <summary>
		/// Offsets are in 0x88 units, where one rank is 16 and one file is 1; white pawns move
		/// toward lower square indexes.
		/// </summary>
		private const int WhitePawnMoveOffset = -16;
		private const int BlackPawnMoveOffset = 16;

		#endregion

		#region Fields

		/// <summary>
		/// Sliding tables are indexed by square, then by direction, with each ray ordered from the
		/// nearest square outward. Directions with no squares are left out, so the number of rays
		/// varies by square.
		/// </summary>
		internal static readonly Move[][][]   BishopMoves = GetBishopMoves();
		internal static readonly Move[][][]   RookMoves   = GetRookMoves();
		internal static readonly Move[][][]   QueenMoves  = GetQueenMoves();
		/// <summary>
		/// Step tables give, per square, only the destinations that stay on the board.
		/// </summary>
		internal static readonly Move[][]     KnightMoves = GetKnightMoves();
		internal static readonly Move[][]     KingMoves   = GetKingMoves();

		internal static readonly Move[][] WhitePawnCaptures = GetWhitePawnCaptures();
		internal static readonly Move[][] BlackPawnCaptures = GetBlackPawnCaptures();
		/// <summary>
		/// PawnPromotions holds entries only for squares 8–15 and 48–55, the rows one step from a
		/// pawn's last row; every other entry is null.
		/// </summary>
		internal static readonly Move[][] PawnPromotions    = GetPawnPromotions();

		/// <summary>
		/// Single-offset tables hold null at squares where the step leaves the board.
		/// </summary>
		internal static readonly Move[] WhitePawnMoves = GetWhitePawnMoves();
		internal static readonly Move[] BlackPawnMoves = GetBlackPawnMoves();
		internal static readonly Move[] LongPawnMoves  = GetLongPawnMoves();

		internal static readonly Move[] ShortCastlingMoves = GetShortCastlingMoves();
		internal static readonly Move[] LongCastlingMoves  = GetLongCastlingMoves();

		#endregion

		#region Private Members

		/// <summary>
		/// This counter is kept out of equality and hashing, and it is the only field that changes
		/// after construction.
		/// </summary>
		private int _history;
		private int _sourceSquare;
		private int _destinationSquare;
		private MoveType _moveType;

		#endregion

		#region Constructors

		public Move(int sourceSquare, int destinationSquare)
			: this(sourceSquare, destinationSquare, MoveType.Normal)
		{
		}

		public Move(int sourceSquare, int destinationSquare, MoveType moveType)
		{
			_sourceSquare = sourceSquare;
			_destinationSquare = destinationSquare;
			_moveType = moveType;
		}

		#endregion

		#region Properties

		public int SourceSquare
		{
			get { return _sourceSquare; }
		}

		public int DestinationSquare
		{
			get { return _destinationSquare; }
		}

		public MoveType MoveType
		{
			get { return _moveType; }
		}

		internal int History
		{
			get { return _history; }
		}

		public static Move ShortCastling
		{
			// Built with -1 for both squares; Parse returns these for O-O and O-O-O.
			get { return new Move(-1, -1, MoveType.ShortCastling); }
		}

		public static Move LongCastling
		{
			get { return new Move(-1, -1, MoveType.LongCastling); }
		}

		#endregion

		#region Methods

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (GetType() != obj.GetType())
			{
				return false;
			}
			Move rhs = (Move)obj;
			return SourceSquare == rhs.SourceSquare &&
				   DestinationSquare == rhs.DestinationSquare &&
				   MoveType == rhs.MoveType;
		}

		/// <summary>
		/// Ignores MoveType, which keeps equal moves equal in hash; promotions to different pieces
		/// on the same squares therefore share a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return SourceSquare ^ DestinationSquare;
		}

		public override string ToString()
		{
			return ToCan();
		}

        private void ForgetHistory()
		{
			_history = 0;
		}

		internal void AddHistory()
		{
			_history++;
		}

		/// <summary>
		/// Converts the move into its long algebraic notation.
		/// </summary>
		/// <returns></returns>
		public string ToCan()
		{
			string s = Square.GetName(SourceSquare) + Square.GetName(DestinationSquare);
			switch (MoveType)
			{
				case MoveType.ShortCastling:
				{
					// When the squares read e1g1 or e8g8, the code falls through and returns them
					// as they are; any other pair is written as O-O.
					if (s != "e1g1" && s != "e8g8")
					{
						return "O-O";
					}
				}
				break;
				case MoveType.LongCastling:
				{
					if (s != "e1c1" && s != "e8c8")
					{
						return "O-O-O";
					}
				}
				break;
				case MoveType.QueenPromotion:
				{
					return s + "q";
				}
				case MoveType.RookPromotion:
				{
					return s + "r";
				}
				case MoveType.BishopPromotion:
				{
					return s + "b";
				}
				case MoveType.KnightPromotion:
				{
					return s + "n";
				}
			}
			return s;
		}

		/// <summary>
		/// Parses the can string.
		/// </summary>
		/// <param name="can">Long algebraic notation of the move.</param>
		/// <returns>The parsed move.</returns>
		public static Move Parse(string can)
		{
			if (can == null)
			{
				throw new ArgumentNullException("can");
			}
			// The castling words are compared exactly and before lowercasing, so "o-o" is not
			// taken as castling.
			if (string.Equals(can, "O-O"))
			{
				return Move.ShortCastling;
			}
			else if (string.Equals(can, "O-O-O"))
			{
				return Move.LongCastling;
			}
			// A fifth character other than q, r, b or n gives a normal move, as does any length
			// other than 5. Text shorter than four characters makes Substring throw.
			string s = can.ToLower(CultureInfo.InvariantCulture);
			int sourceSquare = Square.Parse(s.Substring(0, 2));
			int destinationSquare = Square.Parse(s.Substring(2, 2));
			if (s.Length == 5)
			{
				switch(s[4])
				{
					case 'Q':
					case 'q':
						return new Move(sourceSquare, destinationSquare, MoveType.QueenPromotion);
					case 'R':
					case 'r':
						return new Move(sourceSquare, destinationSquare, MoveType.RookPromotion);
					case 'B':
					case 'b':
						return new Move(sourceSquare, destinationSquare, MoveType.BishopPromotion);
					case 'N':
					case 'n':
						return new Move(sourceSquare, destinationSquare, MoveType.KnightPromotion);
				}
			}
			return new Move(sourceSquare, destinationSquare);
		}

		/// <summary>
		/// Clears the counters in the ten tables listed; the pawn capture and promotion tables keep
		/// theirs.
		/// </summary>
		internal static void ResetHistory()
		{
			ResetHistory(BishopMoves);
			ResetHistory(RookMoves);
			ResetHistory(QueenMoves);
			ResetHistory(KnightMoves);
			ResetHistory(KingMoves);
			ResetHistory(WhitePawnMoves);
			ResetHistory(BlackPawnMoves);
			ResetHistory(LongPawnMoves);
			ResetHistory(ShortCastlingMoves);
			ResetHistory(LongCastlingMoves);
		}

		private static Move[][][] GetBishopMoves()
		{
			// Diagonal steps in 0x88 units, each one rank and one file.
			return GetLineMoves(new int[] { -15, -17, 15, 17 });
		}

		private static Move[][][] GetRookMoves()
		{
			return GetLineMoves(new int[] { 1, WhitePawnMoveOffset, -1, BlackPawnMoveOffset });
		}

		private static Move[][][] GetQueenMoves()
		{
			return GetLineMoves(new int[] { 1, WhitePawnMoveOffset, -1, BlackPawnMoveOffset, -15, -17, 15, 17 });
		}

		private static Move[][] GetKnightMoves()
		{
			// Knight offsets in 0x88 units: -14 is one rank toward index 0 and two files right,
			// and -31 is two ranks toward index 0 and one file right; the rest follow the same
			// pattern.
			return GetSimpleMoves(new int[] { -14, -31, -33, -18, 14, 31, 33, 18 });
		}

		private static Move[][] GetKingMoves()
		{
			return GetSimpleMoves(new int[] { 1, WhitePawnMoveOffset, -1, BlackPawnMoveOffset, -15, -17, 15, 17});
		}

		private static Move[][] GetWhitePawnCaptures()
		{
			int[] offset = new int[] { -15, -17 };
			Move[][] moves = GetSimpleMoves(offset);
			// Pawns on 8–15 capture onto the last row, so their plain captures are replaced by
			// four promotion moves per diagonal, up to eight in all.
			for (int i = 8; i <= 15; i++)
			{
				moves[i] = GetPawnPromotions(i, offset);
			}
			return moves;
		}

		private static Move[][] GetBlackPawnCaptures()
		{
			int[] offset = new int[] { 15, 17 };
			Move[][] moves = GetSimpleMoves(offset);
			for (int i = 48; i <= 55; i++)
			{
				moves[i] = GetPawnPromotions(i, offset);
			}
			return moves;
		}
		
		private static Move[] GetWhitePawnMoves()
		{
			return GetSimpleMoves(WhitePawnMoveOffset);
		}
		
		private static Move[] GetBlackPawnMoves()
		{
			return GetSimpleMoves(BlackPawnMoveOffset);
		}

		private static Move[] GetLongPawnMoves()
		{
			Move[] moves = new Move[64];
			for (int i = 48; i <= 55; i++)
			{
				moves[i] = new Move(i, i - BlackPawnMoveOffset);
			}
			for (int i = 8; i <= 15; i++)
			{
				moves[i] = new Move(i, i + BlackPawnMoveOffset);
			}
			return moves;
		}

		private static Move[][] GetPawnPromotions()
		{
			Move[][] moves = new Move[64][];
			for (int i = 8; i <= 15; i++)
			{
				moves[i] = GetPawnPromotions(i, new [] { WhitePawnMoveOffset });
			}
			for (int i = 48; i <= 55; i++)
			{
				moves[i] = GetPawnPromotions(i, new [] { BlackPawnMoveOffset });
			}
			return moves;
		}
		
		private static Move[] GetShortCastlingMoves()
		{
			Move[] moves = new Move[64];
			// The king may start anywhere from 57 to 62 and always lands on 62 when castling short
			// or 58 when castling long (6 and 2 on the other back row). Squares 56 and 63 are left
			// null.
			for (int i = 57; i <= 62; i++)
			{
				moves[i] = new Move(i, 62, MoveType.ShortCastling);
			}
			for (int i = 1; i <= 6; i++)
			{
				moves[i] = new Move(i, 6, MoveType.ShortCastling);
			}
			return moves;
		}

		private static Move[] GetLongCastlingMoves()
		{
			Move[] moves = new Move[64];
			for (int i = 57; i <= 62; i++)
			{
				moves[i] = new Move(i, 58, MoveType.LongCastling);
			}
			for (int i = 1; i <= 6; i++)
			{
				moves[i] = new Move(i, 2, MoveType.LongCastling);
			}
			return moves;
		}        

        private static void ResetHistory(Move[] moves)
        {
            foreach(Move move in moves)
            {
                if (move != null)
                {
                    move.ForgetHistory();
                }
            }
        }

        private static void ResetHistory(Move[][] moves)
        {
            foreach(Move[] move in moves)
            {
                ResetHistory(move);
            }
        }

        private static void ResetHistory(Move[][][] moves)
        {
            foreach(Move[][] move in moves)
            {
                ResetHistory(move);
            }
        }

		#region Helpers

		private static int GetCoord(int offset, int x)
		{
			// Maps index x (row*8+file) to 0x88 form (row*16+file), adds the offset and rejects
			// any result with 0x88 bits set, since that square is off the board; this includes
			// negatives. Example: x=8 becomes 16, and adding -16 gives 0, which maps back to
			// square 0. By contrast, x=7 with +1 gives 8, whose 0x08 bit marks a file overflow, so
			// -1 is returned.
			int r = (((x & 0x78) << 1) | (x & 0x07)) + offset;
			if ((r & 0x88) != 0) return -1;
			// Converts back: the rank bits are halved to row*8 and the file bits stay.
			return ((r & 0xf0) >> 1) | (r & 0x07);
		}

		#region Simple moves

		private static Move[] GetSimpleMoves(int offset)
		{
			Move[] moves = new Move[64];
			for (int i = 0; i < moves.Length; i++)
			{
				int r = GetCoord(offset, i);
				moves[i] = (r >= 0) ? new Move(i, r) : null;
			}
			return moves;
		}

		private static Move[] GetSimpleMoves(int i, int[] offsets)
		{
			System.Collections.ArrayList moves = new System.Collections.ArrayList();
			foreach(int offset in offsets)
			{
				int r = GetCoord(offset, i);
				if (r >= 0)
				{
					Move move = new Move(i, r);
					moves.Add(move);
				}
			}
			return (Move[])moves.ToArray(typeof(Move));
		}

		private static Move[][] GetSimpleMoves(int[] offsets)
		{
			Move[][] moves = new Move[64][];
			for(int i = 0; i < moves.GetLength(0); i++)
			{
				moves[i] = GetSimpleMoves(i, offsets);
			}
			return moves;
		}

		#endregion

		#region Linear moves

		private static Move[] GetLineMoves(int i, int offset)
		{
			System.Collections.ArrayList moves = new System.Collections.ArrayList();
			// Steps repeatedly in one direction until GetCoord returns -1. A rook on square 0 gets
			// seven squares toward 7 and seven toward 56, and none the other two ways.
			for (int r = GetCoord(offset, i); r >= 0; r = GetCoord(offset, r))
			{
				Move move = new Move(i, r);
				moves.Add(move);
			}
			return (Move[])moves.ToArray(typeof(Move));
		}

		private static Move[][] GetLineMoves(int i, int[] offsets)
		{
			System.Collections.ArrayList moves = new System.Collections.ArrayList();
			foreach(int offset in offsets)
			{
				Move[] line = GetLineMoves(i, offset);
				if (line.Length > 0)
				{
					moves.Add(line);
				}
			}
			return (Move[][])moves.ToArray(typeof(Move[]));
		}

		private static Move[][][] GetLineMoves(int[] offsets)
		{
			Move[][][] moves = new Move[64][][];
			for(int i = 0; i < moves.GetLength(0); i++)
			{
				moves[i] = GetLineMoves(i, offsets);
			}
			return moves;
		}

		#endregion

		#region Pawn promotions

		private static Move[] GetPawnPromotions(int i, int[] offsets)
		{
			System.Collections.ArrayList moves = new System.Collections.ArrayList();
			foreach(int offset in offsets)
			{
				int r = GetCoord(offset, i);
				if (r >= 0)
				{
					// Four moves per reachable square, queen first.
					moves.Add(new Move(i, r, MoveType.QueenPromotion));
					moves.Add(new Move(i, r, MoveType.KnightPromotion));
					moves.Add(new Move(i, r, MoveType.RookPromotion));
					moves.Add(new Move(i, r, MoveType.BishopPromotion));
				}
			}
			return (Move[])moves.ToArray(typeof(Move));
		}
		#endregion

		#endregion

		#endregion
	}
}
