/*
 * Converts values to and from XML elements in an XmlDocument, and reads them back. Each serialize
 * method builds a child element named by tagName under a parent node. It fills the element with
 * text, an escaped CDATA section, an imported subtree or an object's own serialization, then
 * appends and returns it. Each FromParentXmlNode method finds the child by tag name, usually
 * returning the supplied default when it is absent, and decodes it with the reader paired to its
 * writer. Strings, for example, are escaped on write and unescaped on read. The obsolete
 * object-based methods pick a branch by runtime type, while the typed methods each handle one
 * type; all share one singleton and a fixed en-US culture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{
	/// <summary>
	/// Serializes values into xml nodes and deserializes them back
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_XmlSerializerDeserializer : MITEBEX_IXmlSerializerDeserializer, MITEBEX_IXmlSerializer, MITEBEX_IXmlDeserializer
	{
		/// <summary>
		/// Name of the attribute that AddType writes to record a value's type, unless the mode is
		/// DontSerialize.
		/// </summary>
		private const string _typeTagName = "type";
		/// <summary>
		/// Child element names under which a key/value pair is written and read back.
		/// </summary>
		private const string _keyTagName = "key";
		private const string _valueTagName = "value";
		/// <summary>
		/// Also used as a prefix test on Type.Name, which for the generic pair is "KeyValuePair`2",
		/// to send pairs to their own branch.
		/// </summary>
		private const string _keyValuePairTagName = "KeyValuePair";

		/// <summary>
		/// Fixed culture for writing double, float and decimal, so the text does not follow the
		/// thread culture; 0.25 is always written "0.25", never "0,25".
		/// </summary>
		private static readonly CultureInfo _serializerCI = new CultureInfo("en-US");
		/// <summary>
		/// The only instance, since the constructor is private; the class holds no instance fields,
		/// so every caller shares this object.
		/// </summary>
		private static readonly MITEBEX_XmlSerializerDeserializer _instance = new MITEBEX_XmlSerializerDeserializer();

		private MITEBEX_XmlSerializerDeserializer()
		{
		}

		public static MITEBEX_XmlSerializerDeserializer Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Lets callers read back the attribute that AddType adds to serialized elements.
		/// </summary>
		public string TypeTagName
		{
			get { return _typeTagName; }
		}

		#region Serialization

		/// <summary>
		/// Bytes are stored as Base64 text inside the string CDATA path;
		/// FromParentXmlNode_BytesArray reverses this with Convert.FromBase64String.
		/// </summary>
		public XmlNode SerializeIntoXmlNode_BytesArray(XmlNode parentNode, byte[] ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			string base64 = ogg != null ? Convert.ToBase64String(ogg) : null;
			return SerializeIntoXmlNode_String(parentNode, base64, tagName, typeSerializationMode);
		}

		/// <summary>
		/// The text is escaped before it goes into the CDATA section, and FromXmlNode_String
		/// applies the matching unescape, so the two helpers must stay paired.
		/// </summary>
		public XmlNode SerializeIntoXmlNode_String(XmlNode parentNode, string ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlDocument document = GetOwnerDocument(parentNode);
			XmlNode newNode = document.CreateNode(XmlNodeType.Element, tagName, string.Empty);
			string escaped = MITEBEX_Utils.SafeCastToString(MITEBEX_UtilsXml.EscapeStringForCDATA(ogg));
			XmlNode cdata = document.CreateCDataSection(escaped);
			newNode.AppendChild(cdata);
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Int32(XmlNode parentNode, int ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			newNode.InnerText = ogg.ToString();
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Int64(XmlNode parentNode, long ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			newNode.InnerText = ogg.ToString();
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Double(XmlNode parentNode, double ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			newNode.InnerText = ogg.ToString(_serializerCI);
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Float(XmlNode parentNode, float ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			newNode.InnerText = ogg.ToString(_serializerCI);
			parentNode.AppendChild(newNode);
			return newNode;
		}

		/// <summary>
		/// XmlSerializer writes into a separate document first; the empty prefix/namespace mapping
		/// keeps the xsi and xsd declarations off its root. That root is then imported under
		/// tagName, and FromParentXmlNode_Legacy reads it back from the element's first child.
		/// </summary>
		public XmlNode SerializeIntoXmlNode_Legacy<T>(XmlNode parentNode, T ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlDocument embedded = new XmlDocument();
			using (XmlWriter writer = embedded.CreateNavigator().AppendChild())
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
				namespaces.Add("", "");
				serializer.Serialize(writer, ogg, namespaces);
			}
			return SerializeIntoXmlNode_EmbeddedXmlDocumentRoot(parentNode, embedded, tagName, typeSerializationMode);
		}

		/// <summary>
		/// A null object still produces an empty element, so the tag is present on read.
		/// </summary>
		public XmlNode SerializeIntoXmlNode_IXmlSerializable(XmlNode parentNode, MITEBEX_IXmlSerializable ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			if (ogg != null)
				ogg.SerializeIntoXmlNode(newNode);
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Decimal(XmlNode parentNode, decimal ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			newNode.InnerText = ogg.ToString(_serializerCI);
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Bool(XmlNode parentNode, bool ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			// Booleans are written as "1" or "0" and read back through SafeCastToBool.
			newNode.InnerText = ogg ? "1" : "0";
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_Char(XmlNode parentNode, char ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			// A char travels as a one-character CDATA string; FromParentXmlNode_Char takes the
			// first character of the unescaped text.
			return SerializeIntoXmlNode_String(parentNode, ogg.ToString(), tagName, typeSerializationMode);
		}

		public XmlNode SerializeIntoXmlNode_Version(XmlNode parentNode, Version ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			if (ogg != null)
				newNode.InnerText = ogg.ToString();
			else
				newNode.InnerText = new Version().ToString();
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode_StringList(XmlNode parentNode, List<string> ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			// A null list takes the IXmlSerializable path with null, giving an empty element.
			MITEBEX_IXmlSerializable list = ogg == null ? null : new MITEBEX_XmlSerializableStringList(ogg);
			return SerializeIntoXmlNode_IXmlSerializable(parentNode, list, tagName, typeSerializationMode);
		}

		public XmlNode SerializeIntoXmlNode_DateTime(XmlNode parentNode, DateTime ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			MITEBEX_XmlSerializableDeserializableSmartDate smartDate = new MITEBEX_XmlSerializableDeserializableSmartDate(ogg);
			// Dates are wrapped in the smart date object, and the type attribute is forced off
			// whatever mode the caller passed.
			return SerializeIntoXmlNode_IXmlSerializable(parentNode, smartDate, tagName, MITEBEX_TypeSerializationMode.DontSerialize);
		}

		public XmlNode SerializeIntoXmlNode_EmbeddedXmlDocumentRoot(XmlNode parentNode, XmlDocument ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			XmlNode newNode = GetNewNode(parentNode, tagName);
			if (ogg != null && ogg.DocumentElement != null)
			{
				// The root must be imported into the parent's document, because
				// XmlNode.AppendChild rejects nodes created by a different document.
				XmlNode imported = parentNode.OwnerDocument.ImportNode(ogg.DocumentElement, true);
				newNode.AppendChild(imported);
			}
			parentNode.AppendChild(newNode);
			return newNode;
		}

		private static XmlDocument GetOwnerDocument(XmlNode parentNode)
		{
			// An XmlDocument has no OwnerDocument, so when the parent is the document itself it is
			// used directly.
			XmlDocument document = parentNode as XmlDocument;
			return document ?? parentNode.OwnerDocument;
		}

		private static XmlNode GetNewNode(XmlNode parentNode, string tagName)
		{
			return GetOwnerDocument(parentNode).CreateNode(XmlNodeType.Element, tagName, string.Empty);
		}

		/// <summary>
		/// Dispatches by runtime type. The branches are tested in order, so an object implementing
		/// MITEBEX_IXmlSerializable uses its own serialization even if it also matches a later
		/// branch. The string and Version branches return the element built by the method they
		/// delegate to, and the DateTime branch returns the one built by the re-entered call, so
		/// the element prepared below with its type attribute is not the one they append.
		/// </summary>
		[Obsolete("This method is obsolete. Use a strong-typed alternative instead")]
		public XmlNode SerializeIntoXmlNode(XmlNode parentNode, object ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			if (parentNode == null)
				throw new MITEBEX_ArgumentNullException(589L, "parentNode", "Cannot add a node to a null parent");
			if (string.IsNullOrEmpty(tagName))
				throw new MITEBEX_ArgumentException(590L, "Cannot add a node to a parent without a valid tag name", "tagName");
			// Null writes nothing at all and returns null, unlike the typed methods, which emit an
			// empty element.
			if (ogg == null)
				return null;

			Type type = ogg.GetType();
			XmlDocument document = GetOwnerDocument(parentNode);
			XmlNode newNode = document.CreateNode(XmlNodeType.Element, tagName, string.Empty);
			// The type attribute goes on before any branch runs, so it sits on every element this
			// method itself appends.
			AddType(newNode, type, typeSerializationMode);

			if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(ogg, typeof(MITEBEX_IXmlSerializable)))
			{
				((MITEBEX_IXmlSerializable)ogg).SerializeIntoXmlNode(newNode);
				parentNode.AppendChild(newNode);
				return newNode;
			}

			if (ogg is string)
				return SerializeIntoXmlNode_String(parentNode, (string)ogg, tagName, typeSerializationMode);

			// String pairs get their CDATA children built directly; any other pair is read by
			// reflection and each part is serialized recursively.
			if (type.IsGenericType && type.Name.StartsWith(_keyValuePairTagName))
			{
				if (ogg is KeyValuePair<string, string>)
					return SerializeIntoXmlNode_KeyValuePairStringString(parentNode, ogg, document, newNode);
				return SerializeIntoXmlNode_KeyValuePair(parentNode, ogg, newNode);
			}

			if (ogg is Color)
			{
				// The colour is stored as its signed ARGB integer; opaque red, 0xFFFF0000, is
				// written as -65536.
				newNode.InnerText = ((Color)ogg).ToArgb().ToString();
				parentNode.AppendChild(newNode);
				return newNode;
			}

			if (ogg is Uri)
			{
				newNode.InnerText = ogg.ToString();
				parentNode.AppendChild(newNode);
				return newNode;
			}

			if (ogg is Version)
				return SerializeIntoXmlNode_Version(parentNode, (Version)ogg, tagName, typeSerializationMode);

			if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(ogg, typeof(XmlNode)))
			{
				XmlNode imported;
				// For a whole document only its root element is imported; any other node is
				// deep-copied as is.
				if (ogg is XmlDocument)
					imported = newNode.OwnerDocument.ImportNode(((XmlDocument)ogg).DocumentElement, true);
				else
					imported = newNode.OwnerDocument.ImportNode((XmlNode)ogg, true);
				newNode.AppendChild(imported);
				parentNode.AppendChild(newNode);
				return newNode;
			}

			if (ogg is DateTime)
			{
				MITEBEX_XmlSerializableDeserializableSmartDate smartDate = new MITEBEX_XmlSerializableDeserializableSmartDate((DateTime)ogg);
				// Re-enters this method with the wrapper object and no type attribute.
				return SerializeIntoXmlNode(parentNode, smartDate, tagName, MITEBEX_TypeSerializationMode.DontSerialize);
			}

			// Fallback for every other type, enums and integers included: whatever ToString
			// returns becomes the element text.
			newNode.InnerText = ogg.ToString();
			parentNode.AppendChild(newNode);
			return newNode;
		}

		public XmlNode SerializeIntoXmlNode<T>(XmlNode parentNode, T ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			// Boxes the value so value types reach the object-based dispatcher.
			return SerializeIntoXmlNode(parentNode, (object)ogg, tagName, typeSerializationMode);
		}

		/// <summary>
		/// Adds the type attribute. ClassAssemblyQualifiedName gives the FullName plus the
		/// assembly's simple name, without the version, culture and key token that
		/// AssemblyQualifiedName includes. A mode outside the listed cases throws.
		/// </summary>
		private static void AddType(XmlNode newNode, Type type, MITEBEX_TypeSerializationMode typeSerializationMode)
		{
			if (typeSerializationMode == MITEBEX_TypeSerializationMode.DontSerialize)
				return;

			XmlAttribute typeAttribute = newNode.OwnerDocument.CreateAttribute(_typeTagName);
			string typeName;
			switch (typeSerializationMode)
			{
				case MITEBEX_TypeSerializationMode.Name:
					typeName = type.Name;
					break;
				case MITEBEX_TypeSerializationMode.FullName:
					typeName = type.FullName;
					break;
				case MITEBEX_TypeSerializationMode.AssemblyQualifiedName:
					typeName = type.AssemblyQualifiedName;
					break;
				case MITEBEX_TypeSerializationMode.ClassAssemblyQualifiedName:
					typeName = type.FullName + ", " + type.Assembly.GetName().Name;
					break;
				default:
					throw new MITEBEX_InvalidOperationException(1262L, "Unsupported type serialization mode " + typeSerializationMode);
			}
			typeAttribute.InnerText = typeName;
			newNode.Attributes.Append(typeAttribute);
		}

		/// <summary>
		/// Key and value are written as child elements without type attributes; if either is null
		/// the whole pair is rejected with an exception.
		/// </summary>
		private XmlNode SerializeIntoXmlNode_KeyValuePair(XmlNode parentNode, object ogg, XmlNode newNode)
		{
			object keyObj = null;
			object valueObj = null;
			GetKeyValuePairValues(ogg, ref keyObj, ref valueObj);
			if (keyObj != null && valueObj != null)
			{
				SerializeIntoXmlNode(newNode, keyObj, _keyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
				SerializeIntoXmlNode(newNode, valueObj, _valueTagName, MITEBEX_TypeSerializationMode.DontSerialize);
				parentNode.AppendChild(newNode);
				return newNode;
			}
			throw new MITEBEX_InvalidOperationException(591L, "Cannot serialize the current object cause it's a KeyValuePair with null values " + ogg);
		}

		/// <summary>
		/// Reads the Key and Value properties by name through reflection and stops once both are
		/// found. If the loop ends with fewer than two matches, it throws rather than leave either
		/// output unset.
		/// </summary>
		private static void GetKeyValuePairValues(object ogg, ref object keyPropertyObj, ref object valuePropertyObj)
		{
			PropertyInfo[] properties = ogg.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);
			int found = 0;
			foreach (PropertyInfo property in properties)
			{
				switch (property.Name)
				{
					case "Key":
						keyPropertyObj = property.GetValue(ogg, null);
						found++;
						break;
					case "Value":
						valuePropertyObj = property.GetValue(ogg, null);
						found++;
						break;
				}
				if (found == 2)
					return;
			}
			throw new MITEBEX_InvalidOperationException(592L, "Cannot get the current Key/Value properties cause they wheren't correctly resolved in the object: " + ogg);
		}

		/// <summary>
		/// Key and value go straight into CDATA without the escaping used by
		/// SerializeIntoXmlNode_String. The string-pair reader in FromXmlNode likewise reads them
		/// without unescaping, so the two sides match.
		/// </summary>
		private static XmlNode SerializeIntoXmlNode_KeyValuePairStringString(XmlNode parentNode, object ogg, XmlDocument ownerDocument, XmlNode newNode)
		{
			KeyValuePair<string, string> pair = (KeyValuePair<string, string>)ogg;

			XmlNode keyCData = ownerDocument.CreateCDataSection(pair.Key);
			XmlNode keyNode = ownerDocument.CreateNode(XmlNodeType.Element, _keyTagName, string.Empty);
			keyNode.AppendChild(keyCData);
			newNode.AppendChild(keyNode);

			XmlNode valueCData = ownerDocument.CreateCDataSection(pair.Value);
			XmlNode valueNode = ownerDocument.CreateNode(XmlNodeType.Element, _valueTagName, string.Empty);
			valueNode.AppendChild(valueCData);
			newNode.AppendChild(valueNode);

			parentNode.AppendChild(newNode);
			return newNode;
		}

		#endregion

		#region Deserialization

		/// <summary>
		/// The ogg argument is a template whose runtime type picks the branch. Deserializable
		/// objects are filled in place and returned, while other types return a new value built
		/// from the node. The two null-template messages differ only in whether the node's XPath
		/// can be shown.
		/// </summary>
		[Obsolete("This method is obsolete. Use a strong-typed alternative instead")]
		public T FromXmlNode<T>(XmlNode nodo, T ogg)
		{
			if (ogg == null)
			{
				if (nodo == null)
					throw new MITEBEX_ArgumentNullException(9593L, "ogg", "Object instance of type " + typeof(T) + " is null. Cannot execute deserialization");
				throw new MITEBEX_ArgumentNullException(8593L, "ogg", "Object instance of type " + typeof(T) + " from xml node \"" + MITEBEX_UtilsXml.GetNodeXPath(nodo) + "\" is null. Cannot execute deserialization");
			}
			if (nodo == null)
				throw new MITEBEX_ArgumentNullException(594L, "nodo", "Object xml node for instance '" + ogg + "' of type " + typeof(T) + " is null. Cannot execute deserialization");

			Type type = ogg.GetType();

			if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(ogg, typeof(MITEBEX_IXmlDeserializable)))
			{
				((MITEBEX_IXmlDeserializable)(object)ogg).FromXmlNode(nodo);
				return ogg;
			}

			// A fresh list is built and returned; the instance passed in is not filled.
			if ((object)ogg is List<string> || (object)ogg is MITEBEX_XmlSerializableStringList)
			{
				MITEBEX_XmlSerializableStringList list = new MITEBEX_XmlSerializableStringList();
				list.FromXmlNode(nodo);
				return (T)(object)list.ToList();
			}

			// For generic pairs, the existing key and value serve as templates for recursive
			// reads, so both must be non-null. The pair is rebuilt through the constructor whose
			// parameter types match the runtime types of the results.
			if (type.IsGenericType && type.Name.StartsWith(_keyValuePairTagName))
			{
				if ((object)ogg is KeyValuePair<string, string>)
					return (T)(object)new KeyValuePair<string, string>(MITEBEX_Utils.SafeCastToString(nodo[_keyTagName]), MITEBEX_Utils.SafeCastToString(nodo[_valueTagName]));

				object keyObj = null;
				object valueObj = null;
				GetKeyValuePairValues(ogg, ref keyObj, ref valueObj);
				keyObj = FromXmlNode<object>(nodo[_keyTagName], keyObj);
				valueObj = FromXmlNode<object>(nodo[_valueTagName], valueObj);
				ConstructorInfo constructor = type.GetConstructor(new Type[] { keyObj.GetType(), valueObj.GetType() });
				return (T)constructor.Invoke(new object[] { keyObj, valueObj });
			}

			// In the primitive branches below, unreadable text falls back to the value passed to
			// the helper: false, 0, or '@' for char.
			if (type == typeof(bool))
				return (T)(object)MITEBEX_Utils.SafeCastToBool(nodo, false);
			if (type == typeof(byte))
				return (T)(object)(byte)MITEBEX_Utils.SafeCastToInt32(nodo, 0);
			if (type == typeof(sbyte))
				return (T)(object)(sbyte)MITEBEX_Utils.SafeCastToInt32(nodo, 0);
			if (type == typeof(char))
				return (T)(object)MITEBEX_Utils.SafeCastToChar(nodo, '@');
			if (type == typeof(float))
				return (T)(object)MITEBEX_Utils.SafeCastToFloat(nodo, 0f);
			if (type == typeof(double))
				return (T)(object)MITEBEX_Utils.SafeCastToDouble(nodo, 0d);
			if (type == typeof(long))
				return (T)(object)MITEBEX_Utils.SafeCastToLong(nodo, 0L);
			if (type == typeof(long) || type == typeof(ulong))
				return (T)(object)(ulong)MITEBEX_Utils.SafeCastToLong(nodo, 0L);
			// The long and ulong tests here never match, since both types return above; short,
			// ushort and int are read as Int32, uint as Int64, and converted to the target type.
			if (type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
				return (T)Convert.ChangeType(type == typeof(uint) ? FromXmlNode_Int64(nodo) : FromXmlNode_Int32(nodo), type);
			// Strings are unescaped, matching the escaping done by SerializeIntoXmlNode_String.
			if (type == typeof(string))
				return (T)(object)FromXmlNode_String(nodo);
			if (type == typeof(DateTime))
				return (T)(object)FromXmlNode_DateTime(nodo);

			if (type == typeof(Color))
			{
				try
				{
					// Any failure while building the colour is rethrown as an argument exception
					// carrying the original as inner exception.
					return (T)(object)Color.FromArgb(MITEBEX_Utils.SafeCastToInt32(nodo, 0));
				}
				catch (Exception ex)
				{
					throw new MITEBEX_ArgumentException(595L, "Unable to parse Color ARGB value !", ex);
				}
			}

			if (type == typeof(Uri))
			{
				// Text that fails IsWellFormedUriString gives default(T), which is null for Uri.
				string uriText = MITEBEX_Utils.SafeCastToString(nodo);
				if (Uri.IsWellFormedUriString(uriText, UriKind.RelativeOrAbsolute))
					return (T)(object)new Uri(uriText);
				return default(T);
			}

			if (type == typeof(Version))
				return (T)(object)FromXmlNode_Version(nodo);

			if (type == typeof(TimeSpan))
				return (T)(object)MITEBEX_Utils.getTimeSpanDefaultSeNulloONonValido(nodo, TimeSpan.MinValue);

			if (type.IsEnum)
			{
				try
				{
					// Enums are parsed from the element text; any parse failure is wrapped in a
					// deserialization exception.
					return (T)MITEBEX_UtilsEnum.Parse(type, MITEBEX_Utils.SafeCastToString(nodo));
				}
				catch (Exception ex)
				{
					throw new MITEBEX_DeserializationException(1123L, "Unable to parse enum object !", ex);
				}
			}

			if (MITEBEX_UtilsReflection.IsTypeDerivedFromType(type, typeof(XmlNode)))
			{
				// A document template has its content replaced by the imported first child,
				// mirroring how the serializer nests the root inside the tag element. Other node
				// types return that first child directly, still owned by the source document.
				if (type == typeof(XmlDocument))
				{
					XmlDocument document = (XmlDocument)(object)ogg;
					XmlNode imported = document.ImportNode(nodo.FirstChild, true);
					document.RemoveAll();
					document.AppendChild(imported);
					return ogg;
				}
				return (T)(object)nodo.FirstChild;
			}

			// Types no branch recognises yield default(T) without an error.
			return default(T);
		}

		[Obsolete("This method is obsolete. Use a strong-typed alternative instead")]
		public T FromParentXmlNode<T>(XmlNode parentNode, T ogg, string tagName)
		{
			// When the child is missing, enums return the template unchanged, while every other
			// type throws.
			CheckParameters(parentNode, ogg, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
			{
				if (typeof(T).IsEnum)
					return ogg;
				throw new MITEBEX_DeserializationException(1125L, "Unable to deserialize the object instance '" + ogg + "' of type " + ogg.GetType() + " because the xml node '" + parentNode.Name + "' doesn't contain a child node named '" + tagName + "'");
			}
			return FromXmlNode(node, ogg);
		}

		/// <summary>
		/// A null default returns default(T) before any parameter check. A text first child is
		/// treated as an XML string and parsed as UTF-8, while an element child is read through
		/// FromXmlNode. Text that HasReadableContent rejects leaves defVal as it was.
		/// </summary>
		public T FromParentXmlNode_IXmlDeserializable<T>(XmlNode parentNode, string tagName, T defVal) where T : MITEBEX_IXmlDeserializable
		{
			if (defVal == null)
				return default(T);

			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;

			if (node.FirstChild != null && node.FirstChild.NodeType == XmlNodeType.Text)
			{
				if (MITEBEX_Utils.HasReadableContent(node.InnerText))
					defVal.FromXmlString(node.InnerText, MITEBEX_EncodingXml.UTF8);
			}
			else
			{
				defVal.FromXmlNode(node);
			}
			return defVal;
		}

		public XmlNode FromParentXmlNode_XmlNode(XmlNode parentNode, string tagName, XmlNode defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			// Mirrors the XmlNode branch of FromXmlNode, with defVal's runtime type choosing
			// between refilling a document and returning the first child.
			if (defVal.GetType() == typeof(XmlDocument))
			{
				XmlDocument document = (XmlDocument)defVal;
				XmlNode imported = document.ImportNode(node.FirstChild, true);
				document.RemoveAll();
				document.AppendChild(imported);
				return defVal;
			}
			return node.FirstChild;
		}

		public Color FromParentXmlNode_Color(XmlNode parentNode, string tagName, Color defVal)
		{
			CheckParameters(parentNode, tagName);
			// A missing element gives defVal; otherwise unreadable text gives SafeCastToInt32's
			// fallback of 0, which is transparent black.
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;
			return Color.FromArgb(MITEBEX_Utils.SafeCastToInt32(node, 0));
		}

		public Uri FromParentXmlNode_Uri(XmlNode parentNode, string tagName, Uri defVal)
		{
			CheckParameters(parentNode, tagName);
			// The text, if any, is accepted only when IsWellFormedUriString passes; otherwise
			// defVal is returned.
			string uriText = MITEBEX_Utils.SafeCastToString(parentNode[tagName]);
			if (Uri.IsWellFormedUriString(uriText, UriKind.RelativeOrAbsolute))
				return new Uri(uriText);
			return defVal;
		}

		public TimeSpan FromParentXmlNode_TimeSpan(XmlNode parentNode, string tagName, TimeSpan defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			// A present but unreadable element gives TimeSpan.MinValue, not defVal; defVal only
			// covers a missing element.
			if (node != null)
				return MITEBEX_Utils.getTimeSpanDefaultSeNulloONonValido(node, TimeSpan.MinValue);
			return defVal;
		}

		public byte[] FromParentXmlNode_BytesArray(XmlNode parentNode, string tagName, byte[] defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return Convert.FromBase64String(FromXmlNode_String(node));
			return defVal;
		}

		public string FromParentXmlNode_String(XmlNode parentNode, string tagName, string defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return FromXmlNode_String(node);
			return defVal;
		}

		public char FromParentXmlNode_Char(XmlNode parentNode, string tagName, char defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;
			string text = FromXmlNode_String(node);
			// Empty text, as written for an empty string, falls back to defVal.
			if (string.IsNullOrEmpty(text))
				return defVal;
			return text[0];
		}

		/// <summary>
		/// Mirrors SerializeIntoXmlNode_EmbeddedXmlDocumentRoot: the first child must be an
		/// element, which is copied into a new document, and defVal itself is never modified.
		/// </summary>
		public XmlDocument FromParentXmlNode_EmbeddedXmlDocumentRoot(XmlNode parentNode, string tagName, XmlDocument defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;
			if (node.ChildNodes.Count == 0)
				return defVal;
			XmlElement root = node.ChildNodes[0] as XmlElement;
			if (root == null)
				return defVal;
			XmlDocument document = new XmlDocument();
			XmlNode imported = document.ImportNode(root, true);
			document.AppendChild(imported);
			return document;
		}

		/// <summary>
		/// Shared string reader; it undoes the escaping applied by SerializeIntoXmlNode_String.
		/// </summary>
		private static string FromXmlNode_String(XmlNode nodoOggetto)
		{
			return MITEBEX_UtilsXml.UnescapeStringFromCDATA(MITEBEX_Utils.SafeCastToString(nodoOggetto));
		}

		public Version FromParentXmlNode_Version(XmlNode parentNode, string tagName, Version defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return FromXmlNode_Version(node);
			return defVal;
		}

		/// <summary>
		/// Splits on '.' and needs two to four integer tokens: "1.2.3" becomes Version(1, 2, 3),
		/// while "1" or "1.x" throws. Every failure, including the checks inside the try, is
		/// rethrown as a deserialization exception.
		/// </summary>
		private static Version FromXmlNode_Version(XmlNode nodoOggetto)
		{
			try
			{
				string[] tokens = MITEBEX_Utils.SafeCastToString(nodoOggetto).Split(new string[] { "." }, StringSplitOptions.None);
				if (tokens.Length < 2 || tokens.Length > 4)
					throw new MITEBEX_ArgumentException(596L, "Invalid version tokens (" + MITEBEX_Utils.SafeCastToString(nodoOggetto) + ")");
				if (!MITEBEX_Utils.IsInteger(tokens[0]))
					throw new MITEBEX_ArgumentException(597L, "The major version number is not an integer");
				if (!MITEBEX_Utils.IsInteger(tokens[1]))
					throw new MITEBEX_ArgumentException(598L, "The minor version number is not an integer");
				if (tokens.Length > 2 && !MITEBEX_Utils.IsInteger(tokens[2]))
					throw new MITEBEX_ArgumentException(599L, "The build version number is not an integer");
				if (tokens.Length > 3 && !MITEBEX_Utils.IsInteger(tokens[3]))
					throw new MITEBEX_ArgumentException(600L, "The revision version number is not an integer");

				switch (tokens.Length)
				{
					case 2:
						return new Version(int.Parse(tokens[0]), int.Parse(tokens[1]));
					case 3:
						return new Version(int.Parse(tokens[0]), int.Parse(tokens[1]), int.Parse(tokens[2]));
					case 4:
						return new Version(int.Parse(tokens[0]), int.Parse(tokens[1]), int.Parse(tokens[2]), int.Parse(tokens[3]));
					default:
						throw new MITEBEX_Exception(601L, "Unsupported tokens number");
				}
			}
			catch (Exception ex)
			{
				throw new MITEBEX_DeserializationException(1122L, "Unable to parse the Version value !", ex);
			}
		}

		public DateTime FromParentXmlNode_DateTime(XmlNode parentNode, string tagName, DateTime defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return FromXmlNode_DateTime(node);
			return defVal;
		}

		public List<string> FromParentXmlNode_StringList(XmlNode parentNode, string tagName, List<string> defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;
			MITEBEX_XmlSerializableStringList list = new MITEBEX_XmlSerializableStringList();
			list.FromXmlNode(node);
			return list.ToList();
		}

		private static DateTime FromXmlNode_DateTime(XmlNode node)
		{
			// The smart date is seeded with DateTime.MinValue and then filled from the node.
			MITEBEX_XmlSerializableDeserializableSmartDate smartDate = new MITEBEX_XmlSerializableDeserializableSmartDate(DateTime.MinValue);
			smartDate.FromXmlNode(node);
			return smartDate.Date;
		}

		public int FromParentXmlNode_Int32(XmlNode parentNode, string tagName, int defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return FromXmlNode_Int32(node);
			return defVal;
		}

		public double FromParentXmlNode_Double(XmlNode parentNode, string tagName, double defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			// As with Int32 and Float, a present element with unreadable text gives 0, not defVal.
			if (node != null)
				return MITEBEX_Utils.SafeCastToDouble(node, 0d);
			return defVal;
		}

		public float FromParentXmlNode_Float(XmlNode parentNode, string tagName, float defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return MITEBEX_Utils.SafeCastToFloat(node, 0f);
			return defVal;
		}

		public T FromParentXmlNode_Legacy<T>(XmlNode parentNode, string tagName, T defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
				return defVal;
			// The element's first child is the root that SerializeIntoXmlNode_Legacy imported; an
			// empty element returns defVal.
			node = node.FirstChild;
			if (node == null)
				return defVal;
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			XmlNodeReader reader = new XmlNodeReader(node);
			return (T)serializer.Deserialize(reader);
		}

		private static int FromXmlNode_Int32(XmlNode nodoOggetto)
		{
			return MITEBEX_Utils.SafeCastToInt32(nodoOggetto, 0);
		}

		private static long FromXmlNode_Int64(XmlNode nodoOggetto)
		{
			return MITEBEX_Utils.SafeCastToLong(nodoOggetto, 0L);
		}

		public bool FromParentXmlNode_Bool(XmlNode parentNode, string tagName, bool defVal)
		{
			CheckParameters(parentNode, tagName);
			XmlNode node = parentNode[tagName];
			if (node != null)
				return FromXmlNode_Bool(node);
			return defVal;
		}

		private static bool FromXmlNode_Bool(XmlNode nodoOggetto)
		{
			return MITEBEX_Utils.SafeCastToBool(nodoOggetto, false);
		}

		[Obsolete("This method is obsolete. Use a strong-typed alternative instead")]
		public T FromParentXmlNode<T>(XmlNode parentNode, T ogg, string tagName, T defVal)
		{
			// The template is checked before the lookup, so a missing child returns defVal rather
			// than throwing.
			CheckParameters(parentNode, ogg, tagName);
			XmlNode node = parentNode[tagName];
			if (node == null)
			{
				if (ogg == null)
					throw new MITEBEX_DeserializationException(1126L, "Unable to deserialize a null object instance");
				return defVal;
			}
			return FromXmlNode(node, ogg);
		}

		/// <summary>
		/// The tag name is checked before the parent, so when both are invalid the tag-name error
		/// is the one raised.
		/// </summary>
		private static void CheckParameters(XmlNode parentNode, string tagName)
		{
			if (string.IsNullOrEmpty(tagName))
				throw new MITEBEX_ArgumentException(602L, "Cannot deserialize the node without a valid tag name", "tagName");
			if (parentNode == null)
				throw new MITEBEX_ArgumentNullException(603L, "parentNode", "Cannot deserialize a null parent node");
		}

		/// <summary>
		/// Same checks as above, and it also rejects a null template instance.
		/// </summary>
		private static void CheckParameters<T>(XmlNode parentNode, T ogg, string tagName)
		{
			if (string.IsNullOrEmpty(tagName))
				throw new MITEBEX_ArgumentException(602L, "Cannot deserialize an object of type '" + typeof(T) + "' from a node without a valid tag name", "tagName");
			if (parentNode == null)
				throw new MITEBEX_ArgumentNullException(603L, "parentNode", "Cannot deserialize an object of type '" + typeof(T) + "' from a null parent node");
			if (ogg == null)
				throw new MITEBEX_ArgumentNullException(604L, "ogg", "Cannot deserialize an object of type '" + typeof(T) + "' from an xml node without a valid target instance");
		}

		#endregion
	}
}
