/*
 * Supplies localized UI strings and help file paths. On first use, the static constructor loads
 * the strings.txt files from the Languages folder into one collection in a fixed order: the
 * culture-less file, then the parent culture's file, then the current UI culture's file. GetString
 * falls back to the enum member's name when no string is found. The params overload formats the
 * result with the current culture.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Pragmatichess {
	/// <summary>
	/// Lists string IDs.
	/// </summary>
	public enum StringId {
		GameMenuItemText,
		NewChessMenuItemText,
		NewChess960MenuItemText,
		OpenMenuItemText,
		SaveMenuItemText,
		ExitMenuItemText,
		ViewMenuItemText,
		FlipBoardMenuItemText,
		ActionsMenuItemText,
		WakeupMenuItemText,
		SwitchSidesMenuItemText,
		GotoFirstMoveMenuItemText,
		ReplayBackwardMenuItemText,
		ReplayForwardMenuItemText,
		GotoLastMoveMenuItemText,
		CastlingHSideMenuItemText,
		CastlingASideMenuItemText,
		OptionsMenuItemText,
		WhiteMenuItemText,
		BlackMenuItemText,
		HumanMenuItemText,
		PragmaticMenuItemText,
		NewcomerMenuItemText,
		SecondsPerMoveMenuItemText,
		LevelMenuItemText,
		CheckmateMessage,
		DrawMessage
	}

	/// <summary>
	/// Used to access string resources and help file.
	/// </summary>
	class Resources {
		#region Constructors

		/// <summary>
		/// Loads string resources for the current UI culture.
		/// </summary>
		static Resources() {
			try {
				// If loading fails, the collection stays null and every lookup returns its key
				// name.
				_dictionary = LoadDictionary(CultureInfo.CurrentUICulture);
			} catch (Exception) {
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Retrieves the value of the string resource corresponding
		/// to the specified string ID.
		/// </summary>
		/// <param name="stringId">The string ID to look up.</param>
		/// <returns>The value of the resource localized for the current UI culture.
		/// Returns string ID if resource is not defined.</returns>
		public static string GetString(StringId stringId) {
			// The enum member name is the lookup key, so renaming a StringId member means renaming
			// its key in every language file.
			string key = stringId.ToString();
			if (_dictionary != null) {
				// NameValueCollection returns null for a missing key, which sends the lookup to
				// the fallback below.
				string value = _dictionary[key];
				if (value != null) {
					return value;
				}
			}
			return key;
		}

		/// <summary>
		/// Retrieves the value of the string resource corresponding
		/// to the specified string ID.
		/// </summary>
		/// <param name="stringId">The string ID to look up. The value of the resource
		/// must be a format string.</param>
		/// <param name="args">An array of objects to format.</param>
		/// <returns>A copy of the value of the resource, formatted using
		/// <see cref="string.Format(string, object[])"/>.</returns>
		public static string GetString(StringId stringId, params object[] args) {
			string s = GetString(stringId);
			// The first overload never returns null. With no extra arguments, args is an empty
			// array rather than null, so the text still passes through string.Format.
			if (s != null && args != null) {
				return string.Format(CultureInfo.CurrentCulture, s, args);
			}
			return s;
		}

		/// <summary>
		/// Gets full path of help file.
		/// </summary>
		public static string HelpFileName(CultureInfo culture) {
			string directoryName = Path.Combine(Pragmatichess.Program.StartupPath, "Help");
			string fileName = ResourceFileName("help.html", culture);
			return Path.Combine(directoryName, fileName);
		}

		private static string LanguageFileName(CultureInfo culture) {
			string directoryName = Path.Combine(Pragmatichess.Program.StartupPath, "Languages");
			string fileName = ResourceFileName("strings.txt", culture);
			return Path.Combine(directoryName, fileName);
		}

		private static string ResourceFileName(string fileName, CultureInfo culture) {
			string without = Path.GetFileNameWithoutExtension(fileName);
			// The culture name goes between the base name and the extension, so help.html with
			// fr-FR gives help.fr-FR.html. A null culture leaves the name unchanged.
			string caption = culture != null ? "." + culture.Name : string.Empty;
			string ext = Path.GetExtension(fileName);
			return without + caption + ext;
		}

		#endregion

		#region Dictionary loading

		private static NameValueCollection LoadDictionary(CultureInfo culture) {
			NameValueCollection dictionary = new NameValueCollection();
			LoadDictionary(null, dictionary);
			// The parent of a specific culture is its neutral culture, so fr-FR gives fr.
			CultureInfo parentCulture = culture.Parent;
			if (parentCulture != null) {
				LoadDictionary(parentCulture, dictionary);
			}
			// The culture's own file is loaded last, after the culture-less and parent files.
			LoadDictionary(culture, dictionary);
			return dictionary;
		}

		private static void LoadDictionary(CultureInfo culture, NameValueCollection dictionary) {
			string fileName = LanguageFileName(culture);
			// Missing files are skipped, so any subset of the language files may be present.
			if (File.Exists(fileName)) {
				IniHelper.Load(fileName, dictionary);
			}
		}

		#endregion

		#region Fields

		// Dictionary containg localized strings.
		private static NameValueCollection _dictionary;

		#endregion
	}
}
