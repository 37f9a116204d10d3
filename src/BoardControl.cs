/*
 * Draws a chess position into an off-screen bitmap shown as the control's Image, sized from a
 * piece sheet whose cells set the square size. SetBoard compares the new board and highlighted
 * squares with the last ones drawn, repaints only the squares that differ, then invalidates. Flip
 * toggles the shared WhiteBottom setting and repaints everything. AutoFlip is applied both when
 * placing squares and when mapping clicks back, so clicks match what is drawn. SelectSquare and
 * Flip reuse the stored board, so SetBoard(Board) must run first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Pragmatichess
{
	using BusinessLogic;

	class BoardControl : PictureBox
	{
		//
		// Constructors
		//
		public BoardControl()
		{
			_selectedSquare1 = -1;
			_selectedSquare2 = -1;

			Size area = Screen.PrimaryScreen.WorkingArea.Size;
			int maxBoardSize = Math.Min(area.Width, area.Height);

			// The smaller side of the working area chooses which sheet is loaded; see GetFigures.
			_bmpPieces = GetFigures(maxBoardSize);

			// The sheet is a grid two cells wide and six tall, and one cell is one square, e.g. a
			// 60x180 sheet gives 30x30 squares and a 240x240 board.
			_pieceWidth = _bmpPieces.Width / 2;
			_pieceHeight = _bmpPieces.Height / 6;

			Size size = new Size(
				_pieceWidth * 8,
				_pieceHeight * 8);

			// The sheet's top-left pixel colour is keyed out when pieces are drawn, so the square
			// fill shows around each piece.
			Color transparentColor = _bmpPieces.GetPixel(0, 0);
			_imageAttr = new ImageAttributes();
			_imageAttr.SetColorKey(transparentColor, transparentColor);

			_penSelectedSquare = new Pen(Color.Red);

			Color clrWhiteSquare = Color.White;
			Color clrBlackSquare = Color.FromArgb(132, 190, 228);

			_whiteSquareBrush = new SolidBrush(clrWhiteSquare);
			_blackSquareBrush = new SolidBrush(clrBlackSquare);

			_buffer = new Bitmap(size.Width, size.Height);
			this.Image = _buffer;
			this.Size = size;
		}

		//
		// Overrides
		//

		#region Dispose(bool disposing)

		protected override void Dispose(bool disposing)
		{
			// Releases the brushes, pen, piece sheet, buffer and image attributes on explicit
			// disposal.
			base.Dispose(disposing);

			if (disposing)
			{
				if (_whiteSquareBrush != null)
				{
					_whiteSquareBrush.Dispose();
				}

				if (_blackSquareBrush != null)
				{
					_blackSquareBrush.Dispose();
				}

				if (_penSelectedSquare != null)
				{
					_penSelectedSquare.Dispose();
				}

				if (_bmpPieces != null)
				{
					_bmpPieces.Dispose();
				}

				if (_buffer != null)
				{
					_buffer.Dispose();
				}

				if (_imageAttr != null)
				{
					_imageAttr.Dispose();
				}
			}
		}

		#endregion

		//
		// Public Methods
		//

		#region Flip()

		public void Flip()
		{
			// AutoFlip reads this setting, so every square moves and all of them must be redrawn,
			// not just changed ones.
			Config.WhiteBottom = !Config.WhiteBottom;
			RepaintAll();
		}

		#endregion

		#region SelectSquare(int square)

		/// <summary>
		/// Highlights one square on the stored board and clears the second highlight; squares whose
		/// piece and highlight are unchanged are not redrawn.
		/// </summary>
		public void SelectSquare(int square)
		{
			SetBoard(_board, square, -1);
		}

		#endregion

		#region SetBoard(Board board)

		/// <summary>
		/// Highlights the source and destination of the move stored on the board, or nothing when
		/// it has no move.
		/// </summary>
		public void SetBoard(Board board)
		{
			int selectedSquare1 = -1;
			int selectedSquare2 = -1;

			Move move = board.Move;
			if (move != null)
			{
				selectedSquare1 = move.SourceSquare;
				selectedSquare2 = move.DestinationSquare;
			}

			SetBoard(board, selectedSquare1, selectedSquare2);
		}

		#endregion

		#region SquareFromPoint(int x, int y)

		/// <summary>
		/// Maps a pixel in the control to a square index, or -1 past the eighth file or rank. With
		/// 30-pixel squares and white at the bottom, (95, 40) gives file 3, rank 1, square 11; with
		/// the board flipped it becomes 11 ^ 63 = 52.
		/// </summary>
		public int SquareFromPoint(int x, int y)
		{
			int file = x / _pieceWidth;
			int rank = y / _pieceHeight;

			if (file < 0 || file > 7) return -1;
			if (rank < 0 || rank > 7) return -1;

			int square = file + rank * 8;

			return AutoFlip(square);
		}

		#endregion
		
		//
		// Private Methods
		//

		#region SetBoard(Board board, int selectedSquare1, int selectedSquare2)

		private void SetBoard(Board board, int selectedSquare1, int selectedSquare2)
		{
			using (Graphics graphics = Graphics.FromImage(_buffer))
			{
				// When a highlight moves, both its old and new squares are repainted, e.g. going
				// from (12, 28) to (12, -1) redraws 28 to clear its frame; -1 matches no square.
				bool diffSquare1 = _selectedSquare1 != selectedSquare1;
				bool diffSquare2 = _selectedSquare2 != selectedSquare2;

				for (int square = 0; square < board.Length; square++)
				{
					// A null previous board forces a full draw; otherwise a square is redrawn when
					// its piece or its highlight changed.
					if (_board == null
						|| board[square] != _board[square]
						|| (diffSquare1 && (square == selectedSquare1 || square == _selectedSquare1))
						|| (diffSquare2 && (square == selectedSquare2 || square == _selectedSquare2)))
					{
						bool selected = square == selectedSquare1 || square == selectedSquare2;
						DrawSquare(graphics, square, board[square], selected);
					}
				}
			}

			// Stored only after drawing, because the loop compares against the previous values.
			_board = board;
			_selectedSquare1 = selectedSquare1;
			_selectedSquare2 = selectedSquare2;
			this.Invalidate();
		}

		#endregion

		#region RepaintAll()

		private void RepaintAll()
		{
			using (Graphics graphics = Graphics.FromImage(_buffer))
			{
				for (int square = 0; square < _board.Length; square++)
				{
					bool selected = square == _selectedSquare1 || square == _selectedSquare2;
					DrawSquare(graphics, square, _board[square], selected);
				}
			}

			this.Invalidate();
		}

		#endregion

		#region DrawSquare(Graphics graphics, int square, int piece, bool selected)

		private void DrawSquare(Graphics graphics, int square, int piece, bool selected)
		{
			Rectangle rectSquare = SquareRectangle(square);

			// Fill first, then frame, then piece, so the piece is drawn over the frame.
			graphics.FillRectangle(Square.IsDark(square) ? _blackSquareBrush : _whiteSquareBrush, rectSquare);
			
			if (selected)
			{
				// Two outlines inset by 2 and 3 pixels form a frame two pixels thick; for a
				// 30-pixel square they are 26 and 24 pixels wide.
				for (int i = 2; i < 4; i++)
				{
					graphics.DrawRectangle(
						_penSelectedSquare,
						rectSquare.X + i,
						rectSquare.Y + i, 
						rectSquare.Width - 2*i, 
						rectSquare.Height - 2*i);
				}
			}

			// Piece value 6 leaves the square with only its fill and frame.
			if (piece != 6)
			{
				Point loc = PieceLocation(piece);

				// The source cell is cut at the square's own size, which matches because the
				// square size was derived from the sheet.
				graphics.DrawImage(
					_bmpPieces,
					rectSquare,
					loc.X, loc.Y, rectSquare.Width, rectSquare.Height,
					GraphicsUnit.Pixel,
					_imageAttr);
			}
		}

		#endregion

		#region SquareRectangle(int square)

		private Rectangle SquareRectangle(int square)
		{
			// Flips before computing the position; SquareFromPoint applies the same flip
			// afterwards, and XOR with 63 undoes itself.
			square = AutoFlip(square);

			int file = Square.File(square);
			int rank = Square.Rank(square);

			int x = file * _pieceWidth;
			int y = rank * _pieceHeight;

			return new Rectangle(x, y, _pieceWidth, _pieceHeight);
		}

		#endregion

		
		#region AutoFlip(int square)

		private static int AutoFlip(int square)
		{
			// XOR with 63 equals 63 - square for 0..63, turning the board half a turn: 0 becomes
			// 63 and 11 becomes 52.
			if (!Config.WhiteBottom) 
			{
				return (square ^ 63);
			}
			return square;
		}

		#endregion

		#region PieceLocation(int piece)

		private Point PieceLocation(int piece)
		{
            // row chooses the horizontal cell (0 for white pieces, 1 otherwise) and col the
            // vertical cell from PieceCol.
            int row = Piece.IsWhite(piece) ? 0 : 1;
			int col = PieceCol[piece];

			int x = row * _pieceWidth;
			int y = col * _pieceHeight;

			return new Point(x, y);
		}

		#endregion

		#region GetFigures(int maxBoardSize)

		private static Bitmap GetFigures(int maxBoardSize)
		{
			PlatformID pid = Environment.OSVersion.Platform;
			// Only Windows CE screens at least 480 pixels on their smaller side get the larger
			// sheet; any other platform gets the 240 sheet.
			if (pid == PlatformID.WinCE && maxBoardSize >= 480)
			{
				return ImageHelper.Figures480();
			}

			return ImageHelper.Figures240();
		}

		#endregion

		//
		// Properties
		//

		private static int[] PieceCol = { 5, 4, 3, 2, 1, 0, 6, 5, 4, 3, 2, 1, 0 };

		#region Config

		/// <summary>
		/// The configuration object held by ConfigHelper, so a flip made here is seen by every
		/// reader of Config.
		/// </summary>
		protected static Config Config
		{
			get { return ConfigHelper.Config; }
		}

		#endregion

		//
		// Fields
		//

		private Board _board;
		/// <summary>
		/// Highlighted squares, -1 for none; SetBoard compares against them to find squares to
		/// redraw.
		/// </summary>
		private int _selectedSquare1;
		private int _selectedSquare2;

		private Bitmap _buffer;
		private Bitmap _bmpPieces;

		private ImageAttributes _imageAttr;
		private Pen _penSelectedSquare;

		private Brush _whiteSquareBrush;
		private Brush _blackSquareBrush;

		private int _pieceWidth;
		private int _pieceHeight;
	}
}
