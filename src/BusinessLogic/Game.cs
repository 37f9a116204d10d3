using System;
using System.Text;

namespace Pragmatichess.BusinessLogic
{
  public enum GameResult
  {
    None,
    Checkmate,
    Draw,
    Stalemate = Draw,
  }

  /// <summary>
  /// Immutable view over the list of positions: MakeMove and ChangeIndex return new games and share
  /// Tags with this one.
  /// </summary>
  public sealed class Game
  {
    Tags tags;                                                        // after making move (MakeMove) this object is the same 

    // positions are constructed before making move
    // and after load move there are copy (objets can be the same) 
    Board[] positions;                                             // this is a dynamic attribute, it's change after move or change current index

    int currentIndex;                                                 // this is a dynamic attribute

    /// <summary>
    /// Material weight per piece value in the position, used to spot too little material to mate;
    /// empty squares and kings weigh 0.
    /// </summary>
    private static readonly int[] drawPoints =
    {
      2,1,1,2,2,0,0,
      2,1,1,2,2,0,
    };

    /// <summary>Initializes a new instance of the <see cref="Game"/> class.</summary>
    public Game(Tags tagsArg, Board[] positionsArg, int currentIndexArg)
    {
      if (tagsArg == null)
      {
        throw new ArgumentNullException("tagsArg");
      }
      if (positionsArg == null)
      {
        throw new ArgumentNullException("positionsArg");
      }
      // The index must address an existing position, so CurrentPosition is always valid.
      if (currentIndexArg < 0 || currentIndexArg >= positionsArg.Length)
      {
        throw new ArgumentOutOfRangeException("currentIndexArg");
      }

      tags = tagsArg;
      positions = positionsArg;
      currentIndex = currentIndexArg;
    }

    /// <summary>Initializes a new instance of the <see cref="Game"/> class</summary>
    public Game(Board pos)
    {
      if (pos == null)
      {
        throw new ArgumentNullException("pos");
      }

      tags = new Tags();
      // currentIndex keeps its default 0, the only position.
      positions = new Board[] { pos };
    }

    /// <summary>Initializes a new instance of the <see cref="Game"/> class.</summary>
    public Game() : this(Board.InitialClassic)
    {
    }

    #region Properties

    public Tags Tags
    {
      get { return tags; }
    }

    // This is a dynamic attribute
    public int Count
    {
      get { return positions.Length; }
    }

    public Board this[int positionNumber]
    {
      get
      {
        return positions[positionNumber];
      }
    }

    // This is a dynamic attribute
    public int CurrentIndex
    {
      get { return currentIndex; }
    }

    public Board StartPosition
    {
      get { return positions[0]; }
    }

    public Board CurrentPosition
    {
      get { return positions[currentIndex]; }
    }

    public bool WhiteMove
    {
      get { return CurrentPosition.WhiteMove; }
    }
    #endregion

    #region Object

    /// <summary>Makes a string from the current <see cref="T:System.Object"></see>.</summary>
    /// <returns>
    /// This method returns a text <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
    /// </returns>
    public override string ToString()
    {
      StringBuilder str = new StringBuilder();

      if (StartPosition.IsInitialClassic())
      {
        str.Append("startpos");
      }
      else
      {
        str.Append("fen " + StartPosition.ToString());
      }
      if (Count > 1)
      {
        str.Append(" moves");
        // Only moves up to the current index are printed, so stepping back drops later moves from
        // the text; position 0 has no move.
        for (int i = 1; i <= CurrentIndex; i++)
        {
          str.Append(' ' + positions[i].Move.ToString());
        }
      }
      return str.ToString();
    }
    #endregion

    #region Methods

    // This is a dynamic method

    public Game MakeMove(Move move)
    {
      // No moves are accepted once the game is decided; null signals refusal, as it does for an
      // illegal move.
      if (this.Result() != GameResult.None)
      {
        return null;
      }

      Board newPos = this.CurrentPosition.MakeMove(move);
      if (newPos == null)
      {
        return null;
      }
      int newCurrentIndex = CurrentIndex + 1;
      // Positions after the current index are discarded, so a move made after stepping back starts
      // a new line of play.
      Board[] newPositions = new Board[newCurrentIndex + 1];
      Array.Copy(positions, 0, newPositions, 0, newCurrentIndex);
      newPositions[newCurrentIndex] = newPos;

      return new Game(tags, newPositions, newCurrentIndex);
    }

    // This is a dynamic method
    public Game ChangeIndex(int currentIndexArg)
    {
      if (currentIndexArg == currentIndex)
      {
        return this;
      }
      if (currentIndexArg < 0 || currentIndexArg >= Count)
      {
        return null;
      }

      return new Game(tags, positions, currentIndexArg);
    }

    // This is a dynamic method
    public GameResult Result()
    {
      int repeats = 0;
      // Counts earlier occurrences of the current position; two earlier ones make the third, which
      // is a draw.
      for (int positionNumber = 0; positionNumber < this.CurrentIndex; positionNumber++)
      {
        if (this.CurrentPosition.IsRepetition(positions[positionNumber]))
        {
          repeats++;
        }
      }
      if (repeats >= 2)
      {
        return GameResult.Draw;
      }

      return Result(this.CurrentPosition);
    }

    // This is a dynamic method
    public string ResultString()
    {
      GameResult result = this.Result();
      switch (result)
      {
        case GameResult.None:
          {
            return "*";
          }

        case GameResult.Draw:
          {
            return "1/2-1/2";
          }

        case GameResult.Checkmate:
          {
            // Checkmate means the side to move is mated, so white to move loses.
            if (this.WhiteMove)
            {
              return "0-1";
            }
            else
            {
              return "1-0";
            }
          }
      }
      throw new InvalidOperationException();
    }

    // This is a static method
    public static GameResult Result(Board pos)
    {
      if (pos == null)
      {
        throw new ArgumentNullException("pos");
      }

      // No legal continuation: checkmate when in check, otherwise stalemate, which is a draw.
      if (pos.BuildPositions().Length == 0)
      {
        if (pos.Check)
        {
          return GameResult.Checkmate;
        }
        else
        {
          return GameResult.Draw;
        }
      }

      // The counter is in half-moves, so 100 is the fifty-move limit.
      if (pos.Role50 >= 100)
      {
        return GameResult.Draw;
      }

      int points = 0;
      for (int fieldCoord = 0; fieldCoord < pos.Length; fieldCoord++)
      {
        points += Game.drawPoints[(int)pos[fieldCoord]];
      }

      // Total weight of at most 1 is treated as insufficient material; for example a lone bishop
      // or knight adds 1.
      if (points <= 1)
      {
        return GameResult.Draw;
      }

      return GameResult.None;
    }
    #endregion
  }
}
