/*
 * Reads key=value lines from a text file into a NameValueCollection, splitting at the first '='
 * and trimming both parts.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace Pragmatichess
{
	class IniHelper
	{
		public static void Load(string fileName, NameValueCollection properties)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				while (true)
				{
					string line = reader.ReadLine();
					if (line == null) break;
					
					int index = line.IndexOf('=');
					// Lines with no '=', or starting with one, are skipped, as are keys that are
					// empty after trimming; a later duplicate overwrites, e.g. a=1 then a=2 leaves
					// 2.
					if (index > 0)
					{
						string key = line.Substring(0, index).Trim();
						string val = line.Substring(index + 1, line.Length - (index + 1)).Trim();
						if (key.Length != 0)
						{
							properties[key] = val;
						}
					}
				}
			}
		}
	}
}
