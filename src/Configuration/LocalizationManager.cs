#region Using directives

using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Pragmatichess.Configuration;

#endregion

namespace Pragmatichess.Configuration
{
	/// <summary>
	/// Handles localization for the application.
	/// </summary>
	public static class LocalizationManager
	{
		private static NameValueCollection _properties;

		/// <summary>
		/// Initializes the <see cref="LocalizationManager"/> class.
		/// </summary>
		static LocalizationManager()
		{
			// If the file is missing or unreadable, _properties stays null, so GetString returns
			// the English originals. Errors are only traced.
			try
			{
				string fileName = PathForCurrentUICulture("strings.txt");
				if (File.Exists(fileName))
				{
					_properties = IniHelper.Load(fileName);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Returns file name with path for current UI language and country.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>Fully qualified file name.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="fileName"/> is <b>null</b>.
		/// </exception>
		public static string PathForCurrentUICulture(string fileName)
		{
			// Only the two-letter language code selects the folder, for example "de\strings.txt",
			// and the country is ignored.
			return Path.Combine(Application.StartupPath,
				Path.Combine(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
				fileName));
		}

		/// <summary>
		/// Returns string for enum value according current culture.
		/// </summary>
		/// <param name="obj">Enum.</param>
		/// <returns>Enum string.</returns>
		public static string GetString(Enum obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			LocalizedAttribute attribute = GetLocalizedAttribute(obj);
			if (attribute == null)
			{
				return obj.ToString();
			}
			string original = attribute.Original;
			// An empty Original falls back to the enum member name.
			if (String.IsNullOrEmpty(original))
			{
				return obj.ToString();
			}
			if (_properties == null)
			{
				return original;
			}
			// An empty translation falls back to the English text.
			string localized = _properties[original];
			if (!String.IsNullOrEmpty(localized))
			{
				return localized;
			}
			return original;
		}

		private static LocalizedAttribute GetLocalizedAttribute(Enum obj)
		{
			string name = Enum.GetName(obj.GetType(), obj);
			FieldInfo fi = obj.GetType().GetField(name);
			if (fi == null)
			{
				return null;
			}
			return (LocalizedAttribute)Attribute.GetCustomAttribute(fi,
				typeof(LocalizedAttribute));
		}
	}
}
