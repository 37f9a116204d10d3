/*
 * Wraps a child process whose standard input and output are redirected, so a caller can send it
 * text lines and read its output lines. Start must be called before WriteLine or ReadLine.
 */
#region Using directives

using System;
using System.IO;
using System.Diagnostics;
using System.Text;

#endregion

namespace Pragmatichess.BusinessLogic.Players
{
	internal class ConsoleProcess : Process
	{
		public ConsoleProcess( string fileName )
		{
			if ( fileName == null )
			{
				throw new ArgumentNullException( "fileName" );
			}
			StartInfo.UseShellExecute = false;
			StartInfo.CreateNoWindow = true;
			StartInfo.RedirectStandardInput = true;
			StartInfo.RedirectStandardOutput = true;
			StartInfo.FileName = fileName;
			StartInfo.WorkingDirectory = Path.GetDirectoryName( fileName );
		}

		public new void Start()
		{
			base.Start();
			// StandardInput exists only after base.Start, and AutoFlush makes each WriteLine reach
			// the child process at once.
			StandardInput.AutoFlush = true;
		}

		public void WriteLine( string s )
		{
			StandardInput.WriteLine( s );
		}

		/// <summary>
		/// Reads raw bytes and casts each one to a char, so multi-byte text is not decoded. It
		/// stops at '\n' and drops control characters such as '\r'. At end of stream it returns the
		/// partial line if there is one, otherwise null.
		/// </summary>
		public string ReadLine()
		{
			StringBuilder line = new StringBuilder();
			while ( true )
			{
				int b = StandardOutput.BaseStream.ReadByte();
				if ( b == -1 )
				{
					if ( line.Length > 0 )
					{
						break;
					}
					return null;
				}
				char c = (char)b;
				if ( c == '\n' )
				{
					break;
				}
				if ( !Char.IsControl( c ) )
				{
					line.Append( c );
				}
			}
			return line.ToString();
		}
	}
}
