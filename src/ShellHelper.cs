/*
 * Provides the OpenUrl call to which the help lookup passes the path of an existing help file.
 */
namespace Pragmatichess {
	class ShellHelper {
		/// <param name="url">The url to open.</param>
		public static void OpenUrl(string url) {
		}
	}
}
