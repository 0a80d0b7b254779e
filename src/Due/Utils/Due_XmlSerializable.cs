namespace Due.Utils
{
    using System;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Due Version of an xml serializable object.
    /// </summary>
    [ComVisible(true)]
    public abstract class Due_XmlSerializable : Due_IXmlSerializable
    {
        private XmlSerializer _lazySerializer;
        private XmlWriterSettings _lazyWriterSettings;


        protected System.Xml.Serialization.XmlSerializer Serializer
        {
            get
            {
                if (_lazySerializer == null)
                {
                    // The serializer is built for the runtime type, so derived classes serialize
                    // their own members. It is cached per instance, not shared between instances.
                    _lazySerializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                }
                return _lazySerializer;
            }
        }
        protected System.Xml.XmlWriterSettings WriterSettings
        {
            get
            {

                if (_lazyWriterSettings == null)
                {
                    _lazyWriterSettings = new System.Xml.XmlWriterSettings();
                    _lazyWriterSettings.Indent = true;
                    _lazyWriterSettings.IndentChars = " ";
                    // Without the declaration the output can be appended or embedded inside a
                    // larger document.
                    _lazyWriterSettings.OmitXmlDeclaration = true;
                }
                return _lazyWriterSettings;
            }
        }

        /// <summary>
        /// Generates the xml for this object, ample if a StringBuilder is passed
        /// <example>
        /// XmlSerializableBean res = new XmlSerializableBean();
        /// res.Name = "nome!";
        /// StringBuilder sb = new StringBuilder();
        /// res.ToXml(sb);
        /// </example>
        /// </summary>
        /// <param name="sb">result, ample string builderwhere to append the xml</param>
        public void ToXml(StringBuilder sb)
        {
            // The writer is never flushed or closed, so part of the buffered output may not reach
            // sb after Serialize returns.
            System.Xml.XmlWriter wr = XmlWriter.Create(sb,WriterSettings);
            this.Serializer.Serialize(wr, this);
        }
        /// <summary>
        /// A method that transforms this object in an xml string
        /// </summary>
        /// <remarks>this is a merely convenience method that generates a StringBuilder and passes it to the
        /// ToXml(StringBuilder) method.</remarks>
        /// <returns>a StringBuilder containing the xml representation of the specified object</returns>
        public StringBuilder ToXml()
        {
            StringBuilder sb = new StringBuilder();
            this.ToXml(sb);
            return sb;
        }
    }
}
