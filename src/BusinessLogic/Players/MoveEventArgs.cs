namespace Pragmatichess.BusinessLogic.Players
{
  /// <summary>
  /// Carries a player's move together with the position it was made in, so the receiver can drop
  /// a move made for a position that is no longer current. It is PlayerMovedEventArgs under the
  /// name the program uses.
  /// </summary>
  public class MoveEventArgs : PlayerMovedEventArgs
  {
    /// <summary>Initializes a new instance of the <see cref="MoveEventArgs"/> class.</summary>
    public MoveEventArgs(Board positionArg, Move moveArg) : base(positionArg, moveArg)
    {
    }

    public Board Position
    {
      get { return Board; }
    }
  }
}
