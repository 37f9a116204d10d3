/*
 * Holds the user settings that ConfigHelper loads and saves: which player type and properties play
 * each side, the user's name and e-mail, folder paths, the stored game text, board display options
 * and level. Field initializers supply the defaults used when no saved file can be read.
 */
using System;

namespace Pragmatichess.Configuration
{
	public class Config
	{
		public bool ShowMerlin;
		public string WhitePlayer = "HumanPlayer";
		public string WhitePlayerProperties = String.Empty;
		public string BlackPlayer = "PragmaticPlayer";
		public string BlackPlayerProperties = String.Empty;
		public string PlayerName = String.Empty;
		public string PlayerEmail = String.Empty;
		public string GameFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		/// <summary>
		/// Folder that the e-mail player's messages are delivered into.
		/// </summary>
		public string MailFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Mail");
		/// <summary>
		/// Default game text: a FEN tag header followed by "*".
		/// </summary>
		public string Pgn = "[FEN \"1q3r1k/6pp/8/4N3/8/1Q5P/6P1/7K w - - 0 1\"]\n*";
		public bool Board3D = true;
		public bool WhiteBottom = true;
		public int Level = 1;
	}
}
