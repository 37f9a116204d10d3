namespace Pragmatichess.BusinessLogic.Players
{
  /// <summary>Delegate for the cogitate callbacks.</summary>
  public delegate void CogitateCallback(Game game, TimeControl timeControl);
}
