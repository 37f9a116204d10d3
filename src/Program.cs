/*
 * Starts the Windows Forms application and holds the single main form that other classes reach
 * through Program.MainForm. Main hooks two handlers for uncaught exceptions before creating that
 * form. The application-thread handler shows the error and exits, while the app-domain handler
 * only traces. The class also shows the About box and warning messages, and it traces each error
 * it reports.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace Pragmatichess
{
	static class Program
	{
		/// <summary>
		/// Stays null until Main creates the form, so MainForm must not be used before the message
		/// loop starts.
		/// </summary>
		static Forms.MainForm _mainForm;

		public static Forms.MainForm MainForm
		{
			get {return _mainForm;}
		}

		public static string StartupPath
		{
			get {return Application.StartupPath;}
		}

		[STAThread]
		static void Main()
		{
			try
			{
				AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
				Application.ThreadException += Application_ThreadException;

				// The UI culture is set to match the regional culture, so any culture-dependent
				// resources follow the user's format settings.
				Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

				Application.EnableVisualStyles();
				Application.DoEvents();

				_mainForm = new Forms.MainForm();
				Application.Run(_mainForm);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e);
				ShowError(e);
			}
		}

		public static void ShowAboutBox()
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				Version ver = Assembly.GetExecutingAssembly().GetName().Version;
				// Only major, minor and build are shown; the revision is left out.
				sw.WriteLine("Pragmatichess Version {0}.{1} Build {2}\t", ver.Major, ver.Minor, ver.Build);
				sw.WriteLine("Copyright © 2004-2006 Jordan Example. All rights reserved\t");

				MessageBox.Show(sw.ToString(), "About", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		public static void ShowError(Exception ex)
		{
			ShowError("Unexpected error", ex);
		}

		public static void ShowError(string msg, Exception ex)
		{
			Trace.WriteLine(ex);
			MessageBoxWarning(msg + Environment.NewLine + ex.ToString());
		}

		static void MessageBoxWarning(string msg)
		{
			MessageBox.Show(msg, "Pragmatichess", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Only traced, because the process may be ending and no window can be relied on.
			Trace.WriteLine(e.ExceptionObject);
		}

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Trace.WriteLine(e.Exception);
			MessageBox.Show("Fatal Error" + Environment.NewLine + e.Exception.ToString(), "Pragmatichess", MessageBoxButtons.OK, MessageBoxIcon.Error);
			// Any exception that reaches the UI thread ends the application after the message is
			// closed.
			Application.Exit();
		}
	}
}
