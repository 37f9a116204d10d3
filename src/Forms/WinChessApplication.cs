/*
 * Extends ChessApplication with loading and saving games as FEN or PGN and with choosing players
 * by type name. PGN text becomes a game table through GameTableManagement. A single game is loaded
 * directly, while several are passed to the main form to choose from. Each player that loads
 * successfully is recorded in ConfigHelper.Config.
 */
#region Using directives

using System;
using System.Data;
using System.IO;
using Pragmatichess.BusinessLogic;
using Pragmatichess.BusinessLogic.Players;
using Pragmatichess.Forms;

#endregion

namespace Pragmatichess.Forms
{
	public class WinChessApplication : ChessApplication
	{
		private static readonly Random rnd = new Random();

		/// <summary>
		/// A White or Black tag containing '@' marks an email game. The side to move gets
		/// HumanPlayer and the other side gets EmailPlayer. Otherwise the current players stay as
		/// they are.
		/// </summary>
		public void LoadGame(DataRow dataRow)
		{
			Game g = GameTableManagement.CreateGame(dataRow);
			Game = g;
			if (g.Tags.White.IndexOf("@") >= 0 || g.Tags.Black.IndexOf("@") >= 0)
			{
				if (g.WhiteMove)
				{
					LoadWhitePlayer("HumanPlayer", String.Empty);
					LoadBlackPlayer("EmailPlayer", String.Empty);
				}
				else
				{
					LoadWhitePlayer("EmailPlayer", String.Empty);
					LoadBlackPlayer("HumanPlayer", String.Empty);
				}
			}
		}

		public void LoadGame(string fileName)
		{
			using (StreamReader tr = new StreamReader(fileName))
			{
				// Lowercasing makes '.FEN' and '.fen' equivalent. Any other extension leaves the
				// game unchanged.
				string extension = Path.GetExtension(fileName).ToLower();
				if (extension == ".fen")
				{
					// A FEN file may list several positions, one per line, and one non-empty line
					// is picked at random.
					string str = RandomString(tr);
					Board p = Board.Parse(str);
					Game = new Game(p);
				}
				else if (extension == ".pgn")
				{
					LoadPgn(tr);
				}
			}
		}

		public void SaveGame(string fileName)
		{
			using (StreamWriter tw = new StreamWriter(fileName))
			{
				// With any other extension the file is still created or emptied, but nothing is
				// written to it.
				string extension = Path.GetExtension(fileName).ToLower();
				if (extension == ".fen")
				{
					tw.Write(Game.CurrentPosition);
				}
				else if (extension == ".pgn")
				{
					SavePgn(tw);
				}
			}
		}

		public void LoadPgn(string pgn)
		{
			LoadPgn(new StringReader(pgn));
		}

		public void LoadFen(string fen)
		{
			Board p = Board.Parse(fen);
			Game = new Game(p);
		}

		/// <summary>
		/// Builds a one-row game table for the current game and returns its PGN text. SavePgn
		/// writes this result.
		/// </summary>
		public override string ToString()
		{
			DataTable dt = GameTableManagement.CreateGameTable();
			GameTableManagement.AddGame(dt, Game);
			string pgn = GameTableManagement.GetPgn(dt);
			return pgn;
		}

		public void LoadWhitePlayer(string playerType, string properties)
		{
			// The config is updated only when the player was created and initialised. On failure
			// the previous player and its settings remain.
			IPlayer p = CreatePlayer(playerType, properties);
			if (p != null)
			{
				WhitePlayer = p;
				Configuration.ConfigHelper.Config.WhitePlayer = playerType;
				Configuration.ConfigHelper.Config.WhitePlayerProperties = properties;
			}
		}

		public void LoadBlackPlayer(string playerType, string properties)
		{
			IPlayer p = CreatePlayer(playerType, properties);
			if (p != null)
			{
				BlackPlayer = p;
				Configuration.ConfigHelper.Config.BlackPlayer = playerType;
				Configuration.ConfigHelper.Config.BlackPlayerProperties = properties;
			}
		}

		/// <summary>
		/// Type names must match exactly, including case. Errors are shown to the user instead of
		/// being thrown, and the player that failed is not returned.
		/// </summary>
		private IPlayer CreatePlayer(string playerType, string properties)
		{
			// An unknown type name returns null without showing any message.
			IPlayer p = null;
			try
			{
				if (playerType == "UciPlayer")
				{
					p = new Pragmatichess.BusinessLogic.Players.UciPlayer();
				}
				else if (playerType == "HumanPlayer")
				{
					p = new Pragmatichess.BusinessLogic.Players.HumanPlayer();
				}
				else if (playerType == "PragmaticPlayer")
				{
					p = new Pragmatichess.BusinessLogic.Players.PragmaticPlayer();
				}
				else if (playerType == "EmailPlayer")
				{
					p = new Pragmatichess.BusinessLogic.Players.EmailPlayer();
				}
				if (p != null)
				{
					p.Init(properties);
				}
			}
			catch (Exception ex)
			{
				Program.ShowError("Loading player failed", ex);
				p = null;
			}
			return p;
		}

		private void LoadPgn(TextReader tr)
		{
			DataTable dt = GameTableManagement.LoadGameTable(tr);
			// An empty table loads nothing and keeps the current game.
			if (dt.Rows.Count == 0)
			{
				return;
			}
			if (dt.Rows.Count == 1)
			{
				LoadGame(dt.Rows[0]);
			}
			else if (dt.Rows.Count > 1)
			{
				Program.MainForm.ShowOpenGameForm(dt);
			}
		}

		private void SavePgn(TextWriter tw)
		{
			string pgn = this.ToString();
			tw.Write(pgn);
		}

		private static string RandomString(TextReader tr)
		{
			string result = String.Empty;
			int n = 0;
			string line;

			while ((line = tr.ReadLine()) != null)
			{
				if (line.Length == 0)
				{
					continue;
				}
				n++;
				if (rnd.Next(n) == 0)
				{
					result = line;
				}
			}
			return result;
		}
	}
}
