using System;
using System.Globalization;

namespace Pragmatichess.BusinessLogic
{
  public enum MoveType
  {
    Normal,
    ShortCastling,
    LongCastling,
    QueenPromotion,
    RookPromotion,
    BishopPromotion,
    KnightPromotion,
  }

  /// <summary>
  /// A move from one board coordinate to another, with a type that marks castling or the promotion
  /// piece; equality ignores the history counter.
  /// </summary>
  public sealed class Move
  {
    /// <summary>
    /// Counts how often the position reached by this move occurred; it is not part of equality or
    /// the hash.
    /// </summary>
    int history;                                                                               // This is a dynamic attribute

    int coord1;                                                                                // This is a dynamic attribute
    int coord2;                                                                                // This is a dynamic attribute
    MoveType moveType;                                                                         // This is a dynamic attribute

    /// <summary>Initializes a new instance of the <see cref="Move"/> class.</summary>
    public Move(int coord1Arg, int coord2Arg) : this(coord1Arg, coord2Arg, MoveType.Normal)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="Move"/> class.</summary>
    public Move(int coord1Arg, int coord2Arg, MoveType moveTypeArg)
    {
      this.coord1 = coord1Arg;
      this.coord2 = coord2Arg;
      this.moveType = moveTypeArg;
    }

    #region Properties

    // Dynamic attribute getters

    public int Coord1
    {
      get
      {
        return coord1;
      }
    }

    public int Coord2
    {
      get
      {
        return coord2;
      }
    }

    public MoveType MoveType
    {
      get
      {
        return moveType;
      }
    }

    public int History
    {
      get
      {
        return history;
      }
    }


    /// <summary>
    /// Castling moves carry -1 for both coordinates, so they equal each other only by type; a new
    /// instance is returned on every read.
    /// </summary>
    public static Move ShortCastling
    {
      get
      {
        return new Move(-1, -1, MoveType.ShortCastling);
      }
    }

    public static Move LongCastling
    {
      get
      {
        return new Move(-1, -1, MoveType.LongCastling);
      }
    }

    #endregion

    #region Methods

    public void ResetHistory()
    {
      history = 0;
    }

    /// <summary>In the history you can remember the number of times this position occurred.</summary>
    public void AddHistory()
    {
      history++;
    }

    #endregion

    #region Object

    /// <summary>Determines whether the specified object is equal to the current <see cref="Move"/> instance.</summary>
    /// <param name="obj">The object to compare with the current instance.</param>
    /// <returns>
    ///   <c>true</c> when the specified <see cref="T:System.Object"></see> parameter and the current <see cref="T:System.Object"></see> instance are equal,<c>false</c> otherwise.
    /// </returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      // Exact type check rather than "is"; the class is sealed, so this only rejects other types.
      if (!this.GetType().Equals(obj.GetType()))
      {
        return false;
      }

      Move move = (Move)obj;

      return this.Coord1 == move.Coord1 && this.Coord2 == move.Coord2 && this.MoveType == move.MoveType;
    }

    /// <summary>Serves as a hash function.</summary>
    public override int GetHashCode()
    {
      // Uses only the coordinates, so moves that differ just in type share a hash; this stays
      // consistent with Equals.
      return this.Coord1 ^ this.Coord2;
    }

    /// <summary>Makes a string from the current <see cref="T:System.Object"></see>.</summary>
    /// <returns>
    /// This method returns a text <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
    /// </returns>
    public override string ToString()
    {
      // Promotion moves print as four coordinate characters plus the piece letter, for example
      // "e7e8q".
      string str = Field.GetName(this.Coord1) + Field.GetName(this.Coord2);
      switch (this.MoveType)
      {
        case MoveType.ShortCastling:
          {
            // A castling move that holds real king squares prints as those squares (e1g1, e8g8);
            // only other coordinates fall back to "O-O".
            if (str != "e1g1" && str != "e8g8")
            {
              return "O-O";
            }

            break;
          }

        case MoveType.LongCastling:
          {
            // Same rule for long castling: e1c1 and e8c8 print as coordinates, anything else as
            // "O-O-O".
            if (str != "e1c1" && str != "e8c8")
            {
              return "O-O-O";
            }

            break;
          }

        case MoveType.QueenPromotion:
          {
            return str + "q";
          }

        case MoveType.RookPromotion:
          {
            return str + "r";
          }

        case MoveType.BishopPromotion:
          {
            return str + "b";
          }

        case MoveType.KnightPromotion:
          {
            return str + "n";
          }
      }

      return str;
    }

    /// <summary>
    /// Parses the specified string into an instance of the <see cref="Move"/> class.
    /// </summary>
    /// <param name="name">
    /// String to parse to the <see cref="Move"/> instance.
    /// </param>
    /// <returns>
    /// Move instance
    /// </returns>
    public static Move Parse(string name)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name");
      }

      // Castling text is matched ignoring case, so "o-o" also parses; "O-O" is tested first and
      // never matches "O-O-O".
      if (string.Equals(name, "O-O", StringComparison.InvariantCultureIgnoreCase))
      {
        return ShortCastling;
      }

      if (string.Equals(name, "O-O-O", StringComparison.InvariantCultureIgnoreCase))
      {
        return LongCastling;
      }

      // Lower-cased with the invariant culture, so promotion letters and squares match regardless
      // of input case or machine culture.
      string moveStr = name.ToLower(CultureInfo.InvariantCulture);

      // Needs at least four characters; a shorter string makes Substring throw
      // ArgumentOutOfRangeException.
      int coord1 = Field.Parse(moveStr.Substring(0, 2));
      int coord2 = Field.Parse(moveStr.Substring(2, 2));

      // Only a five-character string can carry a promotion; an unknown fifth letter or a longer
      // string gives a normal move.
      if (moveStr.Length == 5)
      {
        switch (moveStr[4])
        {
          case 'q':
            return new Move(coord1, coord2, MoveType.QueenPromotion);
          case 'r':
            return new Move(coord1, coord2, MoveType.RookPromotion);
          case 'b':
            return new Move(coord1, coord2, MoveType.BishopPromotion);
          case 'n':
            return new Move(coord1, coord2, MoveType.KnightPromotion);
          default:
            return new Move(coord1, coord2);
        }
      }
      else
      {
        return new Move(coord1, coord2);
      }
    }
    #endregion
  }
}
