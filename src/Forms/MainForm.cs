/*
 * Hosts the chess game in a borderless, partly transparent window that draws its own board. It
 * turns mouse, keyboard, wheel, drag-and-drop and menu input into calls on the
 * WinChessApplication, and keeps a Merlin assistant and a tray icon in step with it. LoadBack sets
 * the board geometry (row lines, edge slopes, sprite size) from the 2D or 3D choice in Config.
 * Hit-testing (Field) and painting (DrawBoard, GetCoord, GetOriginCoord) both read that shared
 * state through AutoFlip, so LoadBack must run before either of them. Game changes come back
 * through ChangeGameEvent into game_StateChanged, which redraws the board and updates Merlin on
 * the UI thread. Players, level, board style, orientation, Merlin visibility, the last folder and
 * the current game live in Config and are saved when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Data;

namespace Pragmatichess.Forms
{
    internal class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newChessToolStripMenuItem;
        private ToolStripMenuItem newChess960ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem copyGameToolStripMenuItem;
        private ToolStripMenuItem copyPositionToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem pasteGameToolStripMenuItem;
        private ToolStripMenuItem pastePositionToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem flipBoardToolStripMenuItem;
        private ToolStripMenuItem d3dBoardToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem whiteToolStripMenuItem;
        private ToolStripMenuItem blackToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem actionsToolStripMenuItem;
        private ToolStripMenuItem levelToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem minimizeToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem humanToolStripMenuItem;
        private ToolStripMenuItem pragmaticToolStripMenuItem;
        private ToolStripMenuItem uCIToolStripMenuItem;
        private ToolStripMenuItem humanToolStripMenuItem1;
        private ToolStripMenuItem pragmaticToolStripMenuItem1;
        private ToolStripMenuItem uciToolStripMenuItem1;
        private ToolStripMenuItem wakeUpToolStripMenuItem;
        private ToolStripMenuItem switchSidesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem goToFirstMoveToolStripMenuItem;
        private ToolStripMenuItem replayBackwardToolStripMenuItem;
        private ToolStripMenuItem replayForwardToolStripMenuItem;
        private ToolStripMenuItem goToLastMoveToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem castlingOOToolStripMenuItem;
        private ToolStripMenuItem castlingOOOToolStripMenuItem;
        private ToolStripMenuItem easyToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem websiteToolStripMenuItem;
        private ToolStripMenuItem emailToolStripMenuItem;
        private ToolStripMenuItem secondsPerMoveToolStripMenuItem;
        private ToolStripMenuItem secondsPerMoveToolStripMenuItem1;
        private ToolStripMenuItem secondsPerMoveToolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem exitToolStripMenuItem1;
        private ToolStripMenuItem merlinToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem toolStripTextBoxPlayerEmail;
        private ToolStripMenuItem emailPlayerToolStripMenuItem;
        private ToolStripMenuItem emailPlayerToolStripMenuItem1;
        private ToolStripSeparator toolStripMenuItem11;

        /// <summary>
        /// Owns the game and the players; every menu action and board move is forwarded to it, and
        /// Dispose disposes it.
        /// </summary>
        WinChessApplication chessApp;

        /// <summary>
        /// Assistant window that follows the form's location and is shown or hidden with the form's
        /// activation.
        /// </summary>
        Merlin merlin;

        /// <summary>
        /// Tray icon; since the form is hidden from the taskbar, left-clicking it is how a hidden
        /// window is brought back.
        /// </summary>
        NotifyIcon notifyIcon1;
        PictureBox pictureBox1;
        Image logo;

        /// <summary>
        /// back is the empty board image for the current style; figures is a sprite sheet of 6
        /// columns by 2 rows of piece images. Both are replaced by LoadBack.
        /// </summary>
        Bitmap back, figures;
        Pen pen;
        /// <summary>
        /// Size of one sprite cell in figures, used both as the source rectangle size and as the
        /// drawn piece size.
        /// </summary>
        int imWidth, imHeight;
        /// <summary>
        /// x1/x2 are the board's left and right edges at y1 (coordY[0]), z1/z2 the edges at y2
        /// (coordY[8]); edges at any other y are interpolated linearly between them. x0/y0 hold the
        /// client point where a window drag started.
        /// </summary>
        int y1, y2, z1, z2, x1, x2, x0, y0;
        /// <summary>
        /// Nine increasing screen y values; row r of the board image lies between coordY[r] and
        /// coordY[r + 1].
        /// </summary>
        int[] coordY;
        /// <summary>
        /// True while the left button drags the window rather than a piece; set in OnMouseDown,
        /// cleared in OnMouseUp.
        /// </summary>
        bool move;
        /// <summary>
        /// Also reset to -1 when the press lands on an empty square, so the release makes no move.
        /// </summary>
        int fromField; // если -1, то перемещение окна
        /// <summary>
        /// Parallel to timeControlLevels: index n is the menu item checked when level n is active.
        /// </summary>
        ToolStripMenuItem[] menuItemLevels;
        Pragmatichess.BusinessLogic.Players.TimeControl[] timeControlLevels;
        OpenGameForm _openGameForm;

        public MainForm()
        {
            // Разное
            InitializeComponent();
            // Double buffering keeps the full-window background replacement in DrawBoard from
            // flickering.
            DoubleBuffered = true;

            // Pure blue pixels become see-through, so with no border only the painted board shows
            // and the window takes the board's shape.
            BackColor = Color.Blue;
            TransparencyKey = Color.Blue;
            AllowDrop = true;
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Pragmatichess";

            // Картинка
            pictureBox1 = new PictureBox();
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.Cursor = Cursors.Hand;
            pictureBox1.Size = new Size(100, 15);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.Click += new EventHandler(pictureBox1_Click);
            pictureBox1.MouseEnter += new EventHandler(pictureBox1_MouseEnter);
            pictureBox1.MouseLeave += new EventHandler(pictureBox1_MouseLeave);
            // Must come after the form exists and before LoadBack, which positions this box for
            // the chosen board style.
            pictureBox1.Parent = this;

            // Иконка
            notifyIcon1 = new NotifyIcon();
            // contextMenuStrip2 is created in InitializeComponent, so this assignment depends on
            // that call having run first.
            notifyIcon1.ContextMenuStrip = contextMenuStrip2;
            notifyIcon1.Text = "Pragmatichess";
            // The icon file is read from the application folder; a missing file throws here and
            // the form is not created.
            notifyIcon1.Icon = new Icon(Path.Combine(Application.StartupPath, "App16.ico"));
            notifyIcon1.MouseUp += new MouseEventHandler(notifyIcon1_MouseUp);
            notifyIcon1.Visible = true;

            // Шахматное приложение
            chessApp = new WinChessApplication();
            
            // Перемещение фигур
            fromField = -1;
            
            // Меню
            LoadMenu();

            // Мерлин
            merlin = new Merlin();

            // Order matters: SetLevel uses the same index into this array and into
            // timeControlLevels, so the two arrays must stay aligned with the Levels menu.
            menuItemLevels = new ToolStripMenuItem[] {
                 easyToolStripMenuItem, 
                 secondsPerMoveToolStripMenuItem, 
                 secondsPerMoveToolStripMenuItem1, 
                 secondsPerMoveToolStripMenuItem2 };

            // Entry 0 fixes search depth; entries 1 to 3 fix time and match the "3", "10" and "30"
            // prefixes LoadMenu puts on the level items.
            timeControlLevels = new Pragmatichess.BusinessLogic.Players.TimeControl[] {
                BusinessLogic.Players.TimeControl.CreateFixedDepth(4),
                BusinessLogic.Players.TimeControl.CreateFixedTime(3000),
                BusinessLogic.Players.TimeControl.CreateFixedTime(10000),
                BusinessLogic.Players.TimeControl.CreateFixedTime(30000) };

            // Логотип
            logo = Image.FromFile(Path.Combine(Application.StartupPath, "veldevex.gif"));

            // Доска
            LoadBack();
        }

        public WinChessApplication ChessApplication
        {
            get { return chessApp; }
        }

        #region Wish we had properties

        /// <summary>
        /// Shortcut to the shared configuration object that holds every persisted setting this form
        /// reads and writes.
        /// </summary>
        protected Configuration.Config Config
        {
            get { return Configuration.ConfigHelper.Config; }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The tray icon was created outside the components container, so it is disposed explicitly
        /// together with the chess application.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (notifyIcon1 != null)
                {
                    notifyIcon1.Dispose();
                }
                if (chessApp != null)
                {
                    chessApp.Dispose();
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newChessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newChess960ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripTextBoxPlayerEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyGameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.pasteGameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pastePositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flipBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d3dBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.whiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.humanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pragmaticToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uCIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailPlayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.blackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.humanToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pragmaticToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.uciToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.emailPlayerToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.actionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wakeUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchSidesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.goToFirstMoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replayBackwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replayForwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToLastMoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.castlingOOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.castlingOOOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.levelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.easyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            this.secondsPerMoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.secondsPerMoveToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.secondsPerMoveToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.merlinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.websiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.minimizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolStripMenuItem3,
            this.whiteToolStripMenuItem,
            this.blackToolStripMenuItem,
            this.toolStripMenuItem4,
            this.actionsToolStripMenuItem,
            this.levelToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.toolStripMenuItem5,
            this.minimizeToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 264);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newChessToolStripMenuItem,
            this.newChess960ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripMenuItem10,
            this.toolStripTextBoxPlayerEmail});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newChessToolStripMenuItem
            // 
            this.newChessToolStripMenuItem.Name = "newChessToolStripMenuItem";
            this.newChessToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newChessToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.newChessToolStripMenuItem.Text = "New Chess";
            this.newChessToolStripMenuItem.Click += new System.EventHandler(this.newChessToolStripMenuItem_Click);
            // 
            // newChess960ToolStripMenuItem
            // 
            this.newChess960ToolStripMenuItem.Name = "newChess960ToolStripMenuItem";
            this.newChess960ToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.newChess960ToolStripMenuItem.Text = "New Chess960";
            this.newChess960ToolStripMenuItem.Click += new System.EventHandler(this.newChess960ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(163, 6);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.saveToolStripMenuItem.Text = "Save...";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(163, 6);
            // 
            // toolStripTextBoxPlayerEmail
            // 
            this.toolStripTextBoxPlayerEmail.Name = "toolStripTextBoxPlayerEmail";
            this.toolStripTextBoxPlayerEmail.Size = new System.Drawing.Size(166, 22);
            this.toolStripTextBoxPlayerEmail.Text = "User Info...";
            this.toolStripTextBoxPlayerEmail.Click += new System.EventHandler(this.toolStripTextBoxPlayerEmail_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyGameToolStripMenuItem,
            this.copyPositionToolStripMenuItem,
            this.toolStripMenuItem2,
            this.pasteGameToolStripMenuItem,
            this.pastePositionToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // copyGameToolStripMenuItem
            // 
            this.copyGameToolStripMenuItem.Name = "copyGameToolStripMenuItem";
            this.copyGameToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyGameToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.copyGameToolStripMenuItem.Text = "Copy game";
            this.copyGameToolStripMenuItem.Click += new System.EventHandler(this.copyGameToolStripMenuItem_Click);
            // 
            // copyPositionToolStripMenuItem
            // 
            this.copyPositionToolStripMenuItem.Name = "copyPositionToolStripMenuItem";
            this.copyPositionToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.copyPositionToolStripMenuItem.Text = "Copy position";
            this.copyPositionToolStripMenuItem.Click += new System.EventHandler(this.copyPositionToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(165, 6);
            // 
            // pasteGameToolStripMenuItem
            // 
            this.pasteGameToolStripMenuItem.Name = "pasteGameToolStripMenuItem";
            this.pasteGameToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteGameToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.pasteGameToolStripMenuItem.Text = "Paste game";
            this.pasteGameToolStripMenuItem.Click += new System.EventHandler(this.pasteGameToolStripMenuItem_Click);
            // 
            // pastePositionToolStripMenuItem
            // 
            this.pastePositionToolStripMenuItem.Name = "pastePositionToolStripMenuItem";
            this.pastePositionToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.pastePositionToolStripMenuItem.Text = "Paste position";
            this.pastePositionToolStripMenuItem.Click += new System.EventHandler(this.pastePositionToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.flipBoardToolStripMenuItem,
            this.d3dBoardToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // flipBoardToolStripMenuItem
            // 
            this.flipBoardToolStripMenuItem.Name = "flipBoardToolStripMenuItem";
            this.flipBoardToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
            this.flipBoardToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.flipBoardToolStripMenuItem.Text = "Flip board";
            this.flipBoardToolStripMenuItem.Click += new System.EventHandler(this.flipBoardToolStripMenuItem_Click);
            // 
            // d3dBoardToolStripMenuItem
            // 
            this.d3dBoardToolStripMenuItem.Name = "d3dBoardToolStripMenuItem";
            this.d3dBoardToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.d3dBoardToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.d3dBoardToolStripMenuItem.Text = "2D/3D board";
            this.d3dBoardToolStripMenuItem.Click += new System.EventHandler(this.d3dBoardToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(149, 6);
            // 
            // whiteToolStripMenuItem
            // 
            this.whiteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.humanToolStripMenuItem,
            this.pragmaticToolStripMenuItem,
            this.uCIToolStripMenuItem,
            this.emailPlayerToolStripMenuItem});
            this.whiteToolStripMenuItem.Name = "whiteToolStripMenuItem";
            this.whiteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.whiteToolStripMenuItem.Text = "White";
            this.whiteToolStripMenuItem.DropDownOpening += new System.EventHandler(this.whiteToolStripMenuItem_DropDownOpening);
            // 
            // humanToolStripMenuItem
            // 
            this.humanToolStripMenuItem.Name = "humanToolStripMenuItem";
            this.humanToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.humanToolStripMenuItem.Text = "Human";
            this.humanToolStripMenuItem.Click += new System.EventHandler(this.humanToolStripMenuItem_Click);
            // 
            // pragmaticToolStripMenuItem
            // 
            this.pragmaticToolStripMenuItem.Name = "pragmaticToolStripMenuItem";
            this.pragmaticToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.pragmaticToolStripMenuItem.Text = "Pragmatic";
            this.pragmaticToolStripMenuItem.Click += new System.EventHandler(this.pragmaticToolStripMenuItem_Click);
            // 
            // uCIToolStripMenuItem
            // 
            this.uCIToolStripMenuItem.Name = "uCIToolStripMenuItem";
            this.uCIToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.uCIToolStripMenuItem.Text = "Uci Engine...";
            this.uCIToolStripMenuItem.Click += new System.EventHandler(this.uCIToolStripMenuItem_Click);
            // 
            // emailPlayerToolStripMenuItem
            // 
            this.emailPlayerToolStripMenuItem.Name = "emailPlayerToolStripMenuItem";
            this.emailPlayerToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.emailPlayerToolStripMenuItem.Text = "Email Player";
            this.emailPlayerToolStripMenuItem.Click += new System.EventHandler(this.emailPlayerToolStripMenuItem_Click);
            // 
            // blackToolStripMenuItem
            // 
            this.blackToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.humanToolStripMenuItem1,
            this.pragmaticToolStripMenuItem1,
            this.uciToolStripMenuItem1,
            this.emailPlayerToolStripMenuItem1});
            this.blackToolStripMenuItem.Name = "blackToolStripMenuItem";
            this.blackToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.blackToolStripMenuItem.Text = "Black";
            this.blackToolStripMenuItem.DropDownOpening += new System.EventHandler(this.blackToolStripMenuItem_DropDownOpening);
            // 
            // humanToolStripMenuItem1
            // 
            this.humanToolStripMenuItem1.Name = "humanToolStripMenuItem1";
            this.humanToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
            this.humanToolStripMenuItem1.Text = "Human";
            this.humanToolStripMenuItem1.Click += new System.EventHandler(this.humanToolStripMenuItem1_Click);
            // 
            // pragmaticToolStripMenuItem1
            // 
            this.pragmaticToolStripMenuItem1.Name = "pragmaticToolStripMenuItem1";
            this.pragmaticToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
            this.pragmaticToolStripMenuItem1.Text = "Pragmatic";
            this.pragmaticToolStripMenuItem1.Click += new System.EventHandler(this.pragmaticToolStripMenuItem1_Click);
            // 
            // uciToolStripMenuItem1
            // 
            this.uciToolStripMenuItem1.Name = "uciToolStripMenuItem1";
            this.uciToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
            this.uciToolStripMenuItem1.Text = "Uci Engine...";
            this.uciToolStripMenuItem1.Click += new System.EventHandler(this.uciToolStripMenuItem1_Click);
            // 
            // emailPlayerToolStripMenuItem1
            // 
            this.emailPlayerToolStripMenuItem1.Name = "emailPlayerToolStripMenuItem1";
            this.emailPlayerToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
            this.emailPlayerToolStripMenuItem1.Text = "Email Player";
            this.emailPlayerToolStripMenuItem1.Click += new System.EventHandler(this.emailPlayerToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(149, 6);
            // 
            // actionsToolStripMenuItem
            // 
            this.actionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wakeUpToolStripMenuItem,
            this.switchSidesToolStripMenuItem,
            this.toolStripMenuItem6,
            this.goToFirstMoveToolStripMenuItem,
            this.replayBackwardToolStripMenuItem,
            this.replayForwardToolStripMenuItem,
            this.goToLastMoveToolStripMenuItem,
            this.toolStripMenuItem7,
            this.castlingOOToolStripMenuItem,
            this.castlingOOOToolStripMenuItem});
            this.actionsToolStripMenuItem.Name = "actionsToolStripMenuItem";
            this.actionsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.actionsToolStripMenuItem.Text = "Actions";
            // 
            // wakeUpToolStripMenuItem
            // 
            this.wakeUpToolStripMenuItem.Name = "wakeUpToolStripMenuItem";
            this.wakeUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.wakeUpToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.wakeUpToolStripMenuItem.Text = "Wake up";
            this.wakeUpToolStripMenuItem.Click += new System.EventHandler(this.wakeUpToolStripMenuItem_Click);
            // 
            // switchSidesToolStripMenuItem
            // 
            this.switchSidesToolStripMenuItem.Name = "switchSidesToolStripMenuItem";
            this.switchSidesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.switchSidesToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.switchSidesToolStripMenuItem.Text = "Switch sides";
            this.switchSidesToolStripMenuItem.Click += new System.EventHandler(this.switchSidesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(165, 6);
            // 
            // goToFirstMoveToolStripMenuItem
            // 
            this.goToFirstMoveToolStripMenuItem.Name = "goToFirstMoveToolStripMenuItem";
            this.goToFirstMoveToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.goToFirstMoveToolStripMenuItem.Text = "Go to first move";
            this.goToFirstMoveToolStripMenuItem.Click += new System.EventHandler(this.goToFirstMoveToolStripMenuItem_Click);
            // 
            // replayBackwardToolStripMenuItem
            // 
            this.replayBackwardToolStripMenuItem.Name = "replayBackwardToolStripMenuItem";
            this.replayBackwardToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.replayBackwardToolStripMenuItem.Text = "Replay backward";
            this.replayBackwardToolStripMenuItem.Click += new System.EventHandler(this.replayBackwardToolStripMenuItem_Click);
            // 
            // replayForwardToolStripMenuItem
            // 
            this.replayForwardToolStripMenuItem.Name = "replayForwardToolStripMenuItem";
            this.replayForwardToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.replayForwardToolStripMenuItem.Text = "Replay forward";
            this.replayForwardToolStripMenuItem.Click += new System.EventHandler(this.replayForwardToolStripMenuItem_Click);
            // 
            // goToLastMoveToolStripMenuItem
            // 
            this.goToLastMoveToolStripMenuItem.Name = "goToLastMoveToolStripMenuItem";
            this.goToLastMoveToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.goToLastMoveToolStripMenuItem.Text = "Go to last move";
            this.goToLastMoveToolStripMenuItem.Click += new System.EventHandler(this.goToLastMoveToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(165, 6);
            // 
            // castlingOOToolStripMenuItem
            // 
            this.castlingOOToolStripMenuItem.Name = "castlingOOToolStripMenuItem";
            this.castlingOOToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.castlingOOToolStripMenuItem.Text = "Castling O-O";
            this.castlingOOToolStripMenuItem.Click += new System.EventHandler(this.castlingOOToolStripMenuItem_Click);
            // 
            // castlingOOOToolStripMenuItem
            // 
            this.castlingOOOToolStripMenuItem.Name = "castlingOOOToolStripMenuItem";
            this.castlingOOOToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.castlingOOOToolStripMenuItem.Text = "Castling O-O-O";
            this.castlingOOOToolStripMenuItem.Click += new System.EventHandler(this.castlingOOOToolStripMenuItem_Click);
            // 
            // levelToolStripMenuItem
            // 
            this.levelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.easyToolStripMenuItem,
            this.toolStripMenuItem11,
            this.secondsPerMoveToolStripMenuItem,
            this.secondsPerMoveToolStripMenuItem1,
            this.secondsPerMoveToolStripMenuItem2});
            this.levelToolStripMenuItem.Name = "levelToolStripMenuItem";
            this.levelToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.levelToolStripMenuItem.Text = "Levels";
            // 
            // easyToolStripMenuItem
            // 
            this.easyToolStripMenuItem.Name = "easyToolStripMenuItem";
            this.easyToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.easyToolStripMenuItem.Text = "Newcomer";
            this.easyToolStripMenuItem.Click += new System.EventHandler(this.easyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(173, 6);
            // 
            // secondsPerMoveToolStripMenuItem
            // 
            this.secondsPerMoveToolStripMenuItem.Name = "secondsPerMoveToolStripMenuItem";
            this.secondsPerMoveToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.secondsPerMoveToolStripMenuItem.Text = "3 seconds per move";
            this.secondsPerMoveToolStripMenuItem.Click += new System.EventHandler(this.secondsPerMoveToolStripMenuItem_Click);
            // 
            // secondsPerMoveToolStripMenuItem1
            // 
            this.secondsPerMoveToolStripMenuItem1.Name = "secondsPerMoveToolStripMenuItem1";
            this.secondsPerMoveToolStripMenuItem1.Size = new System.Drawing.Size(176, 22);
            this.secondsPerMoveToolStripMenuItem1.Text = "10 seconds per move";
            this.secondsPerMoveToolStripMenuItem1.Click += new System.EventHandler(this.secondsPerMoveToolStripMenuItem1_Click);
            // 
            // secondsPerMoveToolStripMenuItem2
            // 
            this.secondsPerMoveToolStripMenuItem2.Name = "secondsPerMoveToolStripMenuItem2";
            this.secondsPerMoveToolStripMenuItem2.Size = new System.Drawing.Size(176, 22);
            this.secondsPerMoveToolStripMenuItem2.Text = "30 seconds per move";
            this.secondsPerMoveToolStripMenuItem2.Click += new System.EventHandler(this.secondsPerMoveToolStripMenuItem2_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.merlinToolStripMenuItem,
            this.toolStripMenuItem8,
            this.websiteToolStripMenuItem,
            this.emailToolStripMenuItem,
            this.toolStripMenuItem9,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.contentsToolStripMenuItem.Text = "Contents";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // merlinToolStripMenuItem
            // 
            this.merlinToolStripMenuItem.Name = "merlinToolStripMenuItem";
            this.merlinToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.merlinToolStripMenuItem.Text = "Assistant";
            this.merlinToolStripMenuItem.Click += new System.EventHandler(this.merlinToolStripMenuItem_Click_1);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(173, 6);
            // 
            // websiteToolStripMenuItem
            // 
            this.websiteToolStripMenuItem.Name = "websiteToolStripMenuItem";
            this.websiteToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.websiteToolStripMenuItem.Text = "Pragmatichess Online";
            this.websiteToolStripMenuItem.Click += new System.EventHandler(this.websiteToolStripMenuItem_Click);
            // 
            // emailToolStripMenuItem
            // 
            this.emailToolStripMenuItem.Name = "emailToolStripMenuItem";
            this.emailToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.emailToolStripMenuItem.Text = "Contact Us";
            this.emailToolStripMenuItem.Click += new System.EventHandler(this.emailToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(173, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(149, 6);
            // 
            // minimizeToolStripMenuItem
            // 
            this.minimizeToolStripMenuItem.Name = "minimizeToolStripMenuItem";
            this.minimizeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.minimizeToolStripMenuItem.Text = "Minimize";
            this.minimizeToolStripMenuItem.Click += new System.EventHandler(this.minimizeToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem1});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(93, 26);
            // 
            // exitToolStripMenuItem1
            // 
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            this.exitToolStripMenuItem1.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem1.Text = "Exit";
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Name = "MainForm";
            this.Text = "BoardForm";
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Restores saved players, level and Merlin state, then loads a game and draws it once
        /// before listening for later game changes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            chessApp.LoadWhitePlayer(Config.WhitePlayer, Config.WhitePlayerProperties);
            chessApp.LoadBlackPlayer(Config.BlackPlayer, Config.BlackPlayerProperties);

            // Config.Level must be 0 to 3; SetLevel indexes fixed four-element arrays with it.
            SetLevel(Config.Level);
            SetMerlin(Config.ShowMerlin);

            try
            {
                string[] args = Environment.GetCommandLineArgs();
                // args[0] is the program path, so a length of 2 means exactly one argument, taken
                // as a game file to open.
                if (args.Length == 2)
                {
                    chessApp.LoadGame(args[1]);
                }
                else
                {
                    // в помещенной игре могут быть проблемы - как по формату, так и по запуску UCI
                    chessApp.LoadPgn(Config.Pgn);
                }
            }
            catch (Exception)
            {
                // Any failure while loading the file or the saved PGN falls back to a fresh game,
                // so startup does not stop on a bad saved game.
                chessApp.NewGame();
            }

            // Draws the initial board directly; the handler is subscribed only afterwards, so
            // changes raised during loading are not received here.
            game_StateChanged(this, 
                new BusinessLogic.ChangeGameEventArgs(
                chessApp.Game, 
                BusinessLogic.ChangeGameReason.GameAquired));               

            chessApp.ChangeGameEvent += game_StateChanged;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The whole game is stored as text in Config so the next OnLoad can restore it with
            // LoadPgn.
            Config.Pgn = chessApp.ToString();
            Configuration.ConfigHelper.SaveConfig();    
            
            merlin.Close();
            
            base.OnClosed(e);
        }

        /// <summary>
        /// A left press off the board starts a window drag; on the board it remembers the square,
        /// unless that square holds piece code 6, which the code treats as empty.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {                
                fromField = Field(e.X, e.Y);
                if (fromField == -1)
                {
                    x0 = e.X;
                    y0 = e.Y;
                    fromField = -1;
                    move = true;
                    Cursor = Cursors.Hand;
                }
                else
                {
                    // Square codes come from the position indexer; 6 is the empty marker, the same
                    // value DrawBoard skips.
                    if (chessApp.Game.CurrentPosition[fromField] == 6)
                    {
                        // нет фигуры
                        fromField = -1;
                    }
                    else
                    {
                        // перетаскиваем фигуру
                        Cursor = Cursors.Hand;
                    }
                }                   
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && move)
            {
                // Mouse coordinates are client-relative, so the form shifts by the cursor's offset
                // from the press point. Example: press at (10,10), move to (15,12), the form moves
                // 5 right and 2 down and the cursor is again at (10,10).
                Location = new Point(
                    Left + e.X - x0,
                    Top + e.Y - y0);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Ends a window drag, or turns press-square to release-square into a normal move. Castling
        /// is never made this way; it comes from the Actions menu.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Cursor = Cursors.Default;
                if (move)
                {
                    move = false;
                }
                else
                {
                    // ход фигурой
                    int toField = Field(e.X, e.Y);
                    // No move when either end is off the board or the piece is dropped back on its
                    // own square.
                    if (fromField != -1 && toField != -1 && fromField != toField)
                    {
                        chessApp.HumanMove(new BusinessLogic.Move(
                            fromField,
                            toField,
                            BusinessLogic.MoveType.Normal));
                    }
                    fromField = -1;
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Escape hides the window to the tray; arrow keys and Home/End step through the game's
        /// move history. Each key is checked separately.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // закрыть
            if (e.KeyCode == Keys.Escape)
            {
                Hide();
            }
            // пошаговый просмотр
            if (e.KeyCode == Keys.Down)
            {
                chessApp.GotoPreviousMove();
            }
            if (e.KeyCode == Keys.Up)
            {
                chessApp.GotoNextMove();
            }
            if (e.KeyCode == Keys.Home)
            {
                chessApp.GotoFirstMove();
            }
            if (e.KeyCode == Keys.End)
            {
                chessApp.GotoLastMove();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Each wheel event moves exactly one step whatever its size; a zero delta does nothing.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                chessApp.GotoNextMove();  
            }
            if (e.Delta < 0)
            {
                chessApp.GotoPreviousMove();               
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Keeps the assistant attached to the form while the window is dragged.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            merlin.Location = Location;
            base.OnLocationChanged(e);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Only the first dropped file is loaded; any exception from reading or loading it is
        /// swallowed without a message.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            try
            {
                IDataObject data = drgevent.Data;
                if (data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = (string[])data.GetData(DataFormats.FileDrop);
                    string file = files[0];
                    chessApp.LoadGame(file);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The assistant is visible only while this form is the active window.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            merlin.Visible = true;
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            merlin.Visible = false;
            base.OnDeactivate(e);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Keeps a single open-game window: it is recreated only if never made or already closed,
        /// otherwise brought to front, and in both cases refilled with the given table.
        /// </summary>
        public void ShowOpenGameForm(DataTable dataTable)
        {
            if (_openGameForm == null || _openGameForm.IsDisposed)
            {
                _openGameForm = new OpenGameForm();
                _openGameForm.Show();
            }
            else
            {
                _openGameForm.Focus();
            }
            _openGameForm.SetGames(dataTable);
        }

        #endregion

        #region Private Methods

        // Преобразование поля в зависимости от ориентации доски
        private int AutoFlip(int i)
        {
            return (Config.WhiteBottom ? i : 63 - i);
        }

        // Поле в клетке
        private int Field(int x, int y)
        {  
            if (y < coordY[0] || y >= coordY[8])
            {
                return -1;
            }

            //горизонтальные границы доски
            double x_left  = x1 + (y - y1) * (z1 - x1) / (y2 - y1);
            double x_right = x2 + (y - y1) * (z2 - x2) / (y2 - y1);
            if (x < x_left || x >= x_right)
            {
                return -1;
            }

            // Клетка доски
            x = (int)((x - x_left) * 8 / (x_right - x_left));
            int i = 0;
            // Finds the row whose band contains y; the earlier check y < coordY[8] guarantees the
            // loop stops with i at most 7.
            while (coordY[i + 1] <= y)
            {
                i++;
            }

            // Учитываем вариант перевернутой доски
            return AutoFlip(x + i * 8);
        }

        // Координаты поля
        private Rectangle GetCoord(int i)
        {
            // DrawBoard passes board squares, so this flip turns them back into screen slots.
            i = AutoFlip(i);
            int y, x;

            // координата y
            y = coordY[i / 8 + 1];

            // координата x
            int x1p, x2p;
            x1p = x1 + (y - y1) * (z1 - x1) / (y2 - y1);
            x2p = x2 + (y - y1) * (z2 - x2) / (y2 - y1);
            // ((i % 8) * 2 + 1) / 16 is the cell's horizontal centre as a fraction of the row
            // width. Example, 2D slot 9: column 1 gives 112 + 416*3/16 = 190, minus half a sprite
            // width.
            x = x1p + (x2p - x1p) * ((i % 8) * 2 + 1) / 16 - imWidth / 2;
            y -= imHeight;

            return new Rectangle(x, y, imWidth, imHeight);
        }

        // Вершины клетки с учетом перспективы
        private void GetOriginCoord(int i, Point[] points)
        {
            i = AutoFlip(i);
            int y, y1p, y2p, x1p, x2p;

            // два нижних угла
            y = coordY[i / 8];
            y1p = x1 + (y - y1) * (z1 - x1) / (y2 - y1);
            y2p = x2 + (y - y1) * (z2 - x2) / (y2 - y1);
            points[0].Y = points[1].Y = y;
            points[0].X = y1p + (y2p - y1p) * (i % 8) / 8;
            points[1].X = y1p + (y2p - y1p) * (i % 8 + 1) / 8;

            // два верхних угла
            y = coordY[i / 8 + 1];
            y1p = x1 + (y - y1) * (z1 - x1) / (y2 - y1);
            y2p = x2 + (y - y1) * (z2 - x2) / (y2 - y1);
            points[3].Y = points[2].Y = y;
            points[3].X = y1p + (y2p - y1p) * (i % 8) / 8;
            points[2].X = y1p + (y2p - y1p) * (i % 8 + 1) / 8;
        }

        // Путь к файлу с графикой
        public static string ImagePath(string imageFile)
        {
            return Path.Combine(Path.Combine(Application.StartupPath, "Images"), imageFile);
        }

        // Новое оформление доски
        private void LoadBack()
        {
            // The images and pen of the board shown until now are released first.
            if (back != null)
            {
                // Only back is checked, so back, figures and pen are expected to have been set
                // together by a previous call.
                back.Dispose();
                figures.Dispose();
                pen.Dispose();
            }
            back = new Bitmap(ImagePath(Config.Board3D ? "board3D.png" : "board2D.png"));
            ClientSize = back.Size;

            figures = new Bitmap(ImagePath(Config.Board3D ? "figures3D.png" : "figures2D.png"));
            // The sheet holds 6 columns by 2 rows of sprites; FigureRect depends on this layout.
            imWidth = figures.Width / 6;
            imHeight = figures.Height / 2;

            if (Config.Board3D)
            {
                // In 3D the top row spans 125..517 and the bottom row 70..572, so the board widens
                // toward the bottom of the screen.
                z1 = 70;
                z2 = 572;
                x1 = 125;
                x2 = 517;

                coordY = new int[9];
                coordY[0] = 111;
                coordY[1] = 141;
                coordY[2] = 171;
                coordY[3] = 204;
                coordY[4] = 237;
                coordY[5] = 275;
                coordY[6] = 312;
                coordY[7] = 355;
                coordY[8] = 398;
                // Moves the hover logo box to match each board image's size.
                pictureBox1.Location = new Point(496, 403);
                pen = new Pen(Color.FromArgb(119, 168, 191), 4);
            }
            else
            {
                x1 = z1 = 112;
                x2 = z2 = 528;

                coordY = new int[9];
                coordY[0] = 48;
                coordY[1] = 100;
                coordY[2] = 152;
                coordY[3] = 204;
                coordY[4] = 256;
                coordY[5] = 308;
                coordY[6] = 360;
                coordY[7] = 412;
                coordY[8] = 464;
                pictureBox1.Location = new Point(442, 467);
                pen = new Pen(Color.White, 2);
            }

            // The interpolation in Field, GetCoord and GetOriginCoord treats y1 and y2 as the rows
            // where the edges equal x1/x2 and z1/z2, so they must be the outermost lines.
            y1 = coordY[0];
            y2 = coordY[8];
        }

        // Координаты фигурки
        private Rectangle FigureRect(int f)
        {
            int x = (5 - (f % 7)) * imWidth;
            int y = f / 7 * imHeight;

            Rectangle r = new Rectangle(x, y, imWidth, imHeight);
            return r;
        }

        // Рисование доски
        private void DrawBoard()
        {
            Bitmap bmpNew = new Bitmap(back);
            Graphics g = Graphics.FromImage(bmpNew);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; // убирает пилу
           
            Point[] points = new Point[4]; // точки для контура

            Pragmatichess.BusinessLogic.Board pos = chessApp.Game.CurrentPosition;
            Pragmatichess.BusinessLogic.Move mv = pos.Move;

            for (int i = 0; i < 64; i++)
            {
                // Double flip: i is the screen slot, field the board square, and
                // GetCoord/GetOriginCoord flip back to i. Pieces are therefore painted from the
                // top row down, so lower sprites overlap those above them.
                int field = AutoFlip(i);
                // Outlines both the source and destination squares of the move stored with the
                // position; no outline when that move is null.
                if (mv != null && (mv.SourceSquare == field || mv.DestinationSquare == field))
                {                  
                    GetOriginCoord(field, points);
                    g.DrawPolygon(pen, points);
                }

                int f = pos[field];
                if (f != 6)
                {                   
                    g.DrawImage(figures, GetCoord(field), FigureRect(f), GraphicsUnit.Pixel);
                }
            }

            g.Dispose();

            // Replacing BackgroundImage triggers the repaint. DoubleBuffered, set in the
            // constructor, keeps that repaint from flickering. The image it replaces is released.
            Image oldBackground = BackgroundImage;
            BackgroundImage = bmpNew;     
            if (oldBackground != null)
            {
                oldBackground.Dispose();
            }
            // Forces a full garbage collection after every redraw.
            System.GC.Collect();
        }

        // Тексты меню
        protected void LoadMenu()
        {
            // File menu
            fileToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.File);
            newChessToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.NewChess);
            newChess960ToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.NewChess960);
            openToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Open) +"...";
            saveToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Save) +"...";
            toolStripTextBoxPlayerEmail.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.UserInfo) + "...";

            // Edit menu
            editToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Edit);
            copyGameToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.CopyGame);
            copyPositionToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.CopyPosition);
            pasteGameToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.PasteGame);
            pastePositionToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.PastePosition);

            // View menu
            viewToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.View);
            flipBoardToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.FlipBoard);
            d3dBoardToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.BoardDimension);

            // Players
            whiteToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.White);
            humanToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Human);
            pragmaticToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Pragmatic);
            uCIToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.UciEngine) + "...";
            emailPlayerToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.EmailPlayer);

            blackToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Black);
            humanToolStripMenuItem1.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Human);
            pragmaticToolStripMenuItem1.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Pragmatic);
            uciToolStripMenuItem1.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.UciEngine) + "...";
            emailPlayerToolStripMenuItem1.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.EmailPlayer);

            // Actions menu
            actionsToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Actions);
            wakeUpToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.WakeUp);
            switchSidesToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.SwitchSides);
            goToFirstMoveToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.GotoFirstMove);
            replayBackwardToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.ReplayBackward);
            replayForwardToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.ReplayForward);
            goToLastMoveToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.GotoLastMove);
            castlingOOToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.CastlingHSide);
            castlingOOOToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.CastlingASide);

            // Levels menu
            levelToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Levels);
            easyToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Newcomer);
            secondsPerMoveToolStripMenuItem.Text = "3 " + Configuration.LocalizationManager.GetString(Configuration.StringName.SecondsPerMove);
            secondsPerMoveToolStripMenuItem1.Text = "10 " + Configuration.LocalizationManager.GetString(Configuration.StringName.SecondsPerMove);
            secondsPerMoveToolStripMenuItem2.Text = "30 " + Configuration.LocalizationManager.GetString(Configuration.StringName.SecondsPerMove);

            // Help menu
            helpToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Help);
            contentsToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Contents);
            merlinToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Assistant);
            websiteToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.PragmatichessOnline);
            emailToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.ContactUs);
            aboutToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.About);

            // Minimize, Exit
            minimizeToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Minimize);
            exitToolStripMenuItem.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Exit);
            exitToolStripMenuItem1.Text = Configuration.LocalizationManager.GetString(Configuration.StringName.Exit);
        }

        // UCI-engine
        private void LoadEngine(bool white)
        {
            OpenFileDialog f = new OpenFileDialog();
            f.Title = Configuration.LocalizationManager.GetString(Configuration.StringName.UciEngine);
            f.Filter = "*.exe|*.exe";
            if (f.ShowDialog() == DialogResult.OK)
            {
                if (white)
                {
                    chessApp.LoadWhitePlayer("UciPlayer", f.FileName);
                }
                else
                {
                    chessApp.LoadBlackPlayer("UciPlayer", f.FileName);
                }
            }
        }

        /// <summary>
        /// Field reads the same flag, so clicks match the new orientation as soon as it is redrawn.
        /// </summary>
        private void FlipBoard()
        {
            Config.WhiteBottom = !Config.WhiteBottom;
            DrawBoard();
        }

        private void ChangeBoard()
        {
            Config.Board3D = !Config.Board3D;
            // LoadBack must precede DrawBoard because the bitmaps and geometry change with the
            // style.
            LoadBack();
            DrawBoard();
        }

        // Уровень игры
        private void SetLevel(int level)
        {
            Config.Level = level;
            foreach (ToolStripMenuItem item in menuItemLevels)
            {
                item.Checked = false;
            }
            menuItemLevels[level].Checked = true;
            chessApp.TimeControl = timeControlLevels[level];
        }

        // Мерлин
        private void SetMerlin(bool visible)
        {
            try
            {
                if (!visible)
                {
                    merlin.Close();
                }
                else
                {
                    merlin.Open();
                    merlin.Location = Location;
                    merlin.Visible = true; // иногда, при запуске приложения, Мерлин прячется            
                    merlin.RestPose();
                }

                Config.ShowMerlin = visible;
                merlinToolStripMenuItem.Checked = visible;
            }
            catch (Exception)
            { }
        }

        // Обновление мерлина
        private void UpdateMerlin(Pragmatichess.BusinessLogic.ChangeGameReason reason)
        {
            if (reason == BusinessLogic.ChangeGameReason.NewGame)
            {
                merlin.Play(MerlinAction.Greet);
            }
            else
            {
                BusinessLogic.GameResult result = chessApp.Game.Result();

                if (result != BusinessLogic.GameResult.None)
                {
                    merlin.Play(MerlinAction.GetAttention, MerlinAction.GetAttentionReturn);

                    // Мат!
                    if (result == BusinessLogic.GameResult.Checkmate)
                    {
                        merlin.Speak(chessApp.Game.CurrentPosition.WhiteMove 
                            ? Configuration.LocalizationManager.GetString(Configuration.StringName.WhiteCheckmated) 
                            : Configuration.LocalizationManager.GetString(Configuration.StringName.BlackCheckmated));
                    }
                    // Ничья
                    if (result == BusinessLogic.GameResult.Stalemate)
                    {
                        merlin.Speak(Configuration.LocalizationManager.GetString(Configuration.StringName.Draw));
                    }
                }
                else
                {
                    merlin.RestPose();
                }
            }
        }

        // Open PGN File
        public void LoadGame()
        {
            try
            {
                OpenFileDialog f = new OpenFileDialog();
                f.InitialDirectory = Config.GameFolderPath;
                f.Filter = "*.pgn; *.fen|*.pgn; *.fen";
                if (f.ShowDialog() == DialogResult.OK)
                {
                    chessApp.LoadGame(f.FileName);
                    Config.GameFolderPath = Path.GetDirectoryName(f.FileName);
                }
            }
            catch (Exception ex)
            {
               Trace.WriteLine(ex);
            }
        }

        // Save PGN File
        public void SaveGame()
        {
            try
            {
                SaveFileDialog f = new SaveFileDialog();
                f.InitialDirectory = Config.GameFolderPath;
                f.Filter = "*.pgn|*.pgn|*.fen|*.fen";
                if (f.ShowDialog() == DialogResult.OK)
                {
                    chessApp.SaveGame(f.FileName);
                    Config.GameFolderPath = Path.GetDirectoryName(f.FileName);
                }
            }
            catch (Exception ex)
            {
                Program.ShowError("Saving game failed", ex);
            }
        }

        /// <summary>
        /// Reading gives the clipboard's text, or an empty string when it holds no text. Writing
        /// passes true so the text stays on the clipboard after the program exits.
        /// </summary>
        private string ClipboardText
        {
            get
            {
                System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
                if (iData.GetDataPresent(System.Windows.Forms.DataFormats.Text))
                {
                    return (string)iData.GetData(System.Windows.Forms.DataFormats.Text);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                System.Windows.Forms.Clipboard.SetDataObject(value, true);
            }
        }

        /// <summary>
        /// Copies the whole game in the same text form OnClosed saves; failures are ignored.
        /// </summary>
        public void CopyGame()
        {
            try
            {
                ClipboardText = chessApp.ToString();
            }
            catch (Exception)
            {
            }
        }

        public void CopyPosition()
        {
            try
            {                
                ClipboardText = chessApp.Game.CurrentPosition.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clipboard text is read as PGN here and as FEN in PastePosition; parse errors are
        /// swallowed.
        /// </summary>
        public void PasteGame()
        {
            try
            {               
                chessApp.LoadPgn(ClipboardText);
            }
            catch (Exception)
            {
            }
        }

        public void PastePosition()
        {
            try
            {
                chessApp.LoadFen(ClipboardText);
            }
            catch (Exception)
            {
            }
        }

        // Инициализация изменений в меню Player'а
        private void InitPlayerMenu(Pragmatichess.BusinessLogic.Players.IPlayer player,
            ToolStripMenuItem humanItem, ToolStripMenuItem pragmaticItem,
            ToolStripMenuItem uciItem, ToolStripMenuItem emailItem)
        {
            humanItem.Checked = (player is Pragmatichess.BusinessLogic.Players.HumanPlayer);
            pragmaticItem.Checked = (player is Pragmatichess.BusinessLogic.Players.PragmaticPlayer);
            uciItem.Checked = (player is Pragmatichess.BusinessLogic.Players.UciPlayer);
            emailItem.Checked = (player is Pragmatichess.BusinessLogic.Players.EmailPlayer);
            // если назначен UCI-engine, то показываем его имя
            string uciString = Configuration.LocalizationManager.GetString(Configuration.StringName.UciEngine) + "...";
            if(player is Pragmatichess.BusinessLogic.Players.UciPlayer)
            {
                uciString += "(" + player.Name + ")";
            }            
            uciItem.Text = uciString;
        }

        #endregion

        #region Our logo

        /// <summary>
        /// Opens the developer site in the default handler; a failure to start it is ignored.
        /// </summary>
        void pictureBox1_Click(object sender, EventArgs e)
        {
            // сайт разработчика
            try
            {
                Process.Start(@"http://www.boardgames.example");
            }
            catch (System.ComponentModel.Win32Exception)
            { }
        }
        /// <summary>
        /// The logo is shown only while the pointer is over its box.
        /// </summary>
        void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            pictureBox1.Image = logo;
        }
        void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            pictureBox1.Image = null;
        }

        #endregion

        #region Notify icon event handlers

        /// <summary>
        /// Left click toggles the window. Right click is left to the icon's own context menu, which
        /// only offers Exit.
        /// </summary>
        void notifyIcon1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Visible == true)
                {
                    Hide();
                }
                else
                {
                    Show();
                    Activate();
                }
            }
        }

        /// <summary>
        /// Game events may come from another thread; they are re-sent synchronously to the UI
        /// thread with Invoke before any drawing.
        /// </summary>
        private void game_StateChanged(object sender, BusinessLogic.ChangeGameEventArgs args)
        {
            if (InvokeRequired)
            {
                // If the control is on another thread this must be called through the invoke
                // mechanism
                Pragmatichess.BusinessLogic.ChangeGameEventHandler method = game_StateChanged;
                Invoke(method, sender, args);
                return;
            }

            DrawBoard();
            // Lets the new background paint before the Merlin animation, which may take time,
            // starts.
            Application.DoEvents();
            UpdateMerlin(args.ChangeGameReason);
        } 

        #endregion

        #region File menu event handlers

        void newChessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.NewGame();
        }

        void newChess960ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.NewChess960Game();
        }

        void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadGame();
        }

        void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveGame();
        }
        #endregion

        #region Edit menu event handlers

        /// <summary>
        /// Opens the user info dialog modally over this form.
        /// </summary>
        private void toolStripTextBoxPlayerEmail_Click(object sender, EventArgs e)
        {
            UserInfoForm form = new UserInfoForm();
            form.ShowDialog(this);
        }

        void copyGameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyGame();
        }

        void copyPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyPosition();
        } 

        private void pasteGameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteGame();
        }

        private void pastePositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PastePosition();
        }
        #endregion

        #region View menu event handlers

        void flipBoardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FlipBoard();
        }

        void d3dBoardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeBoard();
        }

        #endregion

        #region Actions menu handler

        /// <summary>
        /// The four replay handlers use the same history calls as the arrow, Home and End keys.
        /// </summary>
        private void goToFirstMoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.GotoFirstMove();
        }

        private void replayBackwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.GotoPreviousMove();
        }

        private void replayForwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.GotoNextMove();
        }

        private void goToLastMoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.GotoLastMove();
        }

        /// <summary>
        /// Castling is sent as a predefined move because dragging only makes normal moves.
        /// </summary>
        private void castlingOOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.HumanMove(Pragmatichess.BusinessLogic.Move.ShortCastling);
        }

        private void castlingOOOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.HumanMove(Pragmatichess.BusinessLogic.Move.LongCastling);
        }

        #endregion

        #region Help menu event hadlers

        /// <summary>
        /// Closing raises OnClosed, which saves the game and settings.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hides rather than minimizes; the tray icon brings the window back.
        /// </summary>
        private void minimizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ShowAboutBox();
        }

        // Сайт программы
        private void websiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(@"http://chess.boardgames.example/");
            }
            catch (System.ComponentModel.Win32Exception)
            { }
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // На разных языках по разному
                string helpPath = Configuration.LocalizationManager.PathForCurrentUICulture("pragmatichess.chm");
                if(!File.Exists(helpPath))
                {
                    helpPath = Path.Combine(Application.StartupPath, "pragmatichess.chm");
                }
                Process.Start(helpPath);
            }
            catch (System.ComponentModel.Win32Exception)
            { }            
        }

        private void wakeUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.Wakeup();
        }
        
        // Contact us by email
        private void emailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds a mailto link so the default mail program opens with the subject filled
                // in; a failure to start it is ignored.
                string url = string.Format("mailto:{0}?subject={1}", "support@boardgames.example", "Pragmatichess");
                Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception)
            { }
        }

        #endregion

        #region White menu event handlers

        /// <summary>
        /// Players are loaded by type name with empty properties; only UCI players get a value, the
        /// engine path.
        /// </summary>
        private void humanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.LoadWhitePlayer("HumanPlayer", "");
        }

        private void pragmaticToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.LoadWhitePlayer("PragmaticPlayer", "");
        }

        private void uCIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadEngine(true);
        }
        #endregion

        #region Black menu event handlers

        private void humanToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            chessApp.LoadBlackPlayer("HumanPlayer", "");
        }

        private void pragmaticToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            chessApp.LoadBlackPlayer("PragmaticPlayer", "");
        }

        private void uciToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            LoadEngine(false);
        }

        /// <summary>
        /// Listed under Black in the code, but it is reached from the Actions menu.
        /// </summary>
        private void switchSidesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.SwitchSides();
        }
        #endregion

        #region Level menu event handlers

        /// <summary>
        /// These indexes must stay aligned with menuItemLevels and timeControlLevels.
        /// </summary>
        private void easyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetLevel(0);
        }

        private void secondsPerMoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetLevel(1);
        }

        private void secondsPerMoveToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SetLevel(2);
        }

        private void secondsPerMoveToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            SetLevel(3);
        }

        #endregion

        #region ContextMenuStrip2

        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Dropdown open handlers
        /// <summary>
        /// Refreshed each time the submenu opens, so the checks reflect changes made by other paths
        /// such as switching sides.
        /// </summary>
        private void whiteToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            InitPlayerMenu(chessApp.WhitePlayer, 
                humanToolStripMenuItem, pragmaticToolStripMenuItem, 
                uCIToolStripMenuItem, emailPlayerToolStripMenuItem);
        }

        private void blackToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            InitPlayerMenu(chessApp.BlackPlayer, 
                humanToolStripMenuItem1, pragmaticToolStripMenuItem1, 
                uciToolStripMenuItem1, emailPlayerToolStripMenuItem1);
        }
        #endregion

        /// <summary>
        /// Toggles the assistant from the saved flag, which SetMerlin updates only on success.
        /// </summary>
        private void merlinToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            SetMerlin(!Config.ShowMerlin);
        }

        #region Email player
        private void emailPlayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            chessApp.LoadWhitePlayer("EmailPlayer", "");
        }

        private void emailPlayerToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            chessApp.LoadBlackPlayer("EmailPlayer", "");
        }

        #endregion
    }
}
