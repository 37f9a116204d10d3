/*
 * Shares one Config instance for the whole program. It loads the instance from config.xml in the
 * per-user local data folder on first use of the class, and falls back to defaults when loading
 * fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace Pragmatichess.Configuration
{
	internal static class ConfigHelper
	{
		public static readonly Config Config;
		public static readonly string FileName;

		static ConfigHelper()
		{
			FileName = Path.Combine(Application.LocalUserAppDataPath, @"config.xml");
			try
			{
				Config = (Config)SerializationHelper.Load(typeof(Config), FileName);
			}
			catch (Exception)
			{
				Config = new Config();
			}
		}

		/// <summary>
		/// Errors are only traced, so a failed save leaves the file unchanged without telling the
		/// user.
		/// </summary>
		public static void SaveConfig()
		{
			try
			{
				SerializationHelper.Save(Config, FileName);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
	}
}
