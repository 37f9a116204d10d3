using System;

namespace Pragmatichess.BusinessLogic.Players
{
	/// <summary>
	/// Describes human player.
	/// </summary>
	public sealed partial class HumanPlayer : IPlayer
	{
        /// <summary>
        /// The move event.
        /// </summary>
        public event MoveEventHandler MoveEvent;
        
        /// <summary>
        /// Gets the name of the player.
        /// </summary>
        /// <value>The name of the player.</value>
        public string Name
        {
            get 
            {
                return "Human";
            }
        }

        /// <summary>
        /// Initializes the player.
        /// </summary>
        /// <param name="properties">The properties.</param>
		public void Init(string properties)
		{
		}

        /// <summary>
        /// Asynchronously cogitates a move for the specified game.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="timeControl">Described time, spend human for a move.</param>
		public void AsyncCogitate(Game game, TimeControl timeControl)
		{
		}

        /// <summary>
        /// Cancels async a cogitating a move.
        /// </summary>
		public void CancelCogitate()
		{
		}

        /// <summary>
        /// Interrupts cogitating a move and forces the player to move immediately.
        /// </summary>
		public void ForceCogitate()
		{
		}

        /// <summary>
        /// Releases all resources used by this player.
        /// </summary>
		public void Dispose()
		{
		}

        /// <summary>
        /// Makes a specified move in a specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="move">The move.</param>
        public void MakeMove(Board position, Move move)
        {
            // Arguments are checked before the event is raised, so subscribers never receive a
            // null position or move.
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            if (move == null)
            {
                throw new ArgumentNullException("move");
            }

            // The move is sent with the position it was made in, so the receiver can drop it if
            // the game has moved on.
            MoveEventArgs mea = new MoveEventArgs(position, move);
            OnMoveEvent(mea);
            // The older window's application listens to PlayerMoved instead.
            if (PlayerMoved != null)
            {
                PlayerMoved.Invoke(this, mea);
            }
        }

        /// <summary>
        /// Raises the <see cref="MoveEvent"/> event.
        /// </summary>
        /// <param name="e">An <see cref="MoveEventArgs"/> that contains the event data.</param>
        private void OnMoveEvent(MoveEventArgs e)
		{
			// With no subscriber, the move is silently discarded.
			if (MoveEvent != null)
			{
				MoveEvent.Invoke(this, e);
			}
		}
	}
}
