/*
 * Describes one file as a name, short name, extension, short description and raw bytes, which can
 * be loaded from disk, written into XML child elements and read back. Two writers exist: one
 * includes the bytes and one leaves them out, and both add a derived "length" element. FromXmlNode
 * reads back the five stored fields but not "length". ValueLength and HasValue are always
 * recomputed from Value.
 */
using System;
using System.IO;
using System.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Web;

namespace FenreTix.Classes.IO {
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_FileDescriptor : 
		MITEBEX_XmlSerializableDeserializable,
		MITEBEX_IHasName,
		MITEBEX_IHasShortName,
		MITEBEX_IHasShortDescription,
		MITEBEX_IHasValue<byte[]>
	{
		/// <summary>
		/// Each element name is used both when writing and in FromXmlNode. Changing one breaks
		/// reading of XML that was written earlier, including the "shorDescription" spelling.
		/// </summary>
		private const string _nameTagName = "name";
		private const string _shortNameTagName = "shortName";
		private const string _extensionTagName = "extension";
		private const string _shorDescriptionTagName = "shorDescription";
		private const string _valueTagName = "value";

		public MITEBEX_FileDescriptor() { }
		protected MITEBEX_FileDescriptor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
			base(info, context) { }

		public string Name { get; set; }
		public string ShortName { get; set; }
		public string Extension { get; set; }
		public string ShortDescription { get; set; }
		public byte[] Value { get; set; }

		/// <summary>
		/// A null Value counts as zero length.
		/// </summary>
		public long ValueLength {
			get {
				return (Value == null ? 0 : Value.Length);
			}
		}

		/// <summary>
		/// True only when Value is non-null and holds at least one byte.
		/// </summary>
		public bool HasValue {
			get {
				return (Value == null ? false : ValueLength > 0);
			}
		}

		/// <summary>
		/// Processes a filepath and returns a new MITEBEX_FileDescriptor having the Value (the actual file contents) and all file properties setted up.
		/// </summary>
		/// <param name="filePath">A non-empty, non-null and existing filepath.</param>
		/// <returns>A loaded MITEBEX_FileDescriptor or null if something went wrong.</returns>
		public static MITEBEX_FileDescriptor GetNewFileDescriptor(string filePath) {
			// File.Exists is false for a null, empty or missing path, and null is returned then.
			// Example: "C:\data\report.pdf" gives Name and ShortName "report.pdf" and Extension
			// ".pdf".
			if (File.Exists(filePath)) {
				MITEBEX_FileDescriptor fileDescriptor = new MITEBEX_FileDescriptor();
				FileInfo aFileInfo = new FileInfo(filePath);
				fileDescriptor.Extension = aFileInfo.Extension;
				fileDescriptor.Name = aFileInfo.Name;
				fileDescriptor.ShortName = aFileInfo.Name;
				fileDescriptor.ShortDescription = string.Empty;
				fileDescriptor.Value = MITEBEX_UtilsWeb.GetContentBytes(aFileInfo.FullName);
				return fileDescriptor;
			}

			return null;
		}

		/// <summary>
		/// The base data is written first, then the fields, with the byte array followed by its
		/// length.
		/// </summary>
		public override void SerializeIntoXmlNode(XmlNode parentNode) {
			base.SerializeIntoXmlNode(parentNode);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.Name, _nameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.ShortName, _shortNameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.Extension, _extensionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.ShortDescription, _shorDescriptionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_BytesArray(parentNode, this.Value, _valueTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_Int64(parentNode, this.ValueLength, "length", MITEBEX_TypeSerializationMode.DontSerialize);
		}

		/// <summary>
		/// Serializes this object into the given xml node but without value (i.e. 'value' content)
		/// </summary>
		public void SerializeIntoXmlNodeNoValue(XmlNode parentNode) {
			// Writes the same elements as the full serializer except the bytes. The length is
			// still written, so readers can see the size without the content.
			base.SerializeIntoXmlNode(parentNode);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.Name, _nameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.ShortName, _shortNameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.Extension, _extensionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.ShortDescription, _shorDescriptionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_Int64(parentNode, this.ValueLength, "length", MITEBEX_TypeSerializationMode.DontSerialize);
		}

		/// <summary>
		/// A null node throws. The "length" element is ignored here. With no value element, as in
		/// XML from ToXmlDomNoValue, Value gets the null default passed below.
		/// </summary>
		public override void FromXmlNode(XmlNode nodo) {
			if (nodo == null) throw new MITEBEX_ArgumentNullException(22222476, "nodo", "Unable to deserialize because the given xml node is null");

			Name = SerializationProcessor.FromParentXmlNode_String(nodo, _nameTagName, null);
			ShortName = SerializationProcessor.FromParentXmlNode_String(nodo, _shortNameTagName, null);
			Extension = SerializationProcessor.FromParentXmlNode_String(nodo, _extensionTagName, null);
			ShortDescription = SerializationProcessor.FromParentXmlNode_String(nodo, _shorDescriptionTagName, null);
			Value = SerializationProcessor.FromParentXmlNode_BytesArray(nodo, _valueTagName, null);
		}

		/// <summary>
		/// Converts this object into a XmlDocument but without value (i.e. 'value' content)
		/// </summary>
		/// <returns>The converted document</returns>
		public XmlDocument ToXmlDomNoValue() {
			// The root element takes its name from XmlNodeTagName, and the fields without the
			// bytes become its children.
			XmlDocument domParentDocument = new XmlDocument();
			domParentDocument.AppendChild(domParentDocument.CreateElement(XmlNodeTagName));
			this.SerializeIntoXmlNodeNoValue(domParentDocument.DocumentElement);
			return domParentDocument;
		}

		public override string ToString() {
			// Takes the first non-empty of Name, ShortName and ShortDescription, and appends the
			// description in parentheses unless it was the text chosen. Example: Name "a.txt" with
			// ShortDescription "notes" gives "a.txt (notes)".
			string t = MITEBEX_Utils.GetFirstNotEmptyAndNotNullString(this.Name, this.ShortName, this.ShortDescription);
			if (t != this.ShortDescription && this.ShortDescription.HasReadableContent()) t += " (" + this.ShortDescription + ")";
			return t;
		}
	}
}
