using Pragmatichess.BusinessLogic.Players;

namespace Pragmatichess {
	class PlayerFactory {
		/// <summary>
		/// Creates player of the specified type.
		/// </summary>
		/// <param name="playerType">Name of the class of player to create.</param>
		/// <returns>New player or null on error.</returns>
		public static IPlayer CreatePlayer(string playerType) {
			IPlayer player = null;
			if (playerType == typeof(HumanPlayer).Name) {
				player = new HumanPlayer();
			} else if (playerType == typeof(PragmaticPlayer).Name) {
				player = new PragmaticPlayer();
			}
			return player;
		}
	}
}
