/*
 * Reads and writes flat settings files. Each direct child element of the root holds one setting,
 * named by the element and valued by its text. Load adds or replaces entries in the given
 * collection. Save writes every key of a collection under a configuration root element.
 */
using System.Collections.Specialized;
using System.Xml;

namespace Pragmatichess {
	/// <summary>
	/// Utility methods that simplify work with XML files.
	/// </summary>
	class XmlHelper {
		/// <summary>
		/// Loads settings from the specified file.
		/// </summary>
		/// <param name="fileName">File to load setting values from.</param>
		/// <param name="settings">Collection storing setting names and values.</param>
		public static void Load(string fileName, NameValueCollection settings) {
			XmlDocument document = new XmlDocument();
			// With no resolver, external references such as a DTD are not fetched while loading.
			document.XmlResolver = null;
			document.Load(fileName);
			// Only direct children are read, and non-element nodes such as comments are skipped. A
			// nested element's text becomes part of its parent's value.
			foreach (XmlNode childNode in document.DocumentElement.ChildNodes) {
				XmlElement element = childNode as XmlElement;
				if (element != null) {
					settings[element.Name] = element.InnerText;
				}
			}
		}

		/// <summary>
		/// Saves settings to the specified file.
		/// </summary>
		/// <param name="fileName">File to save setting values to.</param>
		/// <param name="settings">Collection storing setting names and values.</param>
		public static void Save(string fileName, NameValueCollection settings) {
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateXmlDeclaration("1.0", null, null));
			XmlElement root = document.CreateElement("configuration");
			document.AppendChild(root);
			foreach (string name in settings.Keys) {
				// Each key becomes an element name, so keys must be valid XML names or
				// CreateElement throws.
				XmlElement element = document.CreateElement(name);
				element.InnerText = settings[name];
				root.AppendChild(element);
			}
			document.Save(fileName);
		}
	}
}
