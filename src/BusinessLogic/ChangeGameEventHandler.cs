namespace Pragmatichess.BusinessLogic
{
  /// <summary>
  /// Signature for handlers told that the current game changed.
  /// </summary>
  public delegate void ChangeGameEventHandler(object sender, ChangeGameEventArgs e);

  /// <summary>Represents the reason the current game changed</summary>
  public enum ChangeGameReason
  {
    NewGame,
    LoadGame,
    ChangeIndex,
    MakeMove,
    GameAquired,
  }
}
