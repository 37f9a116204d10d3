using System;
using System.Collections;
using Pragmatichess.BusinessLogic.Utilities;

namespace Pragmatichess.BusinessLogic.Players
{
	/// <summary>
	/// The program's own computer player: an iterative deepening alpha-beta search with a
	/// transposition table and a capture search, run on its own thread.
	/// </summary>
	public sealed class PragmaticPlayer : IPlayer
	{
		/// <summary>
		/// Bounds fit in the short fields of TTable; a mate scores MateScore less its ply.
		/// </summary>
		private const int Infinity = 30000;
		private const int MateScore = 20000;
		private const int MaxPly = 64;

		/// <summary>
		/// Material by piece code from white's view; the king and the empty square weigh 0.
		/// </summary>
		private static readonly int[] PieceValue = new int[] { 100, 320, 330, 500, 900, 0, 0, -100, -320, -330, -500, -900, 0 };

		private readonly object _searchLock = new object();
		private TTable _table = new TTable();
		/// <summary>
		/// Raised by every AsyncCogitate and CancelCogitate, so a search finishing late can tell
		/// that its result is no longer wanted.
		/// </summary>
		private int _generation;
		private volatile bool _stop;
		private DateTime _deadline;
		private bool _timed;
		private long _nodes;
		private int _level;
		private int _score;

		public event MoveEventHandler MoveEvent;

		public event PlayerMovedEventHandler PlayerMoved;

		public string Name
		{
			get { return "Pragmatic"; }
		}

		/// <summary>
		/// Depth, positions searched and score of the last search, shown by the older window.
		/// </summary>
		public int Level
		{
			get { return _level; }
		}

		public long Positions
		{
			get { return _nodes; }
		}

		public int Score
		{
			get { return _score; }
		}

		public void Init(string properties)
		{
		}

		public void AsyncCogitate(Game game, TimeControl timeControl)
		{
			if (game == null)
			{
				throw new ArgumentNullException("game");
			}
			_generation++;
			CogitateInvoker.AsyncInvoke(Cogitate, game, timeControl);
		}

		public void CancelCogitate()
		{
			_generation++;
			_stop = true;
		}

		/// <summary>
		/// Stops the search, which then answers with the best move found so far.
		/// </summary>
		public void ForceCogitate()
		{
			_stop = true;
		}

		public void Dispose()
		{
			CancelCogitate();
		}

		private void Cogitate(Game game, TimeControl timeControl)
		{
			int generation = _generation;
			Move move = CompMove(game, timeControl);
			if (move != null && generation == _generation)
			{
				MoveEventArgs args = new MoveEventArgs(game.CurrentPosition, move);
				if (MoveEvent != null)
				{
					MoveEvent(this, args);
				}
				if (PlayerMoved != null)
				{
					PlayerMoved(this, args);
				}
			}
		}

		/// <summary>
		/// Searches the current position of the game within the time control and returns the best
		/// move, or null when the game is over.
		/// </summary>
		public Move CompMove(Game game, TimeControl timeControl)
		{
			if (game == null)
			{
				throw new ArgumentNullException("game");
			}
			if (timeControl == null)
			{
				throw new ArgumentNullException("timeControl");
			}

			lock (_searchLock)
			{
				_stop = false;
				_nodes = 0;
				_timed = timeControl.MaxMillisecondsPerMove != int.MaxValue;
				_deadline = DateTime.Now.AddMilliseconds(_timed ? timeControl.MaxMillisecondsPerMove : 0);
				int maxDepth = Math.Min(timeControl.MaxDepth, MaxPly - 1);
				Move.ResetHistory();

				if (game.Result() != GameResult.None)
				{
					return null;
				}

				Board root = game.CurrentPosition;
				ArrayList moves = new ArrayList();
				ArrayList children = new ArrayList();
				foreach (Move move in MoveGenerator.BuildMoves(root))
				{
					Board child = new Board();
					if (child.BuildPosition(root, move))
					{
						moves.Add(move);
						children.Add(child);
					}
				}
				if (moves.Count == 0)
				{
					return null;
				}

				Move best = (Move)moves[0];
				for (int depth = 1; depth <= maxDepth; depth++)
				{
					int alpha = -Infinity;
					int bestIndex = -1;
					for (int i = 0; i < moves.Count; i++)
					{
						int score = -Search((Board)children[i], depth - 1, -Infinity, -alpha, 1);
						// A deeper iteration cut off by time or by a stop is not trusted.
						if (_stop && depth > 1)
						{
							return best;
						}
						if (score > alpha)
						{
							alpha = score;
							bestIndex = i;
						}
					}

					// The best move goes first, so the next iteration searches it first.
					best = (Move)moves[bestIndex];
					_level = depth;
					_score = alpha;
					moves.RemoveAt(bestIndex);
					moves.Insert(0, best);
					object child0 = children[bestIndex];
					children.RemoveAt(bestIndex);
					children.Insert(0, child0);

					if (_stop || alpha >= MateScore - MaxPly || moves.Count == 1 || (_timed && DateTime.Now >= _deadline))
					{
						break;
					}
				}
				return best;
			}
		}

		private int Search(Board board, int depth, int alpha, int beta, int ply)
		{
			if (depth <= 0 || ply >= MaxPly)
			{
				return Quiesce(board, alpha, beta, ply);
			}
			if (board.IsDrawFiftyMove() || board.IsDrawInsufficientMaterial())
			{
				return 0;
			}
			CheckTime();

			long hashCode = board.HashCode();
			int lower = -Infinity;
			int upper = Infinity;
			_table.LookTable(hashCode, depth, ref lower, ref upper);
			if (lower >= beta)
			{
				return lower;
			}
			if (upper <= alpha)
			{
				return upper;
			}
			alpha = Math.Max(alpha, lower);
			beta = Math.Min(beta, upper);
			int startAlpha = alpha;

			MoveGenerator generator = new MoveGenerator();
			generator.GenerateMoves(board);
			Board child = new Board();
			int best = -Infinity;
			bool legal = false;

			generator.ResetCapture();
			while (!_stop && best < beta && generator.NextCapture())
			{
				if (child.BuildPosition(board, generator.CurrentCapture))
				{
					legal = true;
					best = Math.Max(best, -Search(child, depth - 1, -beta, -Math.Max(alpha, best), ply + 1));
				}
			}
			generator.ResetMove();
			while (!_stop && best < beta && generator.NextMove())
			{
				Move move = generator.CurrentMove;
				if (child.BuildPosition(board, move))
				{
					legal = true;
					best = Math.Max(best, -Search(child, depth - 1, -beta, -Math.Max(alpha, best), ply + 1));
					if (best >= beta)
					{
						move.AddHistory();
					}
				}
			}

			if (_stop)
			{
				return best;
			}
			if (!legal)
			{
				return board.Check ? ply - MateScore : 0;
			}

			if (best <= startAlpha)
			{
				_table.StoreTable(hashCode, depth, lower, best);
			}
			else if (best >= beta)
			{
				_table.StoreTable(hashCode, depth, best, upper);
			}
			else
			{
				_table.StoreTable(hashCode, depth, best, best);
			}
			return best;
		}

		/// <summary>
		/// Follows captures and promotions only, so the evaluation is taken in a quiet position.
		/// </summary>
		private int Quiesce(Board board, int alpha, int beta, int ply)
		{
			CheckTime();
			int best = Evaluate(board);
			if (best >= beta || ply >= MaxPly)
			{
				return best;
			}

			MoveGenerator generator = new MoveGenerator();
			generator.GenerateMoves(board);
			Board child = new Board();
			generator.ResetCapture();
			while (best < beta && generator.NextCapture())
			{
				if (child.BuildPosition(board, generator.CurrentCapture))
				{
					best = Math.Max(best, -Quiesce(child, -beta, -Math.Max(alpha, best), ply + 1));
				}
			}
			return best;
		}

		/// <summary>
		/// Material, and a small bonus for pieces and pawns near the centre, from the side to
		/// move's view.
		/// </summary>
		private static int Evaluate(Board board)
		{
			int score = 0;
			for (int square = 0; square < board.Length; square++)
			{
				int piece = board[square];
				if (piece == Piece.Empty)
				{
					continue;
				}
				score += PieceValue[piece];
				if (piece != Piece.WhiteKing && piece != Piece.BlackKing && piece != Piece.WhiteQueen && piece != Piece.BlackQueen)
				{
					int file = Square.File(square);
					int rank = Square.Rank(square);
					int centre = 6 - Math.Abs(2 * file - 7) / 2 - Math.Abs(2 * rank - 7) / 2;
					score += Piece.IsWhite(piece) ? centre * 3 : -centre * 3;
				}
			}
			return board.WhiteMove ? score : -score;
		}

		private void CheckTime()
		{
			if (++_nodes % 1024 == 0 && _timed && DateTime.Now >= _deadline)
			{
				_stop = true;
			}
		}
	}
}
