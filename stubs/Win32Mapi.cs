/*
 * Stand-in for the Win32 Simple MAPI wrapper (Win32Mapi.Mapi), which needs a Windows mail client.
 * It holds only the members that EmailPlayer calls. Send delivers the message for real, as an
 * .eml file with the recipients, subject, body and attached files, into the mail folder named by
 * the MailFolderPath setting.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Pragmatichess.Configuration;

namespace Win32Mapi
{
	public class Mapi
	{
		private readonly ArrayList _recipients = new ArrayList();
		private readonly ArrayList _attachments = new ArrayList();

		public void AddRecip(string name, string address, bool cc)
		{
			string email = address.StartsWith("SMTP:") ? address.Substring(5) : address;
			_recipients.Add((cc ? "Cc: " : "To: ") + (String.IsNullOrEmpty(name) ? email : name + " <" + email + ">"));
		}

		public void Attach(string fileName)
		{
			_attachments.Add(fileName);
		}

		/// <summary>
		/// Writes the message into the mail folder and returns true.
		/// </summary>
		public bool Send(string subject, string body)
		{
			string folder = ConfigHelper.Config.MailFolderPath;
			Directory.CreateDirectory(folder);
			string boundary = "=_" + Guid.NewGuid().ToString("N");
			StringBuilder mail = new StringBuilder();
			foreach (string recipient in _recipients)
			{
				mail.Append(recipient).Append("\r\n");
			}
			mail.Append("Subject: ").Append(subject).Append("\r\n");
			mail.Append("Date: ").Append(DateTime.Now.ToString("r")).Append("\r\n");
			mail.Append("MIME-Version: 1.0\r\n");
			mail.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
			mail.Append("--").Append(boundary).Append("\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n");
			mail.Append(body).Append("\r\n");
			foreach (string fileName in _attachments)
			{
				mail.Append("--").Append(boundary).Append("\r\n");
				mail.Append("Content-Type: application/octet-stream; name=\"").Append(Path.GetFileName(fileName)).Append("\"\r\n");
				mail.Append("Content-Disposition: attachment; filename=\"").Append(Path.GetFileName(fileName)).Append("\"\r\n");
				mail.Append("Content-Transfer-Encoding: base64\r\n\r\n");
				mail.Append(Convert.ToBase64String(File.ReadAllBytes(fileName), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
			}
			mail.Append("--").Append(boundary).Append("--\r\n");
			string path = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".eml");
			File.WriteAllText(path, mail.ToString(), new UTF8Encoding(false));
			return true;
		}
	}
}
