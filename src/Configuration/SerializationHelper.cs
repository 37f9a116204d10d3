#region Using directives

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace Pragmatichess.Configuration
{
	/// <summary>
	/// Loads and saves data in XML format.
	/// </summary>
	public static class SerializationHelper
	{
		/// <summary>
		/// Deserializes the file to an object of
		/// the specified type.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="fileName">File name with path.</param>
		/// <returns>Deserialized object.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="type"/> or <paramref name="fileName"/>
		/// is <b>null</b>.
		/// </exception>
		public static object Load(Type type, string fileName)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			using (StreamReader reader = new StreamReader(fileName))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are skipped and no resolver is set, so reading never fetches external
				// entities or documents.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				using (XmlReader xmlReader = XmlReader.Create(reader, settings))
				{
					// The root element must match the given type, otherwise Deserialize throws
					// InvalidOperationException.
					XmlSerializer serializer = new XmlSerializer(type);
					object obj = serializer.Deserialize(xmlReader);
					return obj;
				}
			}
		}

		/// <summary>
		/// Serializes the specified object into the file.
		/// </summary>
		/// <param name="obj">Object for serialization.</param>
		/// <param name="fileName">File name with path.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="obj"/> or <paramref name="fileName"/> 
		/// is <b>null</b>.
		/// </exception>
		public static void Save(object obj, string fileName)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			// Overwrites any existing file and writes UTF-8.
			using (StreamWriter writer = new StreamWriter(fileName, false,
				Encoding.UTF8))
			{
				// The runtime type is serialized, so Load must be given that same type.
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				// A single empty namespace mapping leaves out the default xsi and xsd declarations
				// on the root element.
				XmlSerializerNamespaces names = new XmlSerializerNamespaces(
					new XmlQualifiedName[] { new XmlQualifiedName() });
				serializer.Serialize(writer, obj, names);
			}
		}
	}
}
