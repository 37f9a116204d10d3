using System;

namespace Pragmatichess.BusinessLogic.Players
{
  /// <summary>
  /// Carries a player's move together with the position it was made in, so the receiver can drop
  /// a move made for a position that is no longer current.
  /// </summary>
  public class MoveEventArgs : EventArgs
  {
    Board position;
    Move move;

    /// <summary>Initializes a new instance of the <see cref="MoveEventArgs"/> class.</summary>
    public MoveEventArgs(Board positionArg, Move moveArg)
    {
      position = positionArg;
      move = moveArg;
    }

    public Board Position
    {
      get { return position; }
    }

    public Move Move
    {
      get { return move; }
    }
  }
}
