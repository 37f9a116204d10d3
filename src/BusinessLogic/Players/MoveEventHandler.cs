/*
 * Handler signature for IPlayer.MoveEvent, which the interface says fires after a move calculation
 * ends.
 */
namespace Pragmatichess.BusinessLogic.Players
{
  public delegate void MoveEventHandler(object sender, MoveEventArgs e);
}
