using System;
namespace Pragmatichess.BusinessLogic.Players
{
  /// <summary>Interface for the computer player</summary>
  public partial interface IPlayer : IDisposable
  {
    /// <summary>
    /// Name shown for the computer player.
    /// </summary>
    string Name { get; }

    // This method is as you configure the engine
    void Init(string properties);

    /// <summary>
    /// <para>Asynchronous calculates the next move. </para>
    /// </summary>
    void AsyncCogitate(Game game, TimeControl timeControl);

    void CancelCogitate();

    void ForceCogitate();

    // Event occurs after the end of the calculation
    event MoveEventHandler MoveEvent;
  }
}
