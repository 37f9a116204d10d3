/*
 * Carries, for GameChanged handlers, the game that ChessApplication switched to and the reason for
 * the switch.
 */
using System;

namespace Pragmatichess.BusinessLogic.Games
{
	public class GameChangedEventArgs : EventArgs
	{
		private Game _game;
		private GameChangeReason _gameChangeReason;

		public GameChangedEventArgs(Game game, GameChangeReason gameChangeReason)
		{
			_game = game;
			_gameChangeReason = gameChangeReason;
		}

		public Game Game
		{
			get { return _game; }
		}

		public GameChangeReason GameChangeReason
		{
			get { return _gameChangeReason; }
		}
	}
}
