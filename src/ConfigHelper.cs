/*
 * Loads the shared Config once, in the static constructor, from user.config in the startup folder,
 * using defaults on any error; SaveConfig writes it back and ignores failures.
 */
using System;
using System.IO;

namespace Pragmatichess
{
	class ConfigHelper
	{
		public static readonly Config Config;

		static ConfigHelper()
		{
			try
			{
				_fileName = Path.Combine(Program.StartupPath, "user.config");
				Config = (Config) SerializationHelper.Load(_fileName, typeof(Config));
			}
			catch (Exception)
			{
				Config = new Config();
			}
		}

		public static void SaveConfig()
		{
			try
			{
				SerializationHelper.Save(_fileName, Config);
			}
			catch (Exception)
			{
			}
		}

		private static string _fileName;
	}
}
