/*
 * Produces pseudo-legal moves for the side to move and hands them out in priority order.
 * GenerateMoves scans every square, looks up precomputed move tables for each piece of the moving
 * colour, and splits the results into a captures list and a quiet-moves list, both held in
 * reusable arrays. Forward promotions go into the captures list. It then scores each capture so
 * NextCapture can return the best remaining one, while NextMove ranks quiet moves by their History
 * value. Call ResetCapture or ResetMove after GenerateMoves and before the matching Next call, and
 * read the Current properties only after Next returns true.
 */
using System;

namespace Pragmatichess.BusinessLogic.Utilities
{
    /// <summary>
    /// Provides move generation capabilities.
    /// </summary>
    /// <remarks>
    /// This class is not inherently thread safe.
    /// </remarks>
    internal sealed class MoveGenerator
    {
        /// <summary>
        /// Capacity of the captures and capture key arrays; storing past it throws and ends the
        /// scan through the handler in GenerateMoves.
        /// </summary>
        private const int MAXCAPTURES = 32;
        private const int MAXMOVES = 128;

        /// <summary>
        /// Indexed directly by the piece code the board returns, so both colours share one scale
        /// and the empty square scores 0; read only when building capture keys.
        /// </summary>
        private static readonly int[] PieceValue = new int[]
        {
            1, 2, 2, 3, 4, 5,	// Pawn, Knight, Bishop, Rook, Queen and King
			0,					// Empty square
			1, 2, 2, 3, 4, 5	// Pawn, Knight, Bishop, Rook, Queen and King
		};

        /// <summary>
        /// Board from the last GenerateMoves call; InitCapturesKey reads it, so the keys always
        /// describe that board.
        /// </summary>
        private Board _board;
        private Move[] _captures;
        /// <summary>
        /// Cached colour to move; it decides which colour counts as the enemy in every capture
        /// test.
        /// </summary>
        private bool _whiteMove;
        private Move[] _moves;
        /// <summary>
        /// Parallel to _captures: entry i is the sort key of capture i, and the two are always
        /// swapped together.
        /// </summary>
        private int[] _capturesKey;
        private int _capturesCount;
        /// <summary>
        /// Set to -1 by ResetCapture and pre-incremented by NextCapture, so the first call looks at
        /// slot 0.
        /// </summary>
        private int _capturesIndex;
        private int _movesCount;
        /// <summary>
        /// Set to -1 by ResetMove and pre-incremented by NextMove.
        /// </summary>
        private int _movesIndex;

        public MoveGenerator()
        {
            // Pre-allocate arrays, so we don't have to dynamicly allocate new ones constantly.
            _captures = new Move[MAXCAPTURES];
            // One key per capture slot, so it shares the MAXCAPTURES size.
            _capturesKey = new int[MAXCAPTURES];
            _moves = new Move[MAXMOVES];
        }

        /// <summary>
        /// Generates all moves, both legal and illegal for the specified board.
        /// </summary>
        public void GenerateMoves(Board board)
        {
            // The helpers and InitCapturesKey read these fields rather than parameters, so they
            // must be set before generation.
            _board = board;
            _whiteMove = board.WhiteMove;

            // Only the counts are reset. Stale entries past them are never read, and the iteration
            // indices are left for the Reset methods.
            _capturesCount = 0;
            _movesCount = 0;

            // An IndexOutOfRangeException anywhere in generation, or the ArgumentException of a
            // promotion copy that no longer fits, ends the scan early. A failing store has already
            // post-incremented its count, e.g. to 129 for moves, so the handler clamps both counts
            // back to the slots actually filled.
            try
            {
                if (_whiteMove)
                    GenerateWhiteMoves();
                else
                    GenerateBlackMoves();
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Just ignore, if we go out of bounds, we've generated
                // most the moves and we wont really notice the loss
                _capturesCount = Math.Min(_capturesCount, MAXCAPTURES);
                _movesCount = Math.Min(_movesCount, MAXMOVES);
            }


            // This creates an easy way of sorting the captures.
            InitCapturesKey();
        }

        public void ResetCapture()
        {
            _capturesIndex = -1;
        }

        /// <summary>
        /// One step of selection sort: it finds the lowest key from the current index onward and
        /// swaps it into place. Captures therefore come out in ascending key order, and only the
        /// part a caller consumes gets sorted. The strict comparison lets equal keys keep their
        /// generation order.
        /// </summary>
        public bool NextCapture()
        {
            _capturesIndex++;
            // Also false for an empty list; the index stays past the end until ResetCapture is
            // called.
            if (_capturesIndex >= _capturesCount)
                return false;

            // Copy over the next best move
            int bestIndex = _capturesIndex;
            for (int bubbleIndex = bestIndex + 1; bubbleIndex < _capturesCount; bubbleIndex++)
            {
                // A lower key is the better capture; see InitCapturesKey for how keys are scored.
                if (_capturesKey[bubbleIndex] < _capturesKey[bestIndex])
                    bestIndex = bubbleIndex;
            }

            // If no better moves are found, then just return the first one.
            if (bestIndex != _capturesIndex)
            {
                Move move = _captures[bestIndex];
                int key = _capturesKey[bestIndex];

                // The move and its key swap together; moving only one would pair later captures
                // with the wrong keys.
                _captures[bestIndex] = _captures[_capturesIndex];
                _capturesKey[bestIndex] = _capturesKey[_capturesIndex];

                _captures[_capturesIndex] = move;
                _capturesKey[_capturesIndex] = key;
            }

            return true;
        }

        public Move CurrentCapture
        {
            get
            {
                // Valid only after NextCapture has returned true.
                return _captures[_capturesIndex];
            }
        }

        public void ResetMove()
        {
            _movesIndex = -1;
        }

        /// <summary>
        /// Same selection step as NextCapture, but it picks the highest History value; ties keep
        /// the earlier move, so equal History values come out in generation order.
        /// </summary>
        public bool NextMove()
        {
            _movesIndex++;
            if (_movesIndex >= _movesCount)
                return false;

            // Copy over the next best move
            int bestIndex = _movesIndex;
            for (int bubbleIndex = bestIndex + 1; bubbleIndex < _movesCount; bubbleIndex++)
            {
                // Remember the move if its a better move
                if (_moves[bubbleIndex].History > _moves[bestIndex].History)
                    bestIndex = bubbleIndex;
            }

            // If no better moves are found, then just return the first one.
            if (bestIndex != _movesIndex)
            {
                Move move = _moves[bestIndex];

                _moves[bestIndex] = _moves[_movesIndex];
                _moves[_movesIndex] = move;
            }

            return true;
        }

        public Move CurrentMove
        {
            get
            {
                // Valid only after NextMove has returned true.
                return _moves[_movesIndex];
            }
        }

        /// <summary>
        /// Uses a fresh generator for each call and returns captures followed by quiet moves in
        /// generation order, since no Next call has reordered them.
        /// </summary>
        public static Move[] BuildMoves(Board board)
        {
            MoveGenerator moveGenerator = new MoveGenerator();
            moveGenerator.GenerateMoves(board);
            return moveGenerator.ToArray();
        }

        private Move[] ToArray()
        {
            // Copy our pre-partioned captures and moves
            Move[] moves = new Move[_capturesCount + _movesCount];
            Array.Copy(_captures, 0, moves, 0, _capturesCount);
            Array.Copy(_moves, 0, moves, _capturesCount, _movesCount);
            return moves;
        }

        private void InitCapturesKey()
        {
            // Create a simle key for the capture moves
            for (int index = 0; index < _capturesCount; index++)
            {
                Move move = _captures[index];

                // Read before any move is made, so the destination still holds the captured piece.
                int source = _board[move.SourceSquare];
                int destination = _board[move.DestinationSquare];

                // The victim's value is shifted left by 4 (times 16), which outweighs any attacker
                // value of at most 5. Captures therefore sort by most valuable victim, then
                // cheapest attacker. Pawn takes queen: 1 - 64 = -63; king takes queen: 5 - 64 =
                // -59; queen takes pawn: 4 - 16 = -12. En passant or a promotion onto an empty
                // square gives 1 - 0 = 1, after every real capture.
                _capturesKey[index] = PieceValue[source] - (PieceValue[destination] << 4);
            }
        }

        // Version for pieces that move a single step and don't slide
        private void GenerateSimpleMoves(Move[] path)
        {
            foreach (Move move in path)
            {
                int destinationPiece = _board[move.DestinationSquare];

                // Empty targets become quiet moves, enemy pieces become captures, and squares with
                // own pieces are skipped.
                if (destinationPiece == Piece.EmptySquare)
                    _moves[_movesCount++] = move;
                else if (_whiteMove ? Piece.IsBlack(destinationPiece) : Piece.IsWhite(destinationPiece))
                    _captures[_capturesCount++] = move;
            }
        }

        /// <summary>
        /// Each inner array is one ray taken in stored order. Squares are added up to the first
        /// occupied one, which is kept only if it holds an enemy piece.
        /// </summary>
        private void GenerateSlideMoves(Move[][] path)
        {
            foreach (Move[] moves in path)
            {
                foreach (Move move in moves)
                {
                    int destinationPiece = _board[move.DestinationSquare];

                    if (destinationPiece == Piece.EmptySquare)
                        _moves[_movesCount++] = move;
                    else
                    {
                        // If the destination piece is the colour
                        // of the piece we are generating then stop
                        // the loop. Otherwise add it to the captures.
                        if (_whiteMove ? Piece.IsBlack(destinationPiece) : Piece.IsWhite(destinationPiece))
                            _captures[_capturesCount++] = move;

                        // Ends this ray only; the outer loop goes on with the next ray.
                        break;
                    }
                }
            }
        }

        private void GenerateWhiteMoves()
        {
            // Only white piece codes match a case, so empty squares and black pieces fall through.
            for (int sourceSquare = 0; sourceSquare < _board.Length; sourceSquare++)
            {
                switch (_board[sourceSquare])
                {
                    case Piece.WhitePawn:
                        // White pawns advance toward lower indices, one rank being 8 squares. A
                        // pawn on Rank 1 with the square ahead empty gets all its promotions; one
                        // on Rank 6 with two empty squares ahead also gets the double step.
                        int rank = Square.Rank(sourceSquare);

                        // Forwards moves
                        if (_board[sourceSquare - 8] == Piece.EmptySquare)
                        {
                            if (rank == 1) // Promotions
                            {
                                // Promotions go into the captures list, where they score key 1 and
                                // are handed out after real captures.
                                Move.PawnPromotions[sourceSquare].CopyTo(_captures, _capturesCount);
                                _capturesCount += Move.PawnPromotions[sourceSquare].Length;
                            }
                            else
                            {
                                _moves[_movesCount++] = Move.WhitePawnMoves[sourceSquare];

                                // Long pawn moves from start
                                if ((rank == 6) && (_board[sourceSquare - 16] == Piece.EmptySquare))
                                    _moves[_movesCount++] = Move.LongPawnMoves[sourceSquare];
                            }
                        }

                        // Pawn Captures
                        Move[] moves = Move.WhitePawnCaptures[sourceSquare];

                        for (int index = 0; index < moves.Length; index++)
                        {
                            Move move = moves[index];

                            // Capture only
                            if (Piece.IsBlack(_board[move.DestinationSquare]) || (_board.Enpassant == move.DestinationSquare))
                                _captures[_capturesCount++] = move;
                        }

                        break;
                    case Piece.WhiteKnight:
                        GenerateSimpleMoves(Move.KnightMoves[sourceSquare]);
                        break;
                    case Piece.WhiteBishop:
                        GenerateSlideMoves(Move.BishopMoves[sourceSquare]);
                        break;
                    case Piece.WhiteRook:
                        GenerateSlideMoves(Move.RookMoves[sourceSquare]);
                        break;
                    case Piece.WhiteQueen:
                        GenerateSlideMoves(Move.QueenMoves[sourceSquare]);
                        break;
                    case Piece.WhiteKing:
                        GenerateSimpleMoves(Move.KingMoves[sourceSquare]);

                        // Shor castle moves
                        if (_board.WhiteShort && _board.CanCastle(sourceSquare, Square.G1, _board.WhiteShortRook, Square.F1))
                            _moves[_movesCount++] = Move.ShortCastlingMoves[sourceSquare];

                        // Long castle moves
                        if (_board.WhiteLong && _board.CanCastle(sourceSquare, Square.C1, _board.WhiteLongRook, Square.D1))
                            _moves[_movesCount++] = Move.LongCastlingMoves[sourceSquare];

                        break;
                }
            }
        }

        /// <summary>
        /// Mirror of GenerateWhiteMoves. Black pawns advance by adding 8, promote from Rank 6 and
        /// double-step from Rank 1, and black castles toward G8 and C8.
        /// </summary>
        private void GenerateBlackMoves()
        {
            for (int sourceSquare = 0; sourceSquare < _board.Length; sourceSquare++)
            {
                switch (_board[sourceSquare])
                {
                    case Piece.BlackPawn:
                        int rank = Square.Rank(sourceSquare);

                        // Forwards moves
                        if (_board[sourceSquare + 8] == Piece.EmptySquare)
                        {
                            if (rank == 6) // Promotions
                            {
                                Move.PawnPromotions[sourceSquare].CopyTo(_captures, _capturesCount);
                                _capturesCount += Move.PawnPromotions[sourceSquare].Length;
                            }
                            else
                            {
                                _moves[_movesCount++] = Move.BlackPawnMoves[sourceSquare];

                                // Long pawn moves from start
                                if ((rank == 1) && (_board[sourceSquare + 16] == Piece.EmptySquare))
                                    _moves[_movesCount++] = Move.LongPawnMoves[sourceSquare];
                            }
                        }

                        // Pawn Captures
                        Move[] moves = Move.BlackPawnCaptures[sourceSquare];

                        for (int index = 0; index < moves.Length; index++)
                        {
                            Move move = moves[index];

                            // Capture only
                            if (Piece.IsWhite(_board[move.DestinationSquare]) || (_board.Enpassant == move.DestinationSquare))
                                _captures[_capturesCount++] = move;
                        }

                        break;
                    case Piece.BlackKnight:
                        GenerateSimpleMoves(Move.KnightMoves[sourceSquare]);
                        break;
                    case Piece.BlackBishop:
                        GenerateSlideMoves(Move.BishopMoves[sourceSquare]);
                        break;
                    case Piece.BlackRook:
                        GenerateSlideMoves(Move.RookMoves[sourceSquare]);
                        break;
                    case Piece.BlackQueen:
                        GenerateSlideMoves(Move.QueenMoves[sourceSquare]);
                        break;
                    case Piece.BlackKing:
                        GenerateSimpleMoves(Move.KingMoves[sourceSquare]);

                        // Shor castle moves
                        if (_board.BlackShort && _board.CanCastle(sourceSquare, Square.G8, _board.BlackShortRook, Square.F8))
                            _moves[_movesCount++] = Move.ShortCastlingMoves[sourceSquare];

                        // Long castle moves
                        if (_board.BlackLong && _board.CanCastle(sourceSquare, Square.C8, _board.BlackLongRook, Square.D8))
                            _moves[_movesCount++] = Move.LongCastlingMoves[sourceSquare];

                        break;
                }
            }
        }
    }
}
