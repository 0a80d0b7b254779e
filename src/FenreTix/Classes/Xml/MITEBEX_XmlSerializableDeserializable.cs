using System;
using System.Text;
using System.Xml;
using System.IO;
using log4net;
using FenreTix.Classes.Utils;
using Ionic.Zip;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using FenreTix.Classes.Reflection;
using System.Security.Cryptography;
using System.Security.Permissions;
using FenreTix.Classes.Security;


namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// The serialization constructor and GetObjectData round-trip the whole object as a single XML
    /// string stored under XML_NODE_STRING_SERIALIZATION_KEY.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    abstract public class MITEBEX_XmlSerializableDeserializable : MITEBEX_IXmlSerializableDeserializable
    {
        public const string XML_NODE_STRING_SERIALIZATION_KEY = "xmlNodeString";
        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_XmlSerializableDeserializable));

        abstract public void FromXmlNode(XmlNode nodo);
    
        protected MITEBEX_XmlSerializableDeserializable()
	    {
        }

        protected MITEBEX_XmlSerializableDeserializable(SerializationInfo info, StreamingContext context)
        {
            String xmlNodeString = info.GetString(XML_NODE_STRING_SERIALIZATION_KEY);
            // The stored string is parsed as UTF-8, matching what GetObjectData writes through
            // ToXmlNode.
            this.FromXmlString(xmlNodeString, MITEBEX_EncodingXml.UTF8);
         
        }

        virtual public string XmlNodeTagName
        {
            // By default the root element is named after the full runtime type name, so renaming
            // or moving a class changes the XML it writes and expects.
            get { return GetType().FullName; }
        }

        public MITEBEX_IXmlSerializerDeserializer SerializationProcessor
        {
            get { return MITEBEX_XmlSerializerDeserializer.Instance; }
        }



        #region MITEBEX_SerializableSignedClass Members

        public XmlDocument ToXmlDom()
        {
            return MITEBEX_UtilsXml.WrapNodeIntoDom(ToXmlNode());
        }

        /// <summary>
        /// Returns the properly formatted XmlDocument to a string, encoding the output using the given codearState. In case there is not need for encoding the output
        /// is not encoded and no parsing is performed
        /// </summary>
        /// <param name="encoding">the request encoding (use MITEBEX_EncodingControlls.NONE for no encoding)</param>
        /// <returns>A properly encoded xml string</returns>
        public string ToXmlString(MITEBEX_EncodingXml encoding)
        {
            return MITEBEX_UtilsXml.GetEncodedXmlDom(MITEBEX_UtilsXml.WrapNodeIntoDom(ToXmlNode()).OuterXml, true, encoding);
        }

        /// <summary>
        /// Serializes this instance into an XmlNode that can be integrated in the tree of the caller.
        /// As opposed to ToXmlString and ToXmlDom, the returned node is an XmlNode and not an XmlElement
        /// </summary>
        /// <returns>An XmlNode that can be added to the the caller node</returns>
        virtual public XmlNode ToXmlNode()
        {
            XmlDocument a = new XmlDocument();
            this.SerializationProcessor.SerializeIntoXmlNode(a, this, XmlNodeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            // A node is returned that still belongs to its own temporary document. Callers placing
            // it in another tree must import it.
            return a.DocumentElement;
        }


        /// <summary>
        /// Adds this instance serialization to the given node, using a child appended node that corresponds to the root node of this xml serializable object
        /// </summary>
        virtual public void SerializeIntoXmlNode(XmlNode parentNode)
        {
            if (parentNode == null)
            {
                throw new MITEBEX_ArgumentNullException(582, "parentNode", "Cannot serialize using a null parent node");
            }
        }

        /// <summary>
        /// Serializes this instance into a file, be it a compressed or plain text xml serialization
        /// </summary>
        /// <param name="nomeFile">the name of the file, specified in either relative or absolute form</param>
        virtual public void ToXmlFile(string nomeFile, MITEBEX_XmlDataFileType dft, params string[] arguments)
        {
            if (nomeFile == null)
            {
                throw new MITEBEX_ArgumentNullException(583, "nomeFile", "Cannot create an xml file for a null file name !");
            }
            if (!(MITEBEX_Utils.HasReadableContent(nomeFile)))
            {
                throw new MITEBEX_ArgumentException(584, "Cannot create an xml file for an empty file name !", "nomeFile");
            }
            FileInfo fi = new FileInfo(nomeFile);
            // Missing folders are created first so that Save does not fail on a nonexistent path.
            // A bare file name has no separate folder to create.
            if ((fi.Directory != null) && (!fi.Directory.Exists))
            {
                fi.Directory.Create();
                fi.Refresh();
            }

            switch (dft)
            {
                case MITEBEX_XmlDataFileType.PlainText:
                    ToXmlDom().Save(fi.FullName);
                    break;

                case MITEBEX_XmlDataFileType.Compressed:
                    string plainContent = ToXmlDom().OuterXml;
                    using (ZipFile z = new ZipFile())
                    {
                        // The XML goes in as a single entry named "file". FromXmlFile looks up
                        // exactly this name.
                        z.AddEntry("file", plainContent);
                        z.Save(fi.FullName);
                    }
                    break;
                case MITEBEX_XmlDataFileType.Encrypted:
                    {
                        string plainContent2 = ToXmlDom().OuterXml;
                        using (ZipFile z = new ZipFile())
                        {
                            z.Encryption = EncryptionAlgorithm.WinZipAes256;
                            // The password is taken from arguments[0]. Calling with no arguments
                            // throws IndexOutOfRangeException.
                            z.Password = arguments[0];
                            z.AddEntry("file", plainContent2);
                            z.Save(fi.FullName);
                        }
                        break;
                    }
                default:
                    throw new MITEBEX_ArgumentException(6011, "Unsupported file mode " + dft, "dft");
            }
        }

        /// <summary>
        /// Serializes this instance into a plain xml file
        /// </summary>
        /// <param name="nomeFile">the name of the file, specified in either relative or absolute form</param>
        virtual public void ToXmlFile(string nomeFile)
        {
            ToXmlFile(nomeFile, MITEBEX_XmlDataFileType.PlainText);
        }

        /// <summary>
        /// Deserializes this instance, using the given XML dom (XmlDocument)
        /// </summary>
        /// <param name="dom">Dom to form this intance from, specified as an XmlDocument object</param>
        public void FromXmlDom(XmlDocument dom)
        {
            if (dom == null)
            {
                throw new MITEBEX_ArgumentNullException(586, "dom", "Cannot deserialize from a null DOM");
            }
            this.FromXmlNode(dom.DocumentElement);
        }

        /// <summary>
        /// Deserializes this instance, using the given XML string, with the document element being the root of this instance
        /// </summary>
        /// <param name="xml">Xml string to form this intance from, specified as a string parameter</param>
        public virtual void FromXmlString(string xml, MITEBEX_EncodingXml e)
        {
            FromXmlNode(MITEBEX_UtilsXml.GetDocumentElement(xml, e));
        }

        /// <summary>
        /// Deserializes this instance from the given plain text xml serialization
        /// </summary>
        /// <param name="nomeFile"></param>
        virtual public void FromXmlFile(string nomeFile)
        {
            FromXmlFile(nomeFile, MITEBEX_XmlDataFileType.PlainText, new string[0]);
        }

        /// <summary>
        /// Deserializes this instance, using the xml node contained in the specified XML file.
        /// </summary>
        /// <param name="nomeFile">An instance of this object, initialized to the contents of the specified file </param>
        virtual public void FromXmlFile(string nomeFile, MITEBEX_XmlDataFileType dft, params string[] arguments)
        {
            switch (dft)
            {
                case MITEBEX_XmlDataFileType.PlainText:
                    {
                        XmlNode doc = MITEBEX_UtilsXml.GetDocumentElementFromFile(nomeFile);
                        FromXmlNode(doc);
                        break;
                    }
                case MITEBEX_XmlDataFileType.Compressed:
                    {
                        using (ZipFile z = ZipFile.Read(nomeFile))
                        {
                            // The lookup by "file" must match the entry name ToXmlFile writes. A
                            // missing entry gives null, and Extract then fails.
                            ZipEntry e = z["file"];
                            System.IO.MemoryStream ms = new System.IO.MemoryStream();
                            e.Extract(ms);
                            byte[] byteArray = ms.ToArray();
                            // The extracted bytes are decoded as UTF-8 to match how the entry was
                            // written, dropping the byte-order mark that the entry starts with.
                            XmlNode docNode = MITEBEX_UtilsXml.GetDocumentElementFromXmlString(System.Text.Encoding.UTF8.GetString(byteArray).TrimStart('\uFEFF'));


                            FromXmlNode(docNode);
                        }
                        break;
                    }
                case MITEBEX_XmlDataFileType.Encrypted:
                    {
                        using (ZipFile z = ZipFile.Read(nomeFile))
                        {
                            ZipEntry e = z["file"];
                            System.IO.MemoryStream ms = new System.IO.MemoryStream();
                            // Same entry name, with the password taken from arguments[0], which
                            // must be present.
                            e.ExtractWithPassword(ms, arguments[0]);
                            byte[] byteArray = ms.ToArray();
                            XmlNode docNode = MITEBEX_UtilsXml.GetDocumentElementFromXmlString(System.Text.Encoding.UTF8.GetString(byteArray).TrimStart('\uFEFF'));


                            FromXmlNode(docNode);
                        }
                        break;
                    }
                default:
                    throw new MITEBEX_ArgumentException(6010, "Unsupported file mode " + dft, "dft");
            }

        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Stores the xml serialization of this instance into the given SerializationInfo
        /// </summary>
        /// <param name="info">the serialization SerializationInfo object</param>
        /// <param name="context">The serialization context</param>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        virtual public void GetObjectData(SerializationInfo info, StreamingContext context)
	    {
            String el = ToXmlNode().OuterXml;
            info.AddValue(XML_NODE_STRING_SERIALIZATION_KEY, el);
	    }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        
        public void ReadXml(XmlReader reader)
        {
            // ReadInnerXml takes only the children of the current element. The wrapper element
            // written around this object is not passed to FromXmlString.
            String content = reader.ReadInnerXml();
            this.FromXmlString(content, MITEBEX_EncodingXml.UTF8);
        }

        public void WriteXml(XmlWriter writer)
        {
            // This method writes the contents of this instance using the specified writer and wont lose the
            // xml node root name
            XmlNode node = ToXmlNode();
            // The node is written whole, so its root element name, XmlNodeTagName, ends up inside
            // the element the caller's XmlSerializer opened.
            writer.WriteNode(node.CreateNavigator(), false);
        }

        #endregion
    }
}
