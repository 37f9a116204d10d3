using System;
using Pragmatichess.BusinessLogic.Players;

namespace Pragmatichess.BusinessLogic
{
	/// <summary>
    /// This class represents a cheess applicatoin
	/// </summary>
	public class ChessApplication : IDisposable
	{
        #region Fields

        static readonly Random rnd = new Random();
        
        /// <summary>
        /// Time control.
        /// </summary>
		private TimeControl timeControl;

        /// <summary>
        /// White player
        /// </summary>
        private IPlayer whitePlayer;
        
        /// <summary>
        /// Black player.
        /// </summary>
        private IPlayer blackPlayer;
        
        /// <summary>
        /// Chess game
        /// </summary>
        private Game game;

        #endregion
        
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ChessApplication"/> class.
        /// </summary>
        public ChessApplication()
		{
            this.game = new Game();
			this.WhitePlayer = new HumanPlayer();
			this.BlackPlayer = new HumanPlayer();
			this.TimeControl = TimeControl.Default;
		}

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);  
        }

        /// <summary>
        /// Releases all resources used by this application.
        /// </summary>
        /// <param name="isDisposing">true to release the players.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                this.ClosePlayer(this.whitePlayer);
                this.ClosePlayer(this.blackPlayer);
            }
        }

        #endregion
        
        /// <summary>
        /// The change game event.
        /// </summary>
        public event ChangeGameEventHandler ChangeGameEvent;

        #region Public Properties

        /// <summary>
        /// Time control.
        /// </summary>
		public TimeControl TimeControl
		{
			get { return timeControl; }
			set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                timeControl = value;
            }
		}

        /// <summary>
        /// White player
        /// </summary>
        public IPlayer WhitePlayer
		{
			get { return whitePlayer; }
			set 
			{
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The old player is unsubscribed and disposed before the new one is attached, so a
                // replaced player can no longer push moves into the game.
                this.ClosePlayer(this.whitePlayer);
                this.whitePlayer = value;
                this.InitPlayer(this.whitePlayer);                
			}
		}

        /// <summary>
        /// Black player.
        /// </summary>
		public IPlayer BlackPlayer
		{
			get 
			{
                return this.blackPlayer;
			}
			set 
			{
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.ClosePlayer(this.blackPlayer);
                this.blackPlayer = value;
                this.InitPlayer(this.blackPlayer);              
			}
		}

        /// <summary>
        /// Current game.
        /// </summary>
        public Game Game
        {
            get
            {
                return this.game;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.ChangeState(value, ChangeGameReason.LoadGame);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Performs a player specified move.
        /// </summary>
        /// <param name="move">The move.</param>
        public void HumanMove(Move move)
		{
			if (move == null)
			{
				throw new ArgumentNullException("move");
			}

            Game g = this.Game;

            // A move is forwarded only when the side to move is human; a move entered while the
            // computer is on move is ignored.
            HumanPlayer hp = ((g.WhiteMove) ? this.WhitePlayer : this.BlackPlayer) as HumanPlayer;
            if (hp != null)
            {
                hp.MakeMove(g.CurrentPosition, move);
            }
		}

        /// <summary>
        /// Start async cogitating a move.
        /// </summary>
        public void Wakeup()
		{
            Game g = this.game;

            if (g.WhiteMove)
            {
                this.whitePlayer.AsyncCogitate(g, this.TimeControl);
            }
            else
            {
                this.blackPlayer.AsyncCogitate(g, this.TimeControl);
            }
		}

        /// <summary>
        /// Cancels async a cogitating a move.
        /// </summary>
		public void Sleep()
		{
            this.whitePlayer.CancelCogitate();
            this.blackPlayer.CancelCogitate();
		}

        /// <summary>
        /// Switches players sides.
        /// </summary>
		public void SwitchSides()
		{
            // Thinking is cancelled before the swap so that a search started for one side cannot
            // report for the other side.
            this.Sleep();
            
            IPlayer iPlayer = this.whitePlayer;
			// The fields are assigned directly, bypassing the setters, so the players are neither
			// disposed nor subscribed again.
			this.whitePlayer = this.blackPlayer;
            this.blackPlayer = iPlayer;
            
            this.Wakeup();       
		}

		/// <summary>
		/// Starts the new chess960 game.
		/// </summary>
		public void NewChess960Game()
		{
            // Next(960) returns 0 to 959, one id for each Chess960 starting position.
            int id = rnd.Next(960);
            Board pos = Board.FromId(id);
			this.NewGame(pos);
		}

		/// <summary>
		/// Starts the new game.
		/// </summary>
		public void NewGame()
		{
			this.NewGame(Board.InitialClassic);
		}
        
        /// <summary>
        /// Goto the first move in current game.
        /// </summary>
        public void GotoFirstMove()
        {
            this.ChangeIndex(0);
        }

        /// <summary>
        /// Goto the previous move in current game.
        /// </summary>
        public void GotoPreviousMove()
        {
            this.ChangeIndex(this.game.CurrentIndex - 1);
        }

        /// <summary>
        /// Goto the next move in current game.
        /// </summary>
        public void GotoNextMove()
        {
            this.ChangeIndex(this.game.CurrentIndex + 1);
        }
       
        /// <summary>
        /// Goto the last move in current game.
        /// </summary>
        public void GotoLastMove()
        {
            this.ChangeIndex(this.game.Count - 1);
        }        

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the <see cref="ChangeGameEvent"/> event.
        /// </summary>
        /// <param name="cga">A <see cref="ChangeGameEventArgs"/> that contains the event data.</param>
        protected virtual void OnChangeState(ChangeGameEventArgs cga)
		{
			if (this.ChangeGameEvent != null)
			{
                this.ChangeGameEvent(this, cga);
			}
        }

        #endregion

        #region Player Methods

        /// <summary>
        /// Inits a specified player.
        /// </summary>
        /// <param name="player">The player.</param>
		private void InitPlayer(IPlayer player)
		{
            player.MoveEvent += this.Player_MoveEvent;
		}
        
        /// <summary>
        /// Closes a specified player.
        /// </summary>
        /// <param name="player">The player.</param>
		private void ClosePlayer(IPlayer player)
		{
			if (player != null)
			{
                player.MoveEvent -= this.Player_MoveEvent;
                player.Dispose();
			}
		}

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Changes a position index.
        /// </summary>
        /// <param name="index">The new position index.</param>
        private void ChangeIndex(int index)
        {
            // Range handling for an out-of-range index is left to Game.ChangeIndex; a null result
            // makes ChangeState do nothing.
            Game g = this.game.ChangeIndex(index);
            this.ChangeState(g, ChangeGameReason.ChangeIndex);
        }

        /// <summary>
        /// Inits a new game.
        /// </summary>
        /// <param name="pos">Begin position</param>
		private void NewGame(Board pos)
		{
            Game g = new Game(pos);
			this.ChangeState(g, ChangeGameReason.NewGame);
		}
        
        /// <summary>
        /// Performs changes game state.
        /// </summary>
        /// <param name="gameArg">The game state.</param>
        /// <param name="reasonArg">The reason of change a game.</param>
        /// <returns>Returns true - if change a successfully done, otherwise false.</returns>
        private bool ChangeState(Game gameArg, ChangeGameReason reasonArg)
		{
            if (gameArg == null)
            {
                return false;
            }

            // If the same game instance comes back, no event is raised and no player is woken.
            if (object.ReferenceEquals(gameArg, this.game))
            {
                return true;
            }

            this.Sleep();
            this.game = gameArg;

			ChangeGameEventArgs cga = new ChangeGameEventArgs(gameArg, reasonArg);
			this.OnChangeState(cga);

            // The next player is woken only after a move. Loading, new games and navigation leave
            // both players asleep until Wakeup is called.
            if (reasonArg == ChangeGameReason.MakeMove)
            {
                this.Wakeup();
            }

            return true;
		}

        /// <summary>
        /// Occurs when a player complete a move.
        /// </summary>
        /// <param name="sender">The player that made the move.</param>
        /// <param name="e">The move data.</param>
		private void Player_MoveEvent(object sender, MoveEventArgs e)
		{
			if (e.Move == null)
			{
				return;
			}

			Game g = this.Game;
			bool wm = g.WhiteMove;
            
			// A move made in an earlier position, or sent by the player not on move, is ignored.
			// This drops late results from cancelled searches.
			if (g.CurrentPosition.Equals(e.Position))
			{
				if (sender == ((wm) ? this.WhitePlayer : this.BlackPlayer))
                {
                    Game ch = g.MakeMove(e.Move);
                    this.ChangeState(ch, ChangeGameReason.MakeMove);
                }
			}
		}
        #endregion
	}
}
