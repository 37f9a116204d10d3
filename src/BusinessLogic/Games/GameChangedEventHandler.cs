/*
 * Signature for handlers told of game changes, given the sender and event data.
 */
namespace Pragmatichess.BusinessLogic.Games
{
    public delegate void GameChangedEventHandler(object sender, GameChangedEventArgs e);
}
