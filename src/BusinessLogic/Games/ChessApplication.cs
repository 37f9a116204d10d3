/*
 * Keeps the current game, two players and a time control in step. Games are replaced rather than
 * edited: new games, navigation and moves all go through ChangeGame, which stops both players,
 * swaps the reference and raises GameChanged only when the reference differs. Wakeup asks the
 * player whose turn it is to think, and that player's move returns through PlayerMoved, which
 * applies it and wakes the next player.
 */
using System;
using Pragmatichess.BusinessLogic.Players;

namespace Pragmatichess.BusinessLogic.Games
{
	public class ChessApplication : IDisposable
	{
		private Game _game;
		private IPlayer _whitePlayer;
		private IPlayer _blackPlayer;
		private TimeControl _timeControl;

		public event GameChangedEventHandler GameChanged;

		public ChessApplication()
		{
			_game = Game.NewChess;
			_timeControl = TimeControl.Default;
			WhitePlayer = new HumanPlayer();
			BlackPlayer = new HumanPlayer();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public TimeControl TimeControl
		{
			get { return _timeControl; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				if (!ReferenceEquals(_timeControl, value))
				{
					_timeControl = value;
				}
			}
		}
		public IPlayer WhitePlayer 
		{ 
			get { return _whitePlayer; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Setting the same instance again does nothing; otherwise the old player is
				// disposed and the new one's moves are subscribed.
				if (!ReferenceEquals(_whitePlayer, value))
				{
					if (_whitePlayer != null)
					{
						_whitePlayer.Dispose();
					}
					_whitePlayer = value;
					_whitePlayer.PlayerMoved += PlayerMoved;
				}
			}
		}

		public IPlayer BlackPlayer 
		{ 
			get { return _blackPlayer; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				if (!ReferenceEquals(_blackPlayer, value))
				{
					if (_blackPlayer != null)
					{
						_blackPlayer.Dispose();
					}
					_blackPlayer = value;
					_blackPlayer.PlayerMoved += PlayerMoved;
				}
			}
		}

		public Game Game
		{
			get { return _game; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				ChangeGame(value, GameChangeReason.LoadGame);
			}
		}

		public void NewGame()
		{
			ChangeGame(Game.NewChess, GameChangeReason.NewGame);
		}

		public void NewChess960Game()
		{
			ChangeGame(Game.NewChess960, GameChangeReason.NewGame);
		}

		public void GotoFirst()
		{
			ChangeGame(Game.GotoFirst(), GameChangeReason.ChangeIndex);
		}

		public void GotoPrevious()
		{
			ChangeGame(Game.GotoPrevious(), GameChangeReason.ChangeIndex);
		}

		public void GotoNext()
		{
			ChangeGame(Game.GotoNext(), GameChangeReason.ChangeIndex);
		}

		public void GotoLast()
		{
			ChangeGame(Game.GotoLast(), GameChangeReason.ChangeIndex);
		}

		public void Wakeup()
		{
			Game game = _game;
			if (game.WhiteMove)
			{
				_whitePlayer.AsyncCogitate(game.ToPlayerGame(), TimeControl);
			}
			else
			{
				_blackPlayer.AsyncCogitate(game.ToPlayerGame(), TimeControl);
			}
		}

		public void Sleep()
		{
			_whitePlayer.CancelCogitate();
			_blackPlayer.CancelCogitate();
		}

		/// <summary>
		/// Both players are stopped before the swap so neither keeps thinking for the wrong colour.
		/// </summary>
		public void SwitchSides()
		{
			Sleep();
			IPlayer tmpPlayer = _whitePlayer;
			_whitePlayer = _blackPlayer;
			_blackPlayer = tmpPlayer;
			Wakeup();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_whitePlayer != null)
				{
					_whitePlayer.Dispose();
				}
				if (_blackPlayer != null)
				{
					_blackPlayer.Dispose();
				}
			}
		}

		protected virtual void OnGameChanged(GameChangedEventArgs e)
		{
			if (GameChanged != null)
			{
				GameChanged(this, e);
			}
		}

		/// <summary>
		/// Ignores a null game, which the Game navigation methods return for an out-of-range index,
		/// and ignores the current game; GotoPrevious at index 0 therefore changes nothing and
		/// raises no event.
		/// </summary>
		protected void ChangeGame(Game game, GameChangeReason reason)
		{
			if (game == null)
			{
				return;
			}

			if (!ReferenceEquals(_game, game))
			{
				Sleep();
				_game = game;
				GameChangedEventArgs e = new GameChangedEventArgs(game, reason);
				OnGameChanged(e);
			}
		}

		/// <summary>
		/// Drops moves computed for a board that is no longer current, and moves from the player
		/// whose turn it is not. If Game.MakeMove rejects a move and returns null, ChangeGame
		/// ignores it, but the same player is still woken again.
		/// </summary>
		private void PlayerMoved(object sender, PlayerMovedEventArgs e)
		{
			if (e.Move == null)
			{
				return;
			}

			Game game = _game;
			if (ReferenceEquals(e.Board, game.CurrentBoard) && sender == (game.WhiteMove ? WhitePlayer : BlackPlayer))
			{
				Game nextGame = game.MakeMove(e.Move);
				ChangeGame(nextGame, GameChangeReason.PlayerMove);
				Wakeup();
			}
		}
	}
}
