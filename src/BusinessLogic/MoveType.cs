/*
 * Classifies a move as ordinary, castling on either side, or a pawn promotion to one of four
 * pieces.
 */
namespace Pragmatichess.BusinessLogic
{
    /// <summary>
    /// Standard move type.
    /// </summary>
    public enum MoveType
    {
        Normal,
        ShortCastling,
        LongCastling,
        QueenPromotion,
        RookPromotion,
        BishopPromotion,
        KnightPromotion
    }
}
