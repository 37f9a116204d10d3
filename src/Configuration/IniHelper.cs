#region Using directives

using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

#endregion

namespace Pragmatichess.Configuration
{
	/// <summary>
	/// Loads and saves data in INI files.
	/// </summary>
	public static class IniHelper
	{
		/// <summary>
		/// Loads the INI file and returns its content as a collection.
		/// </summary>
		/// <param name="fileName">File name with path.</param>
		/// <returns><see cref="NameValueCollection"/></returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="fileName"/> is <b>null</b>.
		/// </exception>
		public static NameValueCollection Load(string fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			// The encoding is taken from a byte-order mark if present and is UTF-8 otherwise,
			// which matches what Save writes.
			using (StreamReader tr = new StreamReader(fileName))
			{
				NameValueCollection props = new NameValueCollection();
				while (true)
				{
					string line = tr.ReadLine();
					if (line == null)
					{
						break;
					}
					int index = line.IndexOf('=');
					// Lines without "=" or starting with it, such as section headers and comments,
					// are skipped.
					if (index <= 0)
					{
						continue;
					}
					string name = line.Substring(0, index).Trim();
					// The value is everything after the first "=", so "a = b=c" gives key "a" the
					// value "b=c".
					string value = line.Substring(index + 1, line.Length - index - 1).Trim();
					if (name.Length > 0)
					{
						// Keys are case-insensitive, and a later duplicate replaces the earlier
						// value.
						props[name] = value;
					}
				}
				return props;
			}
		}

		/// <summary>
		/// Saves properties in INI file.
		/// </summary>
		/// <param name="fileName">File name with path.</param>
		/// <param name="properties">Properties.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="fileName"/> or 
		/// <paramref name="properties"/> is <b>null</b>.
		/// </exception>
		public static void Save(string fileName,
			NameValueCollection properties)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			using (StreamWriter tw = new StreamWriter(fileName, false, Encoding.UTF8))
			{
				foreach (string name in properties.AllKeys)
				{
					// Written as "name = value", which Load trims back to the same pair.
					tw.WriteLine("{0} = {1}", name, properties[name]);
				}
			}
		}
	}
}
