/*
 * Lets the user pick one game from a file that holds several. SetGames fills a details-view list
 * with one row per PgnTags entry, numbered from 1, and each row keeps the PgnTags it shows.
 * Activating a row stores that row's tags, sets the dialog result to OK and closes the form. The
 * caller then reads SelectedGame. If the dialog closes any other way, the form never assigns
 * SelectedGame.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Pragmatichess.BusinessLogic.Games;

namespace Pragmatichess {
	/// <summary>
	/// Dialog window for the Open Game function.
	/// </summary>
	class OpenGameForm : Form {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenGameForm"/> class.
		/// </summary>
		public OpenGameForm() {
			Text = "Pragmatichess";
			ClientSize = new System.Drawing.Size(240, 268);
			Menu = new MainMenu();

			_listViewGames = CreateListView();
			_listViewGames.ItemActivate += new EventHandler(listViewGames_ItemActivate);
			// The list takes the 240 by 268 client size set above, so ClientSize must be assigned
			// before this line.
			_listViewGames.Size = ClientSize;
			_listViewGames.Parent = this;
		}

		private static ListView CreateListView() {
			ListView listViewGames = new ListView();
			listViewGames.View = View.Details;
			listViewGames.FullRowSelect = true;
			// The first column has an empty header and holds the row's order number, which
			// GameListViewItem sets as Text. The remaining seven headers must stay in the same
			// order as the SubItems added there.
			string[] headers = new string[] { string.Empty, "White",
				"Black", "Result", "Event", "Site", "Date", "Round" };
			for (int n = 0; n < headers.Length; n++) {
				ColumnHeader columnHeader = new ColumnHeader();
				columnHeader.Text = headers[n];
				// The number column is 20 pixels wide and every tag column is 60.
				columnHeader.Width = n == 0 ? 20 : 60;
				listViewGames.Columns.Add(columnHeader);
			}
			return listViewGames;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Sets the list of games displayed in this window.
		/// </summary>
		/// <param name="pgnTable">Games to display.</param>
		public void SetGames(PgnTags[] pgnTable) {
			// Clearing first means a second call replaces the rows instead of appending to them.
			_listViewGames.Items.Clear();
			for (int n = 0; n < pgnTable.Length; n++) {
				PgnTags pgnTags = pgnTable[n];
				// n + 1 makes the numbering one-based, so the third game in the array shows as 3.
				GameListViewItem item = new GameListViewItem(n + 1, pgnTags);
				_listViewGames.Items.Add(item);
			}
		}

		/// <summary>
		/// Sets the games of a game table; activating one loads it into the main window's game.
		/// </summary>
		public void SetGames(DataTable gameTable) {
			PgnTags[] pgnTable = new PgnTags[gameTable.Rows.Count];
			for (int n = 0; n < pgnTable.Length; n++) {
				pgnTable[n] = BusinessLogic.GameTableManagement.GetPgnTags(gameTable.Rows[n]);
			}
			SetGames(pgnTable);
			_gameTable = gameTable;
		}

		#endregion

		#region Control event handlers

		private void listViewGames_ItemActivate(object sender, EventArgs e) {
			// The count is checked before indexing, so an activation with nothing selected does
			// nothing. Otherwise only the first selected index is used.
			ListView.SelectedIndexCollection items = _listViewGames.SelectedIndices;
			if (items.Count > 0) {
				// The cast holds because SetGames adds only GameListViewItem rows.
				GameListViewItem item = (GameListViewItem) _listViewGames.Items[items[0]];
				_selectedGame = item.PgnTags;
				if (_gameTable != null) {
					Program.MainForm.ChessApplication.LoadGame(_gameTable.Rows[items[0]]);
				}
				DialogResult = DialogResult.OK;
				// Closed once the mouse event that activated the row has finished with the list.
				BeginInvoke(new MethodInvoker(Close));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the selected game.
		/// </summary>
		public PgnTags SelectedGame {
			get { return _selectedGame; }
		}

		#endregion

		#region Classes

		/// <summary>
		/// A list row that carries the PgnTags it was built from, so the activation handler can
		/// return the game's tags rather than the displayed text.
		/// </summary>
		class GameListViewItem : ListViewItem {
			#region Constructors

			public GameListViewItem(int orderNumber, PgnTags pgnTags)
				: base() {
				_pgnTags = pgnTags;
				// Invariant culture keeps the order number free of culture-specific formatting.
				Text = orderNumber.ToString(CultureInfo.InvariantCulture);
				SubItems.Add(pgnTags.White);
				SubItems.Add(pgnTags.Black);
				SubItems.Add(pgnTags.Result);
				SubItems.Add(pgnTags.Event);
				SubItems.Add(pgnTags.Site);
				SubItems.Add(pgnTags.Date);
				SubItems.Add(pgnTags.Round);
			}

			#endregion

			#region Properties

			public PgnTags PgnTags {
				get { return _pgnTags; }
			}

			#endregion

			#region Fields

			private PgnTags _pgnTags;

			#endregion
		}

		#endregion

		#region Fields

		private ListView _listViewGames;
		private PgnTags _selectedGame;
		private DataTable _gameTable;

		#endregion
	}
}
