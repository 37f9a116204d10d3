/*
 * Explicit values fix each result's underlying integer, with 0 for an unfinished game.
 */
namespace Pragmatichess.BusinessLogic.Games
{
    /// <summary>
    /// Specifies whether a game is finished or still in progress
    /// </summary>
    public enum GameResult
    {
        None = 0,
        Checkmate = 1,
        Draw = 2,
        Stalemate = Draw,
    }
}
