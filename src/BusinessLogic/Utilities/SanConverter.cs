/*
 * Converts between moves and standard algebraic notation using a table built for a parent board.
 * The table maps every spelling a move could have to the child board it leads to. GetTable takes
 * the child positions from the parent's BuildPositions and writes several spellings for each move.
 * Add sets any spelling reached by two moves to null, so ambiguous text resolves to nothing.
 * GetSan looks for the shortest spelling whose board holds the given move, and GetBoard looks up
 * the text directly.
 */
using System;

namespace Pragmatichess.BusinessLogic.Utilities
{
    /// <summary>
    /// Widely used Standard Algebraic Notation
    /// </summary>
    /// <remarks>
    /// This class is not inherently thread safe.
    /// </remarks>
    internal class SanConverter
    {
        // Helps with verbose SAN
        private static readonly string[] Pieces = new string[]
        {
            // White pieces, Black pieces
            "", "N", "B", "R", "Q", "K", "", "", "N", "B", "R", "Q", "K"
        };

        /// <summary>
        /// Gets the algebraic notation for a move, centered around a parent board.
        /// </summary>
        public static string GetSan(Board parent, Move move)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (move == null)
                throw new ArgumentNullException("move");

            string san = null;

            // Filtering by destination keeps every spelling that could clash with this move, since
            // each spelling contains its destination square.
            System.Collections.Hashtable table = GetTable(parent, move.DestinationSquare);

            // Iterate through each of the known sans to find the short one
            foreach (string key in table.Keys)
            {
                Board board = (Board)table[key];

                // Null boards are ambiguous spellings and are skipped. For example, knights on b1
                // and g1 that can both reach d2 make "Nd2" and "N1d2" null, which leaves "Nbd2" as
                // the shortest match.
                if ((board != null) && move.Equals(board.Move))
                {
                    // Used the shortest san available; of two equally long ones the file form
                    // ("Nbd2") wins over the rank form ("N1d2"), as letters sort after digits.
                    if ((san == null) || (san.Length > key.Length) || ((san.Length == key.Length) && (string.CompareOrdinal(key, san) > 0)))
                        san = key;
                }
            }

            // Null when no unambiguous spelling matches, such as a move not among the parent's
            // positions.
            return san;
        }

        /// <summary>
        /// Gets the board for a move, centered around a parent board.
        /// </summary>
        public static Board GetBoard(Board parent, string san)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (san == null)
                throw new ArgumentNullException("san");

            // Get all the available sans from legal moves
            System.Collections.Hashtable table = GetTable(parent, -1);

            // Matching is exact, so any "+" or "#" suffix must be included. An ambiguous spelling
            // is present but holds null, which is returned.
            if (table.Contains(san))
                return (Board)table[san];

            return null;
        }

        // Adds a new san/board, but handles cases where we have to make the 
        // san invalid.
        private static void Add(System.Collections.Hashtable table, string san, Board board)
        {
            // A nulled key stays null, because later additions also find it present.
            if (table.Contains(san))
                table[san] = null;
            else
                table[san] = board;
        }

        private static System.Collections.Hashtable GetTable(Board parent, int destinationSquare)
        {
            // Hashtable caches the multiple different sans, and lets us 
            // manully override it if we find a duplicate.
            System.Collections.Hashtable table = new System.Collections.Hashtable();

            // Get all the positions with offset/position information
            Board[] boards = parent.BuildPositions();

            // The parent's piece count is the baseline for detecting captures in each child.
            int previousPieces = NumberOfPieces(parent);

            // Iterate through all the boards, getting the required san
            foreach (Board board in boards)
            {
                Move move = board.Move;

                if ((destinationSquare == -1) || (move.DestinationSquare == destinationSquare))
                {
                    // Is a win/lose/draw
                    string check = "";
                    if (Pragmatichess.BusinessLogic.Games.Game.Result(board) == Pragmatichess.BusinessLogic.Games.GameResult.Checkmate)
                        check = "#";
                    else if (board.Check)
                        check = "+";

                    if (move.MoveType == MoveType.ShortCastling)
                        Add(table, "O-O" + check, board);

                    else if (move.MoveType == MoveType.LongCastling)
                        Add(table, "O-O-O" + check, board);

                    else // A full blown san required
                    {
                        // Read from the parent, because the child board has already moved the
                        // piece.
                        int sourcePiece = parent[move.SourceSquare];

                        string pieceName = Pieces[sourcePiece];
                        char fileName = Square.GetFileName(move.SourceSquare);
                        char rankName = Square.GetRankName(move.SourceSquare);

                        // A move is a capture when the child has fewer pieces, which also covers
                        // en passant, whose destination is empty.
                        bool capture = !(previousPieces == NumberOfPieces(board));
                        string captureName = capture ? "x" : "";

                        // Append the essential parts of the san
                        string san = captureName + Square.GetName(move.DestinationSquare);

                        switch (move.MoveType)
                        {
                            case MoveType.QueenPromotion:
                                san += "=Q";
                                break;
                            case MoveType.RookPromotion:
                                san += "=R";
                                break;
                            case MoveType.BishopPromotion:
                                san += "=B";
                                break;
                            case MoveType.KnightPromotion:
                                san += "=N";
                                break;
                        }

                        san += check;

                        // If it's a pawn, the shortened version doesn't 
                        // include the pawn name, but if we have to, we punch 
                        // it in once.
                        if (((sourcePiece == Piece.WhitePawn) || (sourcePiece == Piece.BlackPawn)) && capture)
                        {
                            // Pawn captures get only the file-prefixed form such as "exd5". Pawn
                            // pushes fall through and also produce forms like "e2e4" and "ee4",
                            // but GetSan picks the shortest, "e4".
                            Add(table, fileName + san, board);
                            continue;
                        }

                        // These are all the varieties of sans
                        Add(table, pieceName + fileName + rankName + san, board);
                        Add(table, pieceName + fileName + san, board);
                        Add(table, pieceName + rankName + san, board);
                        Add(table, pieceName + san, board);
                    }
                }
            }

            return table;
        }

        private static int NumberOfPieces(Board board)
        {
            // Counts non-empty squares; only the difference between parent and child matters.
            int count = 0;

            for (int square = 0; square < board.Length; square++)
                if (board[square] != Piece.EmptySquare)
                    count++;

            return count;
        }
    }
}
