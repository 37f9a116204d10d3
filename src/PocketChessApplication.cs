/*
 * Runs the chess front end as a single static instance. Run creates it, loads saved settings,
 * shows the main window until it closes, then saves settings and disposes the instance. Opening a
 * file either reads one random line from a FEN file or parses a PGN file into tag sets. A lone
 * game loads directly, and several games bring up a picker dialog. Level writes through to Config
 * at once, while the game and player types are copied into Config only after the main window
 * closes. After each game change it announces checkmate or stalemate.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pragmatichess.BusinessLogic.Games;
using Pragmatichess.BusinessLogic.Players;

namespace Pragmatichess {
	class PocketChessApplication : ChessApplication {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PocketChessApplication"/> class.
		/// </summary>
		private PocketChessApplication() {
			// Level indexes this array, so valid levels are 0 to 3. Level 0 searches to a fixed
			// depth of 4, and levels 1 to 3 use fixed times of 3000, 10000 and 30000.
			_timeControlLevels = new TimeControl[] {
				TimeControl.CreateFixedDepth(4),
				TimeControl.CreateFixedTime(3000),
				TimeControl.CreateFixedTime(10000),
				TimeControl.CreateFixedTime(30000)
			};
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Shows help.
		/// </summary>
		public static void ShowHelp() {
			ShowHelp(CultureInfo.CurrentUICulture);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Loads game from file.
		/// </summary>
		public void OpenGame() {
			OpenFileDialog dialog = new OpenFileDialog();
			// A single filter entry covers both extensions, so PGN and FEN files are listed
			// together.
			dialog.Filter = "*.pgn; *.fen|*.pgn; *.fen";
			if (dialog.ShowDialog() == DialogResult.OK) {
				OpenGame(dialog.FileName);
			}
		}

		/// <summary>
		/// Saves game to file.
		/// </summary>
		public void SaveGame() {
			SaveFileDialog dialog = new SaveFileDialog();
			// These are two separate filter entries, but the format written depends on the
			// extension of the chosen file name, not on the selected entry.
			dialog.Filter = "*.pgn|*.pgn|*.fen|*.fen";
			if (dialog.ShowDialog() == DialogResult.OK) {
				SaveGame(dialog.FileName);
			}
		}

		/// <summary>
		/// Loads white player of specified type.
		/// </summary>
		/// <param name="playerType">Type of player to load.</param>
		public void LoadWhitePlayer(string playerType) {
			IPlayer player = CreatePlayer(playerType);
			// A null player, from an unknown type name or a failed creation, leaves the current
			// player unchanged.
			if (player != null) {
				WhitePlayer = player;
			}
		}

		/// <summary>
		/// Loads the white black player of specified type.
		/// </summary>
		/// <param name="playerType">Type of player to load.</param>
		public void LoadBlackPlayer(string playerType) {
			IPlayer player = CreatePlayer(playerType);
			if (player != null) {
				BlackPlayer = player;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Releases unmanaged resources and perform other cleanup operations before the
		/// <see cref="PocketChessApplication"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">Specifies whether to dispose only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			try {
				// _mainForm is still null if disposal happens before RunImpl has created the
				// window.
				if (disposing && _mainForm != null) {
					_mainForm.Dispose();
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Handles the <see cref="ChessApplication.GameChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnGameChanged(GameChangedEventArgs e) {
			base.OnGameChanged(e);
			Game game = Game;
			// Only checkmate and stalemate show a message, and stalemate uses the draw text. Any
			// other result shows nothing.
			switch (game.Result()) {
				case GameResult.Checkmate: {
						string msg = Resources.GetString(StringId.CheckmateMessage);
						MessageBoxHelper.ShowInfo(msg);
						break;
					}
				case GameResult.Stalemate: {
						string msg = Resources.GetString(StringId.DrawMessage);
						MessageBoxHelper.ShowInfo(msg);
						break;
					}
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Tries the help file for the exact culture, then its parent, then the culture-less file,
		/// and opens the first one that exists. If none exists, nothing happens. For example, de-AT
		/// checks help.de-AT.html, then help.de.html, then help.html.
		/// </summary>
		private static void ShowHelp(CultureInfo culture) {
			string fileName = Resources.HelpFileName(culture);
			if (File.Exists(fileName)) {
				ShellHelper.OpenUrl(fileName);
				return;
			}
			CultureInfo parentCulture = culture.Parent;
			if (parentCulture != null) {
				fileName = Resources.HelpFileName(parentCulture);
				if (File.Exists(fileName)) {
					ShellHelper.OpenUrl(fileName);
					return;
				}
			}
			fileName = Resources.HelpFileName(null);
			if (File.Exists(fileName)) {
				ShellHelper.OpenUrl(fileName);
				return;
			}
		}

		#endregion

		#region Application management

		public static PocketChessApplication Instance {
			get { return _pocketChessApplication; }
		}

		internal static void Run() {
			// The static field is assigned before RunImpl starts, so Instance is available to the
			// main window while it runs.
			using (_pocketChessApplication = new PocketChessApplication()) {
				_pocketChessApplication.RunImpl();
			}
		}

		private void RunImpl() {
			LoadSettings();

			_mainForm = new MainForm();
			// Application.Run blocks until the main form closes, so SaveSettings runs only after
			// the user exits.
			Application.Run(_mainForm);

			SaveSettings();
		}

		#endregion

		#region Settings loading and saving

		private void LoadSettings() {
			try {
				// A failure in any of these steps, such as a missing or unparsable saved game,
				// falls back to a new game. Steps completed before the failing one keep their
				// effect.
				LoadPgn(Config.Pgn);
				Level = Config.Level;
				LoadWhitePlayer(Config.WhitePlayer);
				LoadBlackPlayer(Config.BlackPlayer);
			} catch (Exception) {
				NewGame();
			}
		}

		private void SaveSettings() {
			Config.Pgn = Game.ToPgn();
			// Only the class name is stored, which is what PlayerFactory compares against on the
			// next start.
			Config.WhitePlayer = WhitePlayer.GetType().Name;
			Config.BlackPlayer = BlackPlayer.GetType().Name;
			ConfigHelper.SaveConfig();
		}

		#endregion

		#region Properties

		public int Level {
			get { return _level; }
			set {
				_level = value;
				// A value outside 0 to 3 throws here, after _level has already changed but before
				// Config is updated.
				TimeControl = _timeControlLevels[value];
				Config.Level = value;
			}
		}

		public static Config Config {
			get { return ConfigHelper.Config; }
		}

		#endregion

		#region Utility methods

		private void ShowOpenGameForm(PgnTags[] pgnTable) {
			OpenGameForm dialog = new OpenGameForm();
			try {
				dialog.SetGames(pgnTable);
				if (dialog.ShowDialog() == DialogResult.OK) {
					LoadPgn(dialog.SelectedGame);
				}
			} finally {
				// Dispose runs whether or not a game was chosen, and when loading it throws.
				dialog.Dispose();
			}
		}

		private void OpenGame(string fileName) {
			// Any exception from reading or parsing is swallowed, so a bad file shows no error and
			// leaves the current game in place.
			try {
				using (StreamReader sr = new StreamReader(fileName)) {
					// The extension is compared case-insensitively, so .PGN works too. A file with
					// any other extension is opened but nothing is loaded.
					string ext = Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture);
					if (ext == ".fen") {
						// A FEN file can hold one position per line, and one non-empty line is
						// picked at random.
						string fen = RandomHelper.RandomLine(sr);
						Game = Game.FromFen(fen);
					} else if (ext == ".pgn") {
						LoadPgn(sr);
					}
				}
			} catch (Exception) {
			}
		}

		private void SaveGame(string fileName) {
			try {
				// StreamWriter creates or overwrites the file before the extension is checked, so
				// an unrecognised extension leaves an empty file.
				using (StreamWriter sw = new StreamWriter(fileName)) {
					string ext = Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture);
					if (ext == ".fen") {
						// FEN stores only the current board without the move history, while PGN
						// stores the whole game.
						sw.Write(Game.CurrentBoard.ToFen());
					} else if (ext == ".pgn") {
						sw.Write(Game.ToPgn());
					}
				}
			} catch (Exception error) {
				MessageBoxHelper.ShowError("Saving game failed: " + error.ToString());
			}
		}

		private void LoadPgn(string pgn) {
			using (StringReader sr = new StringReader(pgn)) {
				LoadPgn(sr);
			}
		}

		private void LoadPgn(TextReader tr) {
			// An empty table loads nothing and keeps the current game.
			PgnTags[] pgnTable = PgnTagsManagement.LoadPgnTable(tr);
			if (pgnTable.Length == 1) {
				LoadPgn(pgnTable[0]);
			} else if (pgnTable.Length > 1) {
				ShowOpenGameForm(pgnTable);
			}
		}

		private void LoadPgn(PgnTags pgnTags) {
			Game = PgnTagsManagement.GameFromPgnTags(pgnTags);
		}

		private static IPlayer CreatePlayer(string playerType) {
			try {
				return PlayerFactory.CreatePlayer(playerType);
			} catch (Exception error) {
				MessageBoxHelper.ShowError("Loading player failed: " + error.ToString());
				return null;
			}
		}

		#endregion

		#region Instance fields

		// Main window of the application.
		private MainForm _mainForm;
		// Level of player's difficulty.
		private int _level;
		// Time control levels.
		private TimeControl[] _timeControlLevels;

		#endregion

		#region Static fields

		// Pocket Chess application.
		private static PocketChessApplication _pocketChessApplication;

		#endregion
	}
}
