/*
 * Loads bitmaps from the startup folder: the logo from its root and the two piece sheets from the
 * Pieces subfolder. Each call creates a new Bitmap for the caller to dispose.
 */
using System.Drawing;
using System.IO;

namespace Pragmatichess
{
	class ImageHelper
	{
		private static string PiecesFolder
		{
			get { return Path.Combine(Program.StartupPath, "Pieces"); }
		}

		private static Bitmap GetPieces(string name)
		{
			return new Bitmap(Path.Combine(PiecesFolder, name));
		}

		internal static Bitmap VeldevexLogo()
		{
			return new Bitmap(Path.Combine(Program.StartupPath, "veldevex.bmp"));
		}

		internal static Bitmap Figures240()
		{
			return GetPieces("default-240.png");
		}

		internal static Bitmap Figures480()
		{
			return GetPieces("default-480.png");
		}
	}
}
