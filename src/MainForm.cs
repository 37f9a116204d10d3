/*
 * Main window: places the board control with a logo beneath it, builds the menus, and forwards
 * menu, key and board actions to the PocketChessApplication singleton. Actions change the game
 * there, and its GameChanged event comes back here to redraw the current board through Invoke.
 * Board clicks pass through SquareFromPoint and OnSquareClick, which selects a piece of the side
 * to move or submits a move from the selected square. The Options menu rebuilds its check marks
 * from the application state each time it opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pragmatichess
{
	using BusinessLogic;
	using BusinessLogic.Games;
	using BusinessLogic.Players;

	class MainForm : Form
	{
		//
		// Constructors
		//
		public MainForm()
		{
			// The board is added first because the logo is placed from the board's Right and
			// Bottom, and the client size from the logo.
			boardControl = new BoardControl();
			this.Controls.Add(boardControl);

			Bitmap bmp = ImageHelper.VeldevexLogo();

			pictureBoxVeldevexLogo = new PictureBox();
			pictureBoxVeldevexLogo.Image = bmp;
			pictureBoxVeldevexLogo.Size = bmp.Size;
			pictureBoxVeldevexLogo.Click += new EventHandler(pictureBoxVeldevexLogo_Click);
			pictureBoxVeldevexLogo.Location = new Point(boardControl.Right - pictureBoxVeldevexLogo.Width, boardControl.Bottom);
			this.Controls.Add(pictureBoxVeldevexLogo);

			this.Text = "Pragmatichess";
			this.MaximizeBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			// The background takes the logo's top-left pixel colour, so the logo blends into the
			// form.
			this.BackColor = bmp.GetPixel(0, 0);
			this.ClientSize = new Size(pictureBoxVeldevexLogo.Right, pictureBoxVeldevexLogo.Bottom);

			CreateMainMenu();
		}

		//
		// Overrides
		//
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The starting board is drawn before mouse clicks and GameChanged are hooked up.
			Board board = ChessApp.Game.CurrentBoard;
			boardControl.SetBoard(board);
			boardControl.MouseDown += new MouseEventHandler(boardControl_MouseDown);

			ChessApp.GameChanged += new GameChangedEventHandler(game_StateChanged);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Up and Down compare KeyData, which includes modifiers, so Shift+Up does nothing;
			// Home and End compare KeyCode, so Shift+Home still goes to the first move.
			if (e.KeyData == Keys.Up) ChessApp.GotoNext();
			if (e.KeyData == Keys.Down) ChessApp.GotoPrevious();
			if (e.KeyCode == Keys.Home) ChessApp.GotoFirst();
			if (e.KeyCode == Keys.End) ChessApp.GotoLast();

			base.OnKeyDown(e);
		}

		//
		// Helper Methods
		//

		#region AddSeperator(MenuItem menuItem)

		private static void AddSeperator(MenuItem menuItem)
		{
			// A MenuItem whose text is a single hyphen is drawn as a separator line.
			MenuItem sep = new MenuItem();
			sep.Text = "-";
			menuItem.MenuItems.Add(sep);
		}

		#endregion

		#region CreateMainMenu()

		private void CreateMainMenu()
		{
			// Builds the Game, View, Actions and Options menus; the player and level items are
			// kept in fields for the Options popup.
			MainMenu menu = new MainMenu();
			this.Menu = menu;

			//
			// Game
			//
			MenuItem menuItemGame = new MenuItem();
			menuItemGame.Text = Resources.GetString(StringId.GameMenuItemText);
			menu.MenuItems.Add(menuItemGame);

			MenuItem menuItemNewChess = new MenuItem();
			menuItemNewChess.Text = Resources.GetString(StringId.NewChessMenuItemText);
			menuItemNewChess.Click += new EventHandler(menuItemNewChess_Click);
			menuItemGame.MenuItems.Add(menuItemNewChess);

			MenuItem menuItemNewChess960 = new MenuItem();
			menuItemNewChess960.Text = Resources.GetString(StringId.NewChess960MenuItemText);
			menuItemNewChess960.Click += new EventHandler(menuItemNewChess960_Click);
			menuItemGame.MenuItems.Add(menuItemNewChess960);

			AddSeperator(menuItemGame);

			MenuItem menuItemOpen = new MenuItem();
			menuItemOpen.Text = Resources.GetString(StringId.OpenMenuItemText);
			menuItemOpen.Click += new EventHandler(menuItemOpen_Click);
			menuItemGame.MenuItems.Add(menuItemOpen);

			MenuItem menuItemSave = new MenuItem();
			menuItemSave.Text = Resources.GetString(StringId.SaveMenuItemText);
			menuItemSave.Click += new EventHandler(menuItemSave_Click);
			menuItemGame.MenuItems.Add(menuItemSave);

			AddSeperator(menuItemGame);

			MenuItem menuItemExit = new MenuItem();
			menuItemExit.Text = Resources.GetString(StringId.ExitMenuItemText);
			menuItemExit.Click += new EventHandler(menuItemExit_Click);
			menuItemGame.MenuItems.Add(menuItemExit);

			//
			// View
			//
			MenuItem menuItemView = new MenuItem();
			menuItemView.Text = Resources.GetString(StringId.ViewMenuItemText);
			menu.MenuItems.Add(menuItemView);

			MenuItem menuItemFlipBoard = new MenuItem();
			menuItemFlipBoard.Text = Resources.GetString(StringId.FlipBoardMenuItemText);
			menuItemFlipBoard.Click += new EventHandler(menuItemFlipBoard_Click);
			menuItemView.MenuItems.Add(menuItemFlipBoard);

			//
			// Actions
			//
			MenuItem menuItemActions = new MenuItem();
			menuItemActions.Text = Resources.GetString(StringId.ActionsMenuItemText);
			menu.MenuItems.Add(menuItemActions);
			
			MenuItem menuItemWakeup = new MenuItem();
			menuItemWakeup.Text = Resources.GetString(StringId.WakeupMenuItemText); 
			menuItemWakeup.Click += new EventHandler(menuItemWakeUp_Click);
			menuItemActions.MenuItems.Add(menuItemWakeup);

			MenuItem menuItemSwitchSides = new MenuItem();
			menuItemSwitchSides.Text = Resources.GetString(StringId.SwitchSidesMenuItemText);
			menuItemSwitchSides.Click += new EventHandler(menuItemSwitchSides_Click);
			menuItemActions.MenuItems.Add(menuItemSwitchSides);

			AddSeperator(menuItemActions);

			MenuItem menuItemGotoFirstMove = new MenuItem();
			menuItemGotoFirstMove.Text = Resources.GetString(StringId.GotoFirstMoveMenuItemText);
			menuItemGotoFirstMove.Click += new EventHandler(menuItemGotoFirstMove_Click);
			menuItemActions.MenuItems.Add(menuItemGotoFirstMove);

			MenuItem menuItemReplayBackward = new MenuItem();
			menuItemReplayBackward.Text = Resources.GetString(StringId.ReplayBackwardMenuItemText);
			menuItemReplayBackward.Click += new EventHandler(menuItemReplayBackward_Click);
			menuItemActions.MenuItems.Add(menuItemReplayBackward);
			
			MenuItem menuItemReplayForward = new MenuItem();
			menuItemReplayForward.Text = Resources.GetString(StringId.ReplayForwardMenuItemText);
			menuItemReplayForward.Click += new EventHandler(menuItemReplayForward_Click);
			menuItemActions.MenuItems.Add(menuItemReplayForward);

			MenuItem menuItemGotoLastMove = new MenuItem();
			menuItemGotoLastMove.Text = Resources.GetString(StringId.GotoLastMoveMenuItemText);
			menuItemGotoLastMove.Click += new EventHandler(menuItemGotoLastMove_Click);
			menuItemActions.MenuItems.Add(menuItemGotoLastMove);

			AddSeperator(menuItemActions);

			MenuItem menuItemCastlingH = new MenuItem();
			menuItemCastlingH.Text = Resources.GetString(StringId.CastlingHSideMenuItemText);
			menuItemCastlingH.Click += new EventHandler(menuItemCastlingH_Click);
			menuItemActions.MenuItems.Add(menuItemCastlingH);

			MenuItem menuItemCastlingA = new MenuItem();
			menuItemCastlingA.Text = Resources.GetString(StringId.CastlingASideMenuItemText);
			menuItemCastlingA.Click += new EventHandler(menuItemCastlingA_Click);
			menuItemActions.MenuItems.Add(menuItemCastlingA);

			//
			// Options
			//
			MenuItem menuItemOptions = new MenuItem();
			menuItemOptions.Text = Resources.GetString(StringId.OptionsMenuItemText); 
			// Check marks are refreshed each time the menu opens rather than when a setting
			// changes.
			menuItemOptions.Popup += new EventHandler(menuItemOptions_Popup);
			menu.MenuItems.Add(menuItemOptions);

			// menuItemLevel is the White player submenu; its two items, like Black's, are kept in
			// fields for InitPlayerMenu.
			MenuItem menuItemLevel = new MenuItem();
			menuItemLevel.Text = Resources.GetString(StringId.WhiteMenuItemText);
			menuItemOptions.MenuItems.Add(menuItemLevel);

			MenuItem menuItemWhiteHuman = new MenuItem();
			menuItemWhiteHuman.Text = Resources.GetString(StringId.HumanMenuItemText);
			menuItemWhiteHuman.Click += new EventHandler(menuItemWhiteHuman_Click);
			menuItemLevel.MenuItems.Add(menuItemWhiteHuman);
			this.menuItemWhiteHuman = menuItemWhiteHuman;

			MenuItem menuItemWhitePragmatic = new MenuItem();
			menuItemWhitePragmatic.Text = Resources.GetString(StringId.PragmaticMenuItemText);
			menuItemWhitePragmatic.Click += new EventHandler(menuItemWhitePragmatic_Click);
			menuItemLevel.MenuItems.Add(menuItemWhitePragmatic);
			this.menuItemWhitePragmatic = menuItemWhitePragmatic;

			MenuItem menuItemBlackPlayer = new MenuItem();
			menuItemBlackPlayer.Text = Resources.GetString(StringId.BlackMenuItemText);
			menuItemOptions.MenuItems.Add(menuItemBlackPlayer);
			
			MenuItem menuItemBlackHuman = new MenuItem();
			menuItemBlackHuman.Text = Resources.GetString(StringId.HumanMenuItemText);
			menuItemBlackHuman.Click += new EventHandler(menuItemBlackHuman_Click);
			menuItemBlackPlayer.MenuItems.Add(menuItemBlackHuman);
			this.menuItemBlackHuman = menuItemBlackHuman;

			MenuItem menuItemBlackPragmatic = new MenuItem();
			menuItemBlackPragmatic.Text = Resources.GetString(StringId.PragmaticMenuItemText);
			menuItemBlackPragmatic.Click += new EventHandler(menuItemBlackPragmatic_Click);
			menuItemBlackPlayer.MenuItems.Add(menuItemBlackPragmatic);
			this.menuItemBlackPragmatic = menuItemBlackPragmatic;

			AddSeperator(menuItemOptions);

			MenuItem menuItemNewcomer = new MenuItem();
			menuItemNewcomer.Text = Resources.GetString(StringId.NewcomerMenuItemText);
			menuItemNewcomer.Click += new EventHandler(menuItemNewcomer_Click);
			menuItemOptions.MenuItems.Add(menuItemNewcomer);

			MenuItem menuItemLevel1 = new MenuItem();
			// The number only goes into the caption; the click handler sets Level 1. The three
			// items show 3, 10 and 30.
			menuItemLevel1.Text = Resources.GetString(StringId.LevelMenuItemText, 3);
			menuItemLevel1.Click += new EventHandler(menuItemLevel1_Click);
			menuItemOptions.MenuItems.Add(menuItemLevel1);

			MenuItem menuItemLevel2 = new MenuItem();
			menuItemLevel2.Text = Resources.GetString(StringId.LevelMenuItemText, 10);
			menuItemLevel2.Click += new EventHandler(menuItemLevel2_Click);
			menuItemOptions.MenuItems.Add(menuItemLevel2);

			MenuItem menuItemLevel3 = new MenuItem();
			menuItemLevel3.Text = Resources.GetString(StringId.LevelMenuItemText, 30);
			menuItemLevel3.Click += new EventHandler(menuItemLevel3_Click);
			menuItemOptions.MenuItems.Add(menuItemLevel3);

			// Array order must match ChessApp.Level values 0-3, because InitLevelMenu checks the
			// item at that index, e.g. Level 2 checks the item captioned with 10.
			menuItemLevels = new MenuItem[]
			{
				menuItemNewcomer,
				menuItemLevel1,
				menuItemLevel2,
				menuItemLevel3
			};
		}

		#endregion

		#region ShowEngineOutput(bool isWhite)

		private static void ShowEngineOutput(bool isWhite)
		{
			PragmaticPlayer player = (isWhite 
				? ChessApp.WhitePlayer
				: ChessApp.BlackPlayer) as PragmaticPlayer;

			if (player != null)
			{
				// Positions >> 10 divides by 1024, rounding down for non-negative counts, e.g.
				// 5000 positions shows nodes=4; the invariant culture keeps local number formats
				// out.
				string message = string.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					"depth={0} nodes={1} score={2}",
					player.Level,
					player.Positions >> 10,
					player.Score);

				MessageBoxHelper.ShowInfo(message);
			}
		}

		#endregion

		#region FlipBoard()

		private void FlipBoard()
		{
			boardControl.Flip();
		}

		#endregion

		/// <summary>
		/// Kept so InitPlayerMenu can set the check marks when the Options menu opens.
		/// </summary>
		private MenuItem menuItemWhiteHuman;
		private MenuItem menuItemWhitePragmatic;
		private MenuItem menuItemBlackHuman;
		private MenuItem menuItemBlackPragmatic;
		private MenuItem[] menuItemLevels;

		#region InitLevelMenu()

		private void InitLevelMenu()
		{
			// Clears all, then checks the one at Level; a Level outside 0-3 throws
			// IndexOutOfRangeException.
			foreach (MenuItem mi in menuItemLevels)
			{
				mi.Checked = false;
			}

			menuItemLevels[ChessApp.Level].Checked = true;
		}

		#endregion

		#region InitPlayerMenu()

		private void InitPlayerMenu()
		{
			// Check marks follow the runtime player type; a player of any other type leaves both
			// items of that side unchecked.
			IPlayer whitePlayer = ChessApp.WhitePlayer;
			menuItemWhiteHuman.Checked = whitePlayer is HumanPlayer;
			menuItemWhitePragmatic.Checked = whitePlayer is PragmaticPlayer;

			IPlayer blackPlayer = ChessApp.BlackPlayer;
			menuItemBlackHuman.Checked = blackPlayer is HumanPlayer;
			menuItemBlackPragmatic.Checked = blackPlayer is PragmaticPlayer;
		}

		#endregion

		// Event Handlers

		#region game_StateChanged...

		private void game_StateChanged(object sender, GameChangedEventArgs args)
		{
			// Invoke runs the redraw on the thread that owns the form and waits for it, so
			// BoardControl draws only on that thread even when the event is raised on another one.
			Invoke(new EventHandler(game_StateChanged2));
		}

		private void game_StateChanged2(object sender, EventArgs args)
		{
			// Takes the current board from the application, not from the event arguments.
			Board board = ChessApp.Game.CurrentBoard;
			boardControl.SetBoard(board);
		}

		#endregion

		/// <summary>
		/// Square chosen as the move's source, -1 until a piece is selected.
		/// </summary>
		private int fromField = -1;
		private void OnSquareClick(int square)
		{
			// Clicks are ignored unless the side to move is played by a HumanPlayer.
			HumanPlayer player = (ChessApp.Game.WhiteMove
				? ChessApp.WhitePlayer : ChessApp.BlackPlayer) as HumanPlayer;

			if (player == null) return;

			Board board = ChessApp.Game.CurrentBoard;
			int piece = board[square];

			// A click on a piece of the side to move selects it, replacing any earlier selection;
			// any other click made after a selection submits a move from the selected square and
			// ends the selection, e.g. select 52 then click 36 sends Move(52, 36). Legality is not
			// checked here.
			bool selectStart = board.WhiteMove ? Piece.IsWhite(piece) : Piece.IsBlack(piece);
			if (selectStart)
			{
				fromField = square;
				// Highlights only the source; the next GameChanged redraw shows the highlights of
				// the board's own move instead.
				boardControl.SelectSquare(fromField);
			}
			else if (fromField != -1)
			{
				Move move = new Move(fromField, square);
				fromField = -1;
				HumanPlayer.MakeMove(ChessApp, move);
			}
		}

		#region Event Handlers

		private void boardControl_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button counts; SquareFromPoint returns -1 outside the 8x8 area.
			if (e.Button == MouseButtons.Left)
			{
				int square = boardControl.SquareFromPoint(e.X, e.Y);

				if (square != -1)
				{
					OnSquareClick(square);
				}
			}
		}

		private void menuItemNewChess_Click(object sender, EventArgs e)
		{
			ChessApp.NewGame();
		}

		private void menuItemNewChess960_Click(object sender, EventArgs e)
		{
			ChessApp.NewChess960Game();
		}

		private void menuItemOpen_Click(object sender, EventArgs e)
		{
			ChessApp.OpenGame();
		}

		private void menuItemSave_Click(object sender, EventArgs e)
		{
			ChessApp.SaveGame();
		}

		private void menuItemExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menuItemFlipBoard_Click(object sender, EventArgs e)
		{
			FlipBoard();
		}

		private void menuItemWakeUp_Click(object sender, EventArgs e)
		{
			ChessApp.Wakeup();
		}

		private void menuItemSwitchSides_Click(object sender, EventArgs e)
		{
			ChessApp.SwitchSides();
		}

		private void menuItemGotoFirstMove_Click(object sender, EventArgs e)
		{
			ChessApp.GotoFirst();
		}

		private void menuItemReplayBackward_Click(object sender, EventArgs e)
		{
			ChessApp.GotoPrevious();
		}

		private void menuItemReplayForward_Click(object sender, EventArgs e)
		{
			ChessApp.GotoNext();
		}

		private void menuItemGotoLastMove_Click(object sender, EventArgs e)
		{
			ChessApp.GotoLast();
		}

		private void menuItemCastlingH_Click(object sender, EventArgs e)
		{
			// Castling goes in as a predefined move, bypassing square selection, but still through
			// HumanPlayer.MakeMove.
			HumanPlayer.MakeMove(ChessApp, BusinessLogic.Move.ShortCastling);
		}

		private void menuItemCastlingA_Click(object sender, EventArgs e)
		{
			HumanPlayer.MakeMove(ChessApp, BusinessLogic.Move.LongCastling);
		}

		private void menuItemNewcomer_Click(object sender, EventArgs e)
		{
			// Level values 0-3 line up with the order of menuItemLevels.
			ChessApp.Level = 0;
		}

		private void menuItemLevel1_Click(object sender, EventArgs e)
		{
			ChessApp.Level = 1;
		}

		private void menuItemLevel2_Click(object sender, EventArgs e)
		{
			ChessApp.Level = 2;
		}

		private void menuItemLevel3_Click(object sender, EventArgs e)
		{
			ChessApp.Level = 3;
		}

		private void menuItemWhiteHuman_Click(object sender, EventArgs e)
		{
			// Players are chosen by type name, the same form Config stores in WhitePlayer and
			// BlackPlayer.
			ChessApp.LoadWhitePlayer(typeof(HumanPlayer).Name);
		}

		private void menuItemWhitePragmatic_Click(object sender, EventArgs e)
		{
			ChessApp.LoadWhitePlayer(typeof(PragmaticPlayer).Name);
		}

		private void menuItemBlackHuman_Click(object sender, EventArgs e)
		{
			ChessApp.LoadBlackPlayer(typeof(HumanPlayer).Name);
		}

		private void menuItemBlackPragmatic_Click(object sender, EventArgs e)
		{
			ChessApp.LoadBlackPlayer(typeof(PragmaticPlayer).Name);
		}

		private void menuItemOptions_Popup(object sender, EventArgs e)
		{
			InitLevelMenu();
			InitPlayerMenu();
		}

		private void pictureBoxVeldevexLogo_Click(object sender, EventArgs e)
		{
			// Shows the version of the common language runtime the program is running on.
			MessageBoxHelper.ShowInfo(string.Format(".NET Framework version: {0}", Environment.Version));
		}

		#endregion

		//
		// Variables
		//
		private BoardControl boardControl;
		private PictureBox pictureBoxVeldevexLogo;

		//
		// Properities
		//

		#region ChessApp

		protected static PocketChessApplication ChessApp
		{
			// Every use goes through the single shared application instance.
			get { return PocketChessApplication.Instance; }
		}

		#endregion
	}
}
