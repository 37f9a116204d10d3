/*
 * Lets callers submit a move for the human whose turn it is. The static MakeMove picks the side to
 * move, and the instance MakeMove raises PlayerMoved with the board and the move for listeners to
 * act on.
 */
using System;
using Pragmatichess.BusinessLogic.Games;

namespace Pragmatichess.BusinessLogic.Players
{
	public sealed partial class HumanPlayer : IPlayer
	{
        public event PlayerMovedEventHandler PlayerMoved;

		#region Methods

		public static void MakeMove(Games.ChessApplication application, Move move)
		{
			if (application == null)
			{
				throw new ArgumentNullException("application");
			}
			if (move == null)
			{
				throw new ArgumentNullException("move");
			}
			Games.Game game = application.Game;
			// If the side to move is not a HumanPlayer, the as-cast gives null and the move is
			// dropped without error.
			HumanPlayer player = (game.WhiteMove ? application.WhitePlayer : application.BlackPlayer) as HumanPlayer;
			if (player != null)
			{
				player.MakeMove(game.CurrentBoard, move);
			}
		}

		#endregion
	}

	#region Arguments implementations

	public class PlayerMovedEventArgs : EventArgs
	{
		#region Fields

		private Board _board;
		private Move _move;

		#endregion

		#region Constructors

		public PlayerMovedEventArgs(Board board, Move move)
		{
			_board = board;
			_move = move;
		}

		#endregion

		#region Properties

		public Board Board
		{
			get { return _board; }
		}

		public Move Move
		{
			get { return _move; }
		}

		#endregion
	}

	#endregion
}
