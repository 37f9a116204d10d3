/*
 * Shows modal OK-only message boxes captioned with the product name; ShowError uses the warning
 * icon and ShowInfo the information icon, each with the first button as default.
 */
using System.Windows.Forms;

namespace Pragmatichess
{
	class MessageBoxHelper
	{
		public const string ProductName = "Pragmatichess";

		#region ShowError(string message)

		public static void ShowError(string message)
		{
			MessageBox.Show(message,
				ProductName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button1);
		}

		#endregion

		#region ShowInfo(string message)

		public static void ShowInfo(string message)
		{
			MessageBox.Show(message,
				ProductName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1);
		}

		#endregion
	}
}
