using FenreTix.Classes.Codes;
using FenreTix.Classes.Xml;
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// FS Resource
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class MITEBEX_FSResource : MITEBEX_StringCode
    {
        /// <summary>
        /// Null is allowed; serialization then writes an empty string in its place.
        /// </summary>
        private FileInfo _filePath;

        /// <summary>
        /// Serialization tag name
        /// </summary>
        private const string _filePathTagName = "filePath";

        /// <summary>
        /// FS Resource
        /// </summary>
        public MITEBEX_FSResource()
        { }

        /// <summary>
        /// FS Resource
        /// </summary>
        /// <param name="filePath">FIle path</param>
        /// <param name="value">value</param>
        public MITEBEX_FSResource(FileInfo filePath, string value)
        {
            this._filePath = filePath;
            // The path and the code value are set separately; nothing checks that they agree.
            this.Value = value;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        protected MITEBEX_FSResource(SerializationInfo info, StreamingContext context)
        {
            //xml
            string xmlValue = info.GetString(XML_NODE_STRING_SERIALIZATION_KEY);
            //deserializzo da stringa xml
            FromXmlString(xmlValue, MITEBEX_EncodingXml.UTF8);
        }

        /// <summary>
        /// File path
        /// </summary>
        public FileInfo FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Serializzazione tramite Xml
        /// </summary>
        /// <param name="parentNode">Parent node</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    _filePath == null ? string.Empty : _filePath.FullName,
                                                                    _filePathTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Deserializzazione tramite Xml
        /// </summary>
        /// <param name="nodo">Xml data</param>
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            // The current field value is passed as the fallback, so a missing tag keeps whatever
            // path was already set.
            this._filePath = this.SerializationProcessor.FromParentXmlNode<FileInfo>(nodo,
                                                                                     this._filePath,
                                                                                     _filePathTagName);
        }
    }
}
