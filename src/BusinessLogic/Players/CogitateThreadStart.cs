/*
 * Signature with a game and a time control, matching the parameters of AsyncCogitate.
 */
using Pragmatichess.BusinessLogic.Games;

namespace Pragmatichess.BusinessLogic.Players
{
    public delegate void CogitateThreadStart(Game game, TimeControl timeControl);
}
