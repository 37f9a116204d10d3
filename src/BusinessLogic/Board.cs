/*
 * Holds one chess position as 64 bytes in FEN order, index 0 first and white's back rank at 56 to
 * 63, together with side to move, castling rook squares, en passant square, half-move clock and
 * cached king squares. Positions come from Parse or FromId, or are derived from a parent by
 * BuildPosition, which copies the parent's array into a fresh board and applies one move. MakeMove
 * first reshapes the caller's move with CorrectMove and accepts it only if MoveGenerator lists it.
 * BuildPosition then rejects the child when the mover's own king is left attacked. The attack
 * tests, the hash and the draw tests all read the same piece array.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Pragmatichess.BusinessLogic.Utilities;

namespace Pragmatichess.BusinessLogic
{
	public sealed class Board
	{
		/// <summary>
		/// Ten placements for FromId. After the bishops and queen are placed, the id's last factor
		/// (0 to 9) picks a row, and PutPiece writes that row's five values into the remaining five
		/// back-rank squares from left to right.
		/// </summary>
		private static readonly byte[,] NumberBoard = new byte[,]{
			{1, 1, 3, 5, 3},
			{1, 3, 1, 5, 3},
			{1, 3, 5, 1, 3},
			{1, 3, 5, 3, 1},
			{3, 1, 1, 5, 3},
			{3, 1, 5, 1, 3},
			{3, 1, 5, 3, 1},
			{3, 5, 1, 1, 3},
			{3, 5, 1, 3, 1},
			{3, 5, 3, 1, 1}
		};

		/// <summary>
		/// Indexed by piece code, so a piece byte maps straight to its FEN letter, and IndexOf maps
		/// a letter back. The '1' entry is the empty square, which lets ToFen count runs of empty
		/// squares as digits.
		/// </summary>
		private const string Simbols = "PNBRQK1pnbrqk";

		/// <summary>
		/// One key per square and piece code (64 by 13) for HashCode. Because the generator is
		/// seeded with 0, the keys come out the same on every run of the same runtime.
		/// </summary>
		private static readonly long[][] ZobristKeys = CreateZobristKeys();
		/// <summary>
		/// Per-piece-code weights for IsDrawInsufficientMaterial, which calls the position drawn
		/// when the weights of all 64 squares add up to at most 1.
		/// </summary>
		private static readonly int[] DrawPoints = new int[] {2, 1, 1, 2, 2, 0, 0, 2, 1, 1, 2, 2, 0};

		private byte[] _pieces;

		private bool _whiteMove;
		/// <summary>
		/// Square of the rook that may still castle on each side, or -1 once that right is gone.
		/// Keeping the rook's square rather than a flag lets Chess960 castling find the rook
		/// wherever it started.
		/// </summary>
		private int _whiteShortRook;
		private int _whiteLongRook;
		private int _blackShortRook;
		private int _blackLongRook;
		/// <summary>
		/// Square that a pawn's two-step advance has just passed over, or -1.
		/// </summary>
		private int _enpassant;
		/// <summary>
		/// Half-moves since the last capture or pawn move.
		/// </summary>
		private int _role50;
		/// <summary>
		/// King squares are cached so the attack tests need not scan the board; BuildPosition
		/// updates them when a king moves.
		/// </summary>
		private int _whiteKingSquare;
		private int _blackKingSquare;

		/// <summary>
		/// Cache for Check: -1 means not computed yet, then 1 or 0.
		/// </summary>
		private int _check;

		/// <summary>
		/// The move that produced this position from its parent; it stays null for boards built by
		/// Parse or FromId.
		/// </summary>
		private Move _move;

		/// <summary>
		/// Creates a scratch board that has only an empty array; BuildPosition fills in every other
		/// field.
		/// </summary>
		internal Board()
		{
			_pieces = CreateEmptyPieces();
		}

		/// <summary>
		/// Derives the king squares and castling rook squares from the array, and throws
		/// ArgumentException when the side not to move is in check, since the side to move could
		/// then capture a king.
		/// </summary>
		private Board(byte[] pieces, bool whiteMove, bool whiteShort, bool whiteLong, bool blackShort, bool blackLong,
			int enpassant, int role50)
		{
			_pieces = pieces;

			_whiteMove = whiteMove;
			_whiteKingSquare = Array.IndexOf(_pieces, Piece.WhiteKing, 0, _pieces.Length);
			_blackKingSquare = Array.IndexOf(_pieces, Piece.BlackKing, 0, _pieces.Length);
			// LastIndexOf searches backward from 63 through 56, so it picks the highest-numbered
			// rook; IndexOf below picks the lowest. If no rook is found, the right becomes -1.
			_whiteShortRook = whiteShort ? Array.LastIndexOf(_pieces, Piece.WhiteRook, 63, 8) : -1;
			_whiteLongRook = whiteLong ? Array.IndexOf(_pieces, Piece.WhiteRook, 56, 8) : -1;
			_blackShortRook = blackShort ? Array.LastIndexOf(_pieces, Piece.BlackRook, 7, 8) : -1;
			_blackLongRook = blackLong ? Array.IndexOf(_pieces, Piece.BlackRook, 0, 8) : -1;
			_enpassant = enpassant;
			_role50 = role50;
			_check = -1;

			if (IsWrong())
			{
				throw new ArgumentException();
			}
		}

		public int this[int square]
		{
			get { return _pieces[square]; }
		}

		public int Length
		{
			get { return _pieces.Length; }
		}

		public bool WhiteMove
		{
			get { return _whiteMove; }
		}

		public bool Check
		{
			get
			{
				if (_check == -1)
				{
					_check = IsCheck() ? 1 : 0;
				}
				return _check == 1;
			}
		}
			
		internal int WhiteShortRook
		{
			get { return _whiteShortRook; }
		}

		internal int WhiteLongRook
		{
			get { return _whiteLongRook; }
		}

		internal int BlackShortRook
		{
			get { return _blackShortRook; }
		}

		internal int BlackLongRook
		{
			get { return _blackLongRook; }
		}

		/// <summary>
		/// A castling right exists exactly while its rook square is recorded.
		/// </summary>
		public bool WhiteShort
		{
			get { return WhiteShortRook >= 0; }
		}

		public bool WhiteLong
		{
			get { return WhiteLongRook >= 0; }
		}

		public bool BlackShort
		{
			get { return BlackShortRook >= 0; }
		}

		public bool BlackLong
		{
			get { return BlackLongRook >= 0; }
		}

		public int Enpassant
		{
			get { return _enpassant; }
		}

		public int Role50
		{
			get { return _role50; }
		}

		public Move Move
		{
			get { return _move; }
		}

		/// <summary>
		/// Walks the squares in array order, which is FEN order. An empty square appends '1', and
		/// each further empty square increments that digit, so three empties in a row become '3'.
		/// The '0' to '7' test stops a piece letter or '/' from being incremented.
		/// </summary>
		public string ToFen()
		{
			StringBuilder builder = new StringBuilder();
			int index;
			for (index = 0; index < _pieces.Length; index++)
			{
				char simbol = Simbols[_pieces[index]];
				int last = builder.Length - 1;
				if (simbol == '1' && last >= 0 && builder[last] >= '0' && builder[last] <= '7')
				{
					builder[last] = Convert.ToChar(builder[last] + 1);
				}
				else
				{
					builder.Append(simbol);
				}

				// A slash closes every rank except the last.
				if (Square.File(index) == 7 && index < 63)
				{
					builder.Append('/');
				}
			}

			builder.Append(' ');
			builder.Append(WhiteMove ? 'w' : 'b');

			builder.Append(' ');
			StringBuilder castling = new StringBuilder();
			if (WhiteShort)
			{
				castling.Append('K');
			}
			if (WhiteLong)
			{
				castling.Append('Q');
			}
			if (BlackShort)
			{
				castling.Append('k');
			}
			if (BlackLong)
			{
				castling.Append('q');
			}
			if (castling.Length == 0)
			{
				castling.Append('-');
			}
			builder.Append(castling.ToString());

			builder.Append(' ');
			if (Enpassant < 0)
			{
				builder.Append('-');
			}
			else
			{
				builder.Append(Square.GetName(Enpassant));
			}

			builder.Append(' ');
			builder.Append(_role50);

			builder.Append(' ');
			builder.Append(_role50/2 + 1);

			return builder.ToString();
		}

		public override string ToString()
		{
			return ToFen();
		}

		/// <summary>
		/// Expects exactly six space-separated fields; the sixth field is not used.
		/// </summary>
		public static Board Parse(string fen)
		{
			if (fen == null)
			{
				throw new ArgumentNullException("fen");
			}
			string[] words = fen.Trim().Split(' ');
			if (words.Length != 6)
			{
				throw new FormatException();
			}

			string fenBoard = words[0];
			byte[] pieces = CreateEmptyPieces();

			int index = 0;
			for (int i = 0; i < fenBoard.Length; i++)
			{
				char simbol = fenBoard[i];
				// A digit adds that many empty squares, a piece letter adds one square, and any
				// other character, such as '/', is skipped.
				if (simbol >= '0' && simbol <= '8')
				{
					for (int j = 0; j < simbol - '0'; j++)
					{
						pieces[index++] = Piece.Empty;
					}
				}
				else
				{
					int p = Simbols.IndexOf(simbol);
					if (p >= 0)
					{
						pieces[index++] = (byte) p;
					}
				}
			}

			// Any side field other than "w" means black to move.
			bool whiteMove = (words[1] == "w");

			// Only the letters K, Q, k and q are recognized; the constructor then locates the
			// matching rooks.
			bool whiteShort = words[2].IndexOf('K') >= 0;
			bool whiteLong = words[2].IndexOf('Q') >= 0;
			bool blackShort = words[2].IndexOf('k') >= 0;
			bool blackLong = words[2].IndexOf('q') >= 0;

			int enpassant = -1;
			if (words[3] != "-")
			{
				enpassant = Square.Parse(words[3]);
			}

			// The half-move clock is parsed with the invariant culture; a non-numeric field throws
			// FormatException.
			int role50 = Convert.ToInt32(words[4], CultureInfo.InvariantCulture);
			return new Board(pieces, whiteMove, whiteShort, whiteLong, blackShort, blackLong, enpassant, role50);
		}

		/// <summary>
		/// Builds Chess960 start position 0 to 959 by taking mixed-radix digits off id: 4 choices
		/// for one bishop, 4 for the other, 6 for the queen, then 10 NumberBoard rows. Example for
		/// 518: 518 % 4 = 2 puts a bishop on 61; 129 % 4 = 1 puts one on 58; 32 % 6 = 2 puts the
		/// queen on the third free square, 59; row 5 then fills 56, 57, 60, 62 and 63.
		/// </summary>
		public static Board FromId(int id)
		{
			if (id < 0 || id >= 960)
			{
				throw new ArgumentOutOfRangeException("id");
			}

			byte[] pieces = CreateEmptyPieces();

			// Odd offsets (57, 59, 61, 63) here and even offsets (56 to 62) for the next bishop
			// put the two bishops on squares of opposite colour.
			pieces[id%4*2 + 8*7 + 1] = Piece.WhiteBishop;
			id /= 4;
			pieces[id%4*2 + 8*7] = Piece.WhiteBishop;
			id /= 4;
			PutPiece(pieces, id%6, Piece.WhiteQueen);
			id /= 6;

			for (int i = 0; i < 5; i++)
			{
				PutPiece(pieces, 0, NumberBoard[id, i]);
			}

			for (int i = 8*6; i <= 8*6 + 7; i++)
			{
				pieces[i] = Piece.WhitePawn;
			}

			// For each square from 48 to 63, writes the opposite-colour piece to the square that
			// Square.Symmetric returns.
			for (int i = 8*6; i <= 8*7 + 7; i++)
			{
				pieces[Square.Symmetric(i)] = (byte) Piece.ToOpponent(pieces[i]);
			}

			return new Board(pieces, true, true, true, true, true, -1, 0);
		}

		public static Board InitialClassic
		{
			get { return Board.FromId(518); }
		}

		/// <summary>
		/// Returns the children of every generated move that BuildPosition accepts, that is, every
		/// move that does not leave the mover's king attacked.
		/// </summary>
		internal Board[] BuildPositions()
		{
			ArrayList list = new ArrayList();
			Move[] moves = MoveGenerator.BuildMoves(this);
			foreach(Move move in moves)
			{
				Board result = BuildPosition(move);
				if (result != null)
				{
					list.Add(result);
				}
			}
			return (Board[])list.ToArray(typeof(Board));
		}

		/// <summary>
		/// Returns null when the corrected move is not among the generated moves, or when it leaves
		/// the mover in check. Array.IndexOf finds the move through Equals, so the check depends on
		/// how Move defines equality.
		/// </summary>
		public Board MakeMove(Move move)
		{
			if (move == null)
			{
				throw new ArgumentNullException("move");
			}

			Move realMove = CorrectMove(this, move);
			Move[] moves = MoveGenerator.BuildMoves(this);
			if (Array.IndexOf(moves, realMove, 0, moves.Length) < 0)
			{
				return null;
			}

			return BuildPosition(realMove);
		}

		/// <summary>
		/// Compares side to move, en passant square, castling rook squares and every square, and
		/// ignores the half-move clock and the last move. A null board never counts as a
		/// repetition.
		/// </summary>
		public bool IsRepetition(Board board)
		{
			if (board == null)
			{
				return false;
			}

			if (_whiteMove != board._whiteMove
				|| _enpassant != board._enpassant
				|| _whiteShortRook != board._whiteShortRook
				|| _whiteLongRook != board._whiteLongRook
				|| _blackShortRook != board._blackShortRook
				|| _blackLongRook != board._blackLongRook)
			{
				return false;
			}

			if (_pieces.Length != board.Length)
			{
				return false;
			}

			for(int i=0; i<Length; i++)
			{
				if (_pieces[i] != board[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Keeps a right only where the classic layout holds: the king on 60 or 4 and that rook in
		/// its corner. Returns this when no right changes, otherwise a new board sharing the same
		/// piece array; IsClassic relies on that reference identity.
		/// </summary>
		public Board ToClassic()
		{
			bool whiteShort = _pieces[60] == Piece.WhiteKing && WhiteShortRook == 63;
			bool whiteLong = _pieces[60] == Piece.WhiteKing && WhiteLongRook == 56;
			bool blackShort = _pieces[4] == Piece.BlackKing && BlackShortRook == 7;
			bool blackLong = _pieces[4] == Piece.BlackKing && BlackLongRook == 0;

			if ((WhiteShort == whiteShort) && (WhiteLong == whiteLong) && (BlackShort == blackShort) && (BlackLong == blackLong))
			{
				return this;
			}

			return new Board(_pieces, WhiteMove, whiteShort, whiteLong, blackShort, blackLong, Enpassant, _role50);
		}

		public bool IsClassic()
		{
			return ReferenceEquals(ToClassic(), this);
		}

		public bool IsInitialClassic()
		{
			// Compares the whole FEN text, so side to move, castling rights, en passant and both
			// clocks must also match.
			return ToFen() == "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
		}

		/// <summary>
		/// True when the side that just moved has left its own king attacked.
		/// </summary>
		private bool IsWrong()
		{
			return _whiteMove ? IsAttackedByWhite(_blackKingSquare) : IsAttackedByBlack(_whiteKingSquare);
		}

		private bool IsCheck()
		{
			return _whiteMove ? IsAttackedByBlack(_whiteKingSquare) : IsAttackedByWhite(_blackKingSquare);
		}

		/// <summary>
		/// Looks outward from the target square: pawns, knights, a king one step along any ray, and
		/// bishops, rooks or queens further along a ray up to the first occupied square. Each ray
		/// must hold at least one step, because direction[0] is read.
		/// </summary>
		private bool IsAttackedByWhite(int square)
		{
			// Pawn attacks are looked up in reverse: the squares a black pawn on the target could
			// capture are the squares a white pawn attacks it from.
			foreach(Move capture in Move.BlackPawnCaptures[square])
			{
				if (_pieces[capture.DestinationSquare] == Piece.WhitePawn)
				{
					return true;
				}
			}

			foreach(Move move in Move.KnightMoves[square])
			{
				if (_pieces[move.DestinationSquare] == Piece.WhiteKnight)
				{
					return true;
				}
			}

			foreach(Move[] direction in Move.BishopMoves[square])
			{
				// The first step of each ray catches an adjacent enemy king.
				if (_pieces[direction[0].DestinationSquare] == Piece.WhiteKing)
				{
					return true;
				}
				foreach(Move move in direction)
				{
					int captured = _pieces[move.DestinationSquare];
					if (captured == Piece.WhiteQueen || captured == Piece.WhiteBishop)
					{
						return true;
					}
					if (captured != Piece.Empty)
					{
						// Any other piece blocks the rest of the ray.
						break;
					}
				}
			}

			foreach(Move[] direction in Move.RookMoves[square])
			{
				if (_pieces[direction[0].DestinationSquare] == Piece.WhiteKing)
				{
					return true;
				}
				foreach(Move move in direction)
				{
					int captured = _pieces[move.DestinationSquare];
					if (captured == Piece.WhiteQueen || captured == Piece.WhiteRook)
					{
						return true;
					}
					if (captured != Piece.Empty)
					{
						break;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Same search as IsAttackedByWhite with the colours swapped.
		/// </summary>
		private bool IsAttackedByBlack(int square)
		{
			foreach(Move capture in Move.WhitePawnCaptures[square])
			{
				if (_pieces[capture.DestinationSquare] == Piece.BlackPawn)
				{
					return true;
				}
			}

			foreach(Move move in Move.KnightMoves[square])
			{
				if (_pieces[move.DestinationSquare] == Piece.BlackKnight)
				{
					return true;
				}
			}

			foreach(Move[] direction in Move.BishopMoves[square])
			{
				if (_pieces[direction[0].DestinationSquare] == Piece.BlackKing)
				{
					return true;
				}
				foreach(Move move in direction)
				{
					int captured = _pieces[move.DestinationSquare];
					if (captured == Piece.BlackQueen || captured == Piece.BlackBishop)
					{
						return true;
					}
					if (captured != Piece.Empty)
					{
						break;
					}
				}
			}

			foreach(Move[] direction in Move.RookMoves[square])
			{
				if (_pieces[direction[0].DestinationSquare] == Piece.BlackKing)
				{
					return true;
				}
				foreach(Move move in direction)
				{
					int captured = _pieces[move.DestinationSquare];
					if (captured == Piece.BlackQueen || captured == Piece.BlackRook)
					{
						return true;
					}
					if (captured != Piece.Empty)
					{
						break;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Two checks. First, every square spanned by the king's and rook's start and end squares
		/// must be empty, apart from those two pieces. Second, no square the king crosses, start
		/// and end included, may be attacked. Example for classic white short castling, king 60 to
		/// 62 and rook 63 to 61: squares 61 and 62 must be empty, and 60, 61 and 62 must not be
		/// attacked.
		/// </summary>
		internal bool CanCastle(int fromKing, int toKing, int fromRook, int toRook)
		{
			int min = Math.Min(fromKing, toKing);
			int max = Math.Max(fromKing, toKing);

			int first = Math.Min(min, Math.Min(fromRook, toRook));
			int last = Math.Max(max, Math.Max(fromRook, toRook));

			for(int square=first; square<= last; square++)
			{
				// Skipping the castling king and rook lets Chess960 positions pass where one of
				// them already stands on a square the other needs.
				if (square != fromKing && square != fromRook && _pieces[square] != Piece.Empty)
				{
					return false;
				}
			}
			for(int square=min; square<= max; square++)
			{
				if (_whiteMove ? IsAttackedByBlack(square) : IsAttackedByWhite(square))
				{
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// XORs one key per square for the piece on it and toggles bit 0 when white is to move. The
		/// keys never set bit 0, so the side flag cannot cancel a key bit. Castling rights and en
		/// passant are not hashed.
		/// </summary>
		internal long HashCode()
		{
			long code = 0;
			for (int square = 0; square < _pieces.Length; square++)
			{
				code ^= ZobristKeys[square][_pieces[square]];
			}
			if (WhiteMove)
			{
				code ^= 1;
			}
			return code;
		}

		internal bool IsDrawInsufficientMaterial()
		{
			int total = 0;
			for (int square = 0; square < _pieces.Length; square++)
			{
				total += DrawPoints[_pieces[square]];
			}
			return total <= 1;
		}

		/// <summary>
		/// The clock counts half-moves, so 100 means fifty moves by each side.
		/// </summary>
		internal bool IsDrawFiftyMove()
		{
			return _role50 >= 100;
		}

		/// <summary>
		/// Returns the child position, or null when the move leaves the mover in check.
		/// </summary>
		private Board BuildPosition(Move move)
		{
			Board board = new Board();
			return board.BuildPosition(this, move) ? board : null;
		}

		/// <summary>
		/// Overwrites every field of this board from parent and move, so one scratch board can be
		/// reused, as ExistLegalMove does. Returns false when the mover's own king ends up
		/// attacked; the board then still holds that position.
		/// </summary>
		internal bool BuildPosition(Board parent, Move move)
		{
			MoveType moveType = move.MoveType;
			int source = move.SourceSquare;
			int destination = move.DestinationSquare;
			Buffer.BlockCopy(parent._pieces, 0, _pieces, 0, 64);
			// Castling can leave a Chess960 king on its own square; moving it onto itself would
			// empty that square.
			if(source != destination)
			{
				_pieces[destination] = _pieces[source];
				_pieces[source] = Piece.Empty;
			}

			_whiteMove = !parent._whiteMove;
			_whiteKingSquare = parent._whiteKingSquare;
			_blackKingSquare = parent._blackKingSquare;

			// A right is lost when its rook moves away or is captured on its square.
			_whiteShortRook = (parent._whiteShortRook == source || parent._whiteShortRook == destination) ? -1 : parent._whiteShortRook;
			_whiteLongRook = (parent._whiteLongRook == source || parent._whiteLongRook == destination) ? -1 : parent._whiteLongRook;

			_blackShortRook = (parent._blackShortRook == source || parent._blackShortRook == destination) ? -1 : parent._blackShortRook;
			_blackLongRook = (parent._blackLongRook == source || parent._blackLongRook == destination) ? -1 : parent._blackLongRook;

			_enpassant = -1;

			// Read from the parent because the destination has already been overwritten. An en
			// passant capture lands on an empty square and is not counted here, but the pawn cases
			// reset the clock anyway.
			int captured = parent._pieces[destination];
			bool isCapture = parent._whiteMove ? Piece.IsBlack(captured) : Piece.IsWhite(captured);

			_role50 = isCapture ? 0 : parent._role50 + 1;
			_check = -1;
			_move = move;

			// The moving piece is also read from the parent, since the source square is now empty.
			int piece = parent[source];
			switch(piece)
			{
				case Piece.WhitePawn:
					_role50 = 0;
					// The pawn taken en passant stands one rank behind the destination, at
					// destination + 8.
					if (parent._enpassant == destination)
					{
						_pieces[destination + 8] = Piece.Empty;
					}
					// A two-square advance (source minus 16) records the square it passed over.
					if (destination == source - 2*8)
					{
						_enpassant = source - 8;
					}
					if (moveType == MoveType.QueenPromotion) _pieces[destination] = Piece.WhiteQueen;
					if (moveType == MoveType.RookPromotion) _pieces[destination] = Piece.WhiteRook;
					if (moveType == MoveType.BishopPromotion) _pieces[destination] = Piece.WhiteBishop;
					if (moveType == MoveType.KnightPromotion) _pieces[destination] = Piece.WhiteKnight;
					break;
				case Piece.BlackPawn:
					_role50 = 0;
					if (parent._enpassant == destination)
					{
						_pieces[destination - 8] = Piece.Empty;
					}
					if (destination == source + 2*8)
					{
						_enpassant = source + 8;
					}
					if (moveType == MoveType.QueenPromotion) _pieces[destination] = Piece.BlackQueen;
					if (moveType == MoveType.RookPromotion) _pieces[destination] = Piece.BlackRook;
					if (moveType == MoveType.BishopPromotion) _pieces[destination] = Piece.BlackBishop;
					if (moveType == MoveType.KnightPromotion) _pieces[destination] = Piece.BlackKnight;
					break;
				// Any king move loses both rights. When castling, the king already stands on its
				// target; the rook is lifted from its recorded square and placed on 61 (59 when
				// castling long). If the rook started on 62 (58), the king now stands there, so
				// that square is not cleared.
				case Piece.WhiteKing:
					_whiteKingSquare = destination;
					_whiteShortRook = _whiteLongRook = -1;
					if (moveType == MoveType.ShortCastling)
					{
						if (parent._whiteShortRook != 62) _pieces[parent._whiteShortRook] = Piece.Empty;
						_pieces[61] = Piece.WhiteRook;
					}
					if (moveType == MoveType.LongCastling)
					{
						if (parent._whiteLongRook != 58) _pieces[parent._whiteLongRook] = Piece.Empty;
						_pieces[59] = Piece.WhiteRook;
					}
					break;
				case Piece.BlackKing:
					_blackKingSquare = destination;
					_blackShortRook = _blackLongRook = -1;
					if (moveType == MoveType.ShortCastling)
					{
						if (parent._blackShortRook != 6) _pieces[parent._blackShortRook] = Piece.Empty;
						_pieces[5] = Piece.BlackRook;
					}
					if (moveType == MoveType.LongCastling)
					{
						if (parent._blackLongRook != 2) _pieces[parent._blackLongRook] = Piece.Empty;
						_pieces[3] = Piece.BlackRook;
					}
					break;
			}

			return !IsWrong();
		}

		/// <summary>
		/// Reshapes a caller's move into the form the generator lists. A plain pawn move to the
		/// last rank becomes a queen promotion. A plain king move to 62 or 6 from the allowed home
		/// squares becomes short castling, and to 58 or 2 becomes long castling. Castling moves are
		/// rebuilt from the king's actual square to the fixed target, whatever source they arrived
		/// with.
		/// </summary>
		private static Move CorrectMove(Board board, Move move)
		{
			if (move.MoveType == MoveType.Normal)
			{
				int source = move.SourceSquare;
				int destination = move.DestinationSquare;
				if ((board[source] == Piece.WhitePawn && destination <= 7) || (board[source] == Piece.BlackPawn && destination >= 56))
				{
					return new Move(source, destination, MoveType.QueenPromotion);
				}

				// Short castling accepts sources 57 to 60, to the left of target 62; long castling
				// accepts 60 to 62, to the right of target 58. Black uses the same ranges on 1 to
				// 6.
				if (board.WhiteMove ? (board[source] == Piece.WhiteKing && destination == 62 && source >= 57 && source <= 60) : 
					(board[source] == Piece.BlackKing && destination == 6 && source >= 1 && source <= 4))
				{
					return new Move(source, destination, MoveType.ShortCastling);
				}
				if (board.WhiteMove ? (board[source] == Piece.WhiteKing && destination == 58 && source >= 60 && source <= 62) : 
					(board[source] == Piece.BlackKing && destination == 2 && source >= 4 && source <= 6))
				{
					return new Move(source, destination, MoveType.LongCastling);
				}
			}

			if (move.MoveType == MoveType.ShortCastling)
			{
				return new Move(board.WhiteMove ? board._whiteKingSquare : board._blackKingSquare, board.WhiteMove ? 62 : 6, MoveType.ShortCastling);
			}

			if (move.MoveType == MoveType.LongCastling)
			{
				return new Move(board.WhiteMove ? board._whiteKingSquare : board._blackKingSquare, board.WhiteMove ? 58 : 2, MoveType.LongCastling);
			}
			
			return move;
		}

		/// <summary>
		/// Puts the piece on the emptyIndex-th free square, counting from 0, of squares 56 to 63.
		/// The counter keeps falling after the hit, so only one square is filled; an index beyond
		/// the free squares places nothing.
		/// </summary>
		private static void PutPiece(byte[] pieces, int emptyIndex, byte piece)
		{
			for (int i=8*7; i <= 8*7 + 7; i++)
			{
				if(pieces[i] == Piece.Empty)
				{
					if(emptyIndex-- == 0)
					{
						pieces[i] = piece;
					}
				}
			}
		}

		private static byte[] CreateEmptyPieces()
		{
			// New arrays are zero-filled, so every square is set to Piece.Empty explicitly.
			byte[] pieces = new byte[8*8];
			
			for (int i=0; i<pieces.Length; i++)
			{
				pieces[i] = Piece.Empty;
			}

			return pieces;
		}

		private static long[][] CreateZobristKeys()
		{
			Random random = new Random(0);
			long[][] keys = new long[64][];
			for(int square=0; square<keys.Length; square++)
			{
				keys[square] = new long[13];
				for(int piece=0; piece<keys[square].Length; piece++)
				{
					// Each key combines two Next draws shifted left by 1 and by 32, so bit 0 is
					// always 0.
					keys[square][piece] = ((long)random.Next() << 1) ^ ((long)random.Next() << 32);
				}
			}
			return keys;
		}

		/// <summary>
		/// Stops at the first generated move that yields a legal child and reuses one scratch board
		/// for every try; Game.Result uses this to tell mate and stalemate from play that can go
		/// on.
		/// </summary>
		internal bool ExistLegalMove()
		{
			Board board = new Board();

			Move[] moves = MoveGenerator.BuildMoves(this);
			foreach(Move move in moves)
			{
				if(board.BuildPosition(this, move))
				{
					return true;
				}
			}

			return false;
		}
	}
}
