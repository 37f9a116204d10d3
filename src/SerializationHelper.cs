/*
 * Copies an object's public fields to and from the flat XML format of XmlHelper, matching each
 * field to the element with the same name. Load creates the object through its parameterless
 * constructor and sets only the fields that have a value in the file, leaving the others at their
 * defaults. Save writes every public field as text.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;

namespace Pragmatichess {
	/// <summary>
	/// Provides simple serialization of objects.
	/// </summary>
	class SerializationHelper {
		/// <summary>
		/// Loads object of type <paramref name="type"/> from specified XML file.
		/// </summary>
		/// <param name="fileName">File to load object fields from.</param>
		/// <param name="type">Type of object to load.</param>
		/// <returns>Object of type <paramref name="type"/>.</returns>
		/// <exception cref="ArgumentNullException">Argument is null.</exception>
		public static object Load(string fileName, Type type) {
			if (fileName == null) {
				throw new ArgumentNullException("fileName");
			}
			if (type == null) {
				throw new ArgumentNullException("type");
			}
			NameValueCollection dictionary = new NameValueCollection();
			XmlHelper.Load(fileName, dictionary);
			object result = Activator.CreateInstance(type);
			// GetFields without binding flags returns the public instance and static fields.
			FieldInfo[] fields = type.GetFields();
			foreach (FieldInfo field in fields) {
				string name = field.Name;
				string value = dictionary[name];
				if (value != null) {
					// The text is converted to the field's type with the invariant culture, so "3"
					// becomes int 3 for an int field. A value that cannot be converted throws and
					// stops the load.
					object strobj = Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
					field.SetValue(result, strobj);
				}
			}
			return result;
		}

		/// <summary>
		/// Saves specified object to the XML file.
		/// </summary>
		/// <param name="fileName">File to save object fields to.</param>
		/// <param name="obj">Object to save.</param>
		/// <exception cref="ArgumentNullException">Argument is null.</exception>
		public static void Save(string fileName, object obj) {
			if (fileName == null) {
				throw new ArgumentNullException("fileName");
			}
			if (obj == null) {
				throw new ArgumentNullException("obj");
			}
			NameValueCollection dictionary = new NameValueCollection();
			FieldInfo[] fields = obj.GetType().GetFields();
			foreach (FieldInfo field in fields) {
				string name = field.Name;
				// A null field value is written as an empty string. The invariant culture matches
				// the one Load reads with.
				string value = Convert.ToString(field.GetValue(obj), CultureInfo.InvariantCulture);
				dictionary[name] = value;
			}
			XmlHelper.Save(fileName, dictionary);
		}
	}
}
