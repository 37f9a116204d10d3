/*
 * Turns the local player's turn into an outgoing e-mail, so the opponent's move is never computed
 * here. AsyncCogitate moves the call onto the main form's thread and then runs SendEmail.
 * SendEmail finds the sender address, asking for it once through UserInfoForm if needed. It then
 * builds a one-game table, puts the sender in the side that just moved, and writes the PGN text to
 * a temporary file. MapiSendMail sends that text as both the body and the attachment.
 */
using System;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using Pragmatichess.BusinessLogic;
using Pragmatichess.Configuration;
using Pragmatichess.Forms;

namespace Pragmatichess.BusinessLogic.Players
{
	internal class EmailPlayer : IPlayer
	{
		/// <summary>
		/// Used as the e-mail subject for every game sent.
		/// </summary>
		public static readonly string EmailEvent = "Email Chess Game";

		public string Name
		{
			get {return "EmailPlayer";}
		}

		/// <summary>
		/// Handlers are dropped rather than stored, so this player never raises a move back to the
		/// caller.
		/// </summary>
		public event MoveEventHandler MoveEvent
		{
			add {} remove {}
		}

		public event PlayerMovedEventHandler PlayerMoved
		{
			add {} remove {}
		}

		public void Init(string properties) {}

		public void AsyncCogitate(Game game, TimeControl timeControl)
		{
			if (game == null)
				throw new ArgumentNullException("game");

			// SendEmail may open a modal dialog, so the work is re-posted to the main form's
			// thread when called from another thread.
			if (Program.MainForm.InvokeRequired)
				Program.MainForm.BeginInvoke(new CogitateCallback(AsyncCogitate), new object[] {game, timeControl});
			else
				SendEmail(game);
		}

		public void CancelCogitate() {}

		public void ForceCogitate() {}

		public void Dispose() {}

		/// <summary>
		/// Returns "Name&lt;address&gt;" when a name is set, the bare address when the name is
		/// blank, and an empty string when no address is stored.
		/// </summary>
		string GetPlayerMail()
		{
			if (String.IsNullOrEmpty(Configuration.ConfigHelper.Config.PlayerEmail))
				return String.Empty;

			if (Configuration.ConfigHelper.Config.PlayerName.Trim().Length == 0)
				return Configuration.ConfigHelper.Config.PlayerEmail;

			return String.Format("{0}<{1}>", Configuration.ConfigHelper.Config.PlayerName, Configuration.ConfigHelper.Config.PlayerEmail);
		}

		void SendEmail(Game game)
		{
			string from = GetPlayerMail();
			// With no address on file, the user gets one chance to enter it; a cancelled dialog or
			// a still-empty address ends the send.
			if (String.IsNullOrEmpty(from))
			{
				UserInfoForm f = new UserInfoForm();
				if (f.ShowDialog() != DialogResult.OK)
					return;

				from = GetPlayerMail();
				if (String.IsNullOrEmpty(from))
					return;
			}

			DataTable table = GameTableManagement.CreateGameTable();
			DataRow dr = GameTableManagement.AddGame(table, game);

			string to = null;
			// With White to move, the opponent plays White and is the recipient, so the sender is
			// recorded as Black; otherwise the roles are swapped.
			if (game.WhiteMove)
			{
				to = (string)dr["White"];
				dr["Black"] = from;
			}
			else
			{
				dr["White"] = from;
				to = (string)dr["Black"];
			}

			string s = GameTableManagement.GetPgn(table);

			// The same temp file name is reused, so each send overwrites the previous attachment.
			string path = Path.Combine(Path.GetTempPath(), "game.pgn");
			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.Write(s);
			}

			MapiSendMail(to, EmailEvent, s, path);
		}

		void MapiSendMail(string recipient, string subject, string body, string attach)
		{
			// If the recipient text can't be parsed as an address, ma stays null and the message
			// is sent with no recipient added.
			MailAddress ma = null;
			try
			{
				ma = new MailAddress(recipient);
			}
			catch (FormatException) {}
			catch (ArgumentException) {}

			Win32Mapi.Mapi m = new Win32Mapi.Mapi();
			if (ma != null)
				m.AddRecip(ma.DisplayName, "SMTP:" + ma.Address, false);
			if (!String.IsNullOrEmpty(attach))
				m.Attach(attach);
			m.Send(subject, body);
		}
	}
}
