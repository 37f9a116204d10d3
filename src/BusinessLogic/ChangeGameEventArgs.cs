using System;

namespace Pragmatichess.BusinessLogic
{
  /// <summary>
  /// Carries, for ChangeGameEvent handlers, the game that the application switched to and the
  /// reason for the switch.
  /// </summary>
  public class ChangeGameEventArgs : EventArgs
  {
    Game game;
    ChangeGameReason changeGameReason;

    /// <summary>Initializes a new instance of the <see cref="ChangeGameEventArgs"/> class.</summary>
    public ChangeGameEventArgs(Game gameArg, ChangeGameReason changeGameReasonArg)
    {
      game = gameArg;
      changeGameReason = changeGameReasonArg;
    }

    public Game Game
    {
      get { return game; }
    }

    public ChangeGameReason ChangeGameReason
    {
      get { return changeGameReason; }
    }
  }
}
