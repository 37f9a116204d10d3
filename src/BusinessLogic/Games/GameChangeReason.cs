/*
 * Names what caused a game change: a new game, a loaded game, a change of the current index, or a
 * player's move.
 */
namespace Pragmatichess.BusinessLogic.Games
{
    /// <summary>
    /// Primairly used to provide granular detail about any events that may be raised.
    /// e.g. Showing a message box about dropping moves, only if it is a ChangeIndex that triggered the event.
    /// </summary>
    public enum GameChangeReason
    {
        NewGame,
        LoadGame,
        ChangeIndex,
        PlayerMove
    }
}
