/*
 * Contract for a player that thinks about a game under a time control. AsyncCogitate returns
 * nothing, so any move it produces must arrive through the PlayerMoved event. Implementations also
 * expose cancel and force calls, and Dispose.
 */
using System;

using Pragmatichess.BusinessLogic.Games;

namespace Pragmatichess.BusinessLogic.Players
{
    /// <summary>
    /// Any implementing class will move a piece around on a chessboard.
    /// </summary>
    public partial interface IPlayer : IDisposable
    {
        event PlayerMovedEventHandler PlayerMoved;
    }
}
