/*
 * Generates moves for the side to move in a Position, split into captures (promotions included)
 * and quiet moves (castling included), using target lists from MoveTable. GenerateMoves fills both
 * buffers and then scores the captures. A caller then calls ResetCapture and loops
 * NextCapture/CurrentCapture, and ResetMove and loops NextMove/CurrentMove. Each Next step pulls
 * the best remaining entry forward, which works as a lazy selection sort. The static BuildMoves
 * instead returns every move in one array, captures first.
 */
using System;

namespace Pragmatichess.BusinessLogic.Utilities
{
	/// <summary>
	/// Generates a moves in a given position.
	/// </summary>
	sealed class MoveGenerator
	{
        /// <summary>
        /// Возможное число захватов
        /// </summary>
		const int MAXCAPTURES = 32;

        /// <summary>
        /// Возможное число шахматных ходов.
        /// </summary>
		const int MAXMOVES = 128;
        
        /// <summary>
        /// Позиция для построения ходов.
        /// </summary>
		private Position parent;
        
        /// <summary>
        /// Захваты.
        /// </summary>
        private Move[] captures;
        
        /// <summary>
        /// Шахматные ходы.
        /// </summary>
        private Move[] moves;
        
        /// <summary>
        /// Флаг, показывающий, что ходят белые.
        /// </summary>
        private bool whiteMove;
        
        /// <summary>
        /// Ключ захватов.
        /// </summary>
		private int[] capturesKey;
        
        /// <summary>
        /// Число захватов.
        /// </summary>
        private int capturesCount;
        
        /// <summary>
        /// Индекс захватов.
        /// </summary>
		private int capturesIndex;
        
        /// <summary>
        /// Число ходов.
        /// </summary>
        private int movesCount;
        
        /// <summary>
        /// Индекс ходов.
        /// </summary>
		private int movesIndex;
        
        /// <summary>
        /// Цены за фигуры.
        /// </summary>
		private static readonly int[] pieceValue = { 1, 2, 2, 3, 4, 5, 0, 1, 2, 2, 3, 4, 5 };

        /// <summary>
        /// Создает новый класс <see cref="MoveGenerator"/>.
        /// </summary>
		public MoveGenerator()
		{
			// The buffers are allocated once and reused by every GenerateMoves call. The counters
			// are never bounds-checked, so more than 32 captures or 128 quiet moves would index
			// past the arrays and throw.
			this.captures = new Move[MAXCAPTURES];
			this.capturesKey = new int[MAXCAPTURES];
			this.moves = new Move[MAXMOVES];
		}

        /// <summary>
        /// Строит возможные ходы для указанной позиции.
        /// </summary>
        /// <param name="parentArg">Текущая позиция.</param>
		public void GenerateMoves(Position parentArg)
		{
			this.whiteMove = parentArg.WhiteMove;
			this.parent = parentArg;
			// Only the counts are reset, not the read indexes, so ResetCapture and ResetMove must
			// run before iterating the new moves.
			this.capturesCount = 0;
			this.movesCount = 0;
            
            if (this.whiteMove)
            {
                this.BuildWhiteMoves();
            }
            else
            {
                this.BuildBlackMoves();
            }

			// Scoring runs once over the finished list, so NextCapture only compares stored keys.
			this.InitCapturesKey();
		}

        /// <summary>
        /// Сбрасывает счетчик захватов. 
        /// </summary>
		public void ResetCapture()
		{
			this.capturesIndex = -1;
		}

        /// <summary>
        /// Ищет следующий захват.
        /// </summary>
        /// <returns>true - следуюий захват найден, иначе false.</returns>
		public bool NextCapture()
		{
			// Advances one slot, then scans the rest for the lowest key and swaps it in; the
			// strict comparison keeps the earlier capture on ties. On a fresh generator
			// capturesIndex is 0, so calling this without ResetCapture would skip the first
			// capture.
			if (++this.capturesIndex >= this.capturesCount)
			{
				return false;
			}

			int index = this.capturesIndex;

			for (int i = index + 1; i < this.capturesCount; i++)
			{
				if (this.capturesKey[i] < this.capturesKey[index])
				{
					index = i;
				}
			}

            if (index != this.capturesIndex)
            {
                this.SwapCapture(index, this.capturesIndex);
            }

			return true;
		}


        /// <summary>
        /// Возвращает текущий захват.
        /// </summary>
        /// <value>Текущий захват.</value>
        public Move CurrentCapture
        {
            get
            {
                // Valid only after NextCapture returned true.
                return this.captures[this.capturesIndex];
            }
        }

        /// <summary>
        /// Сбрасывает счетчик шахматных ходов.
        /// </summary>
		public void ResetMove()
		{
			this.movesIndex = -1;
		}

		/// <summary>
        /// Ищет следующий ход.
		/// </summary>
		/// <returns>true - следуюий ход найден, иначе false.</returns>
		public bool NextMove()
		{
			// Uses the same lazy selection as NextCapture, but picks the highest History value
			// first; ties keep the earlier move.
			if (++this.movesIndex >= this.movesCount)
			{
				return false;
			}

			int index = this.movesIndex;

			for (int i = index + 1; i < this.movesCount; i++)
			{
				if (this.moves[i].History > this.moves[index].History)
				{
					index = i;
				}
			}

			if (index != this.movesIndex)
			{
				this.SwapMove(index, this.movesIndex);
			}

			return true;
		}

		/// <summary>
        /// Возвращает текущий ход.
		/// </summary>
		public Move CurrentMove
		{
			get
			{
				return this.moves[this.movesIndex];
			}
		}
        
		/// <summary>
        /// Строит возможные ходы для указанной позиции.
		/// </summary>
		/// <param name="parent">Текущая позиция.</param>
		/// <returns>Возможные ходы для указанной позиции.</returns>
		public static Move[] BuildMoves(Position parent)
		{
			MoveGenerator mg = new MoveGenerator();
			mg.GenerateMoves(parent);

			// No ordering is applied here: captures keep generation order and precede quiet moves.
			return mg.ToArray();
		}

        /// <summary>
        /// Возвращает все возможные ходы для текущей позиции.
        /// </summary>
        /// <returns>Все возможные ходы для текущей позиции.</returns>
		private Move[] ToArray()
		{
			Move[] result = new Move[this.capturesCount + this.movesCount];
			Array.Copy(this.captures, 0, result, 0, this.capturesCount);
			Array.Copy(this.moves, 0, result, this.capturesCount, this.movesCount);

			return result;
		}

		private void InitCapturesKey()
		{
			for (int i = 0; i < this.capturesCount; i++)
			{
				Move move = this.captures[i];
				int captured = this.parent[move.Coord1];
				int capture = this.parent[move.Coord2];
				// Lower keys come out first. The value of the piece on Coord2, shifted left by
				// four, dominates, and the piece on Coord1 breaks ties. A pawn taking a queen
				// scores 1 - (4 << 4) = -63 and a queen taking a pawn scores 4 - (1 << 4) = -12,
				// so the first is returned earlier. A move onto an empty square, such as en
				// passant, uses 0 for Coord2, so a pawn's key there is 1.
				this.capturesKey[i] = pieceValue[captured] - (pieceValue[capture] << 4);
			}
		}

        private void SwapCapture(int coord1, int coord2)
        {
            Move tmpMove = this.captures[coord1];
            int tmpKey = this.capturesKey[coord1];
            this.captures[coord1] = this.captures[coord2];
            this.capturesKey[coord1] = this.capturesKey[coord2];
            this.captures[coord2] = tmpMove;
            this.capturesKey[coord2] = tmpKey;
        }

        private void SwapMove(int coord1, int coord2)
        {
            Move tmp = this.moves[coord1];
            this.moves[coord1] = this.moves[coord2];
            this.moves[coord2] = tmp;
        }

        /// <summary>
        /// Works for any start squares of king and rook. Every square spanned by either piece's
        /// path must be empty except the two pieces' own start squares, and no square from the
        /// king's start to its target, both ends included, may be attacked. Example: king 60 to 62
        /// with rook 63 to 61 needs 61 and 62 empty and 60 through 62 unattacked.
        /// </summary>
        private bool CanCastle(int fromKing, int toKing, int fromRook, int toRook)
        {
            int from = Math.Min(fromKing, toKing);
            int to = Math.Max(fromKing, toKing);

            int first = Math.Min(from, Math.Min(fromRook, toRook));
            int last = Math.Max(to, Math.Max(fromRook, toRook));

            for (int i = first; i <= last; i++)
            {
                if (i != fromKing && i != fromRook && this.parent[i] != Figure.Empty)
                {
                    return false;
                }
            }

            for (int i = from; i <= to; i++)
            {
                if ((this.whiteMove) ? this.parent.AttackedByBlack(i) : this.parent.AttackedByWhite(i))
                {
                    return false;
                }
            }

            return true;
        }

		/// <summary>
		/// Handles single-step targets: an empty square (6 is Figure.Empty) gives a quiet move, an
		/// enemy piece gives a capture, and an own piece is skipped.
		/// </summary>
		private void SimpleMove(Move[] path)
		{
			foreach (Move m in path)
			{
				int fig = this.parent[m.Coord2];

				if (fig == 6)
				{
					this.moves[this.movesCount++] = m;
					continue;
				}

				if ((this.whiteMove) ? Figure.IsBlack(fig) : Figure.IsWhite(fig))
				{
					this.captures[this.capturesCount++] = m;
                    continue;
				}
			}
		}

		/// <summary>
		/// Each inner array is one ray ordered outward. Empty squares add quiet moves and the walk
		/// continues; the first occupied square ends the ray and adds a capture only if it holds an
		/// enemy piece.
		/// </summary>
		private void LineMove(Move[][] path)
		{
			int fig;

			foreach (Move[] p in path)
			{
				foreach (Move move in p)
				{
                    fig = this.parent[move.Coord2];
                    
                    if (fig == 6)
                    {
                        this.moves[this.movesCount++] = move;
                        continue;
                    }
                    else if ((this.whiteMove) ? Figure.IsBlack(fig) : Figure.IsWhite(fig))
                    {
                        this.captures[this.capturesCount++] = move;
                        break;
                    }

					break;
				}
			}
		}
        
		/// <summary>
		/// Only white piece codes match a case. Ordinary moves are not tested here for leaving the
		/// own king attacked; only castling checks attacks.
		/// </summary>
		private void BuildWhiteMoves()
		{
			for (int coord = 0; coord < this.parent.Length; coord++)
			{
				int type = this.parent[coord];

				switch (type)
				{
					case Figure.WP:

						// White advances toward lower indexes, one row being 8. Here the value 1
						// marks the row from which a push promotes, and 6 marks the row that
						// allows a double step.
						int file = Field.Rank(coord);
						
						if (this.parent[coord - 8] == Figure.Empty)
						{
							if (file == 1)
							{
								// A promoting push adds every promotion move for that square to
								// the capture list, so those moves are scored and iterated with
								// the captures.
								Array.Copy(MoveTable.pawnPromotions[coord], 0, this.captures, this.capturesCount, MoveTable.pawnPromotions[coord].Length);
								this.capturesCount += MoveTable.pawnPromotions[coord].Length;
							}
							else
							{
								this.moves[this.movesCount++] = MoveTable.whitePawnMoves[coord];
								
								if (file == 6 && this.parent[coord - 16] == Figure.Empty)
								{
									this.moves[this.movesCount++] = MoveTable.longPawnMoves[coord];
								}
							}
						}

						foreach (Move move in MoveTable.whitePawnCaptures[coord])
						{
							if (Figure.IsBlack(this.parent[move.Coord2]) || this.parent.Enpassant == move.Coord2)
							{
								this.captures[this.capturesCount++] = move;
							}
						}

						continue;

					case Figure.WN:
						this.SimpleMove(MoveTable.knightMoves[coord]);
						continue;

					case Figure.WB:
						this.LineMove(MoveTable.bishopMoves[coord]);
						continue;

					case Figure.WR:
						this.LineMove(MoveTable.rookMoves[coord]);
						continue;

					case Figure.WQ:
						this.LineMove(MoveTable.queenMoves[coord]);
						continue;

					case Figure.WK:
						this.SimpleMove(MoveTable.kingMoves[coord]);

						// The king always targets 62 (short) or 58 (long), and the rook 61 or 59,
						// wherever they start.
						if (this.parent.WhiteShort && this.CanCastle(coord, 62, this.parent.WhiteShortRook, 61))
						{
							this.moves[this.movesCount++] = MoveTable.shortCastlingMoves[coord];
						}

						if (this.parent.WhiteLong && this.CanCastle(coord, 58, this.parent.WhiteLongRook, 59))
						{
							this.moves[this.movesCount++] = MoveTable.longCastlingMoves[coord];
						}
						
						continue;
				}
			}
		}
		
		private void BuildBlackMoves()
		{
			for (int coord = 0; coord < this.parent.Length; coord++)
			{
				int type = this.parent[coord];

				switch (type)
				{
					case Figure.BP:

						// Black mirrors white: it advances toward higher indexes, so 6 marks the
						// promoting row and 1 the double-step row.
						int file = Field.Rank(coord);
						
						if (this.parent[coord + 8] == Figure.Empty)
						{
							if (file == 6)
							{
								Array.Copy(MoveTable.pawnPromotions[coord], 0, this.captures, this.capturesCount, MoveTable.pawnPromotions[coord].Length);
								this.capturesCount += MoveTable.pawnPromotions[coord].Length;
							}
							else
							{
								this.moves[this.movesCount++] = MoveTable.blackPawnMoves[coord];
								
								if (file == 1 && this.parent[coord + 16] == Figure.Empty)
								{
									this.moves[this.movesCount++] = MoveTable.longPawnMoves[coord];
								}
							}
						}

						foreach (Move move in MoveTable.blackPawnCaptures[coord])
						{
							if (Figure.IsWhite(this.parent[move.Coord2]) || this.parent.Enpassant == move.Coord2)
							{
								this.captures[this.capturesCount++] = move;
							}
						}
						
						continue;

					case Figure.BN:
						this.SimpleMove(MoveTable.knightMoves[coord]);
						continue;

					case Figure.BB:
						this.LineMove(MoveTable.bishopMoves[coord]);
						continue;

					case Figure.BR:
						this.LineMove(MoveTable.rookMoves[coord]);
						continue;

					case Figure.BQ:
						this.LineMove(MoveTable.queenMoves[coord]);
						continue;

					case Figure.BK:
						this.SimpleMove(MoveTable.kingMoves[coord]);

						// Black's castling targets are 6 and 5 for short castling and 2 and 3 for
						// long castling.
						if (this.parent.BlackShort && this.CanCastle(coord, 6, this.parent.BlackShortRook, 5))
						{
							this.moves[this.movesCount++] = MoveTable.shortCastlingMoves[coord];
						}

						if (this.parent.BlackLong && this.CanCastle(coord, 2, this.parent.BlackLongRook, 3))
						{
							this.moves[this.movesCount++] = MoveTable.longCastlingMoves[coord];
						}

						continue;
				}
			}
		}

	}
}
