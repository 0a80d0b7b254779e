/*
 * Wraps an object together with tracking data and turns it to and from XML. The root element is
 * named after the container's full type name and holds five child elements: the allocation time,
 * the last-assignment time, the assignments counter, the requests counter, and the object itself
 * under "instXml". Deserialization restores the four tracking values and keeps the instXml content
 * only as a string, which GetObjectXml hands back while no object instance is set. Binary
 * serialization through SerializationInfo and the IXmlSerializable reader and writer both pass
 * through this same XML. All reading and writing goes through one shared serializer instance.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;


//FenreTix namespaces
using FenreTix.Classes.Utils;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Trace;



namespace FenreTix.Classes.MetaData
{

    /// <summary>
    ///  Object containter supporting serialization deserialization
    /// NB: The wrapper object class must be serializable or may also implement IXmlSerializable
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_XmlSerializableContainer : FenreTix.Classes.MetaData.MITEBEX_Container<object>
      , FenreTix.Classes.MetaData.MITEBEX_IXmlSerializableContainer
      , FenreTix.Classes.Trace.MITEBEX_ITrackingHandler
    {

        #region vars
        /// <summary>
        /// These five tag names are used both by SerializeIntoXmlNode and by FromXmlNode, so both
        /// sides must use the same names.
        /// </summary>
        private const string instatiationDateTimeTagName = "insDT";
        private const string lastSettingDateTimeTagName = "lsDT";
        private const string assignmentsCounterTagName = "asgCount";
        private const string requestesNumberTagName = "reqCount";
        private const string instXmlTagName = "instXml";
        /// <summary>
        /// Becomes true at the end of a FromXmlNode call that succeeds, and is never reset.
        /// </summary>
        private bool _isDeserialized = false;
        /// <summary>
        /// Holds the instXml text from the most recent deserialization and stays empty until one
        /// happens.
        /// </summary>
        private string _serializationXml = string.Empty;
        #endregion

        #region Initialization

        public MITEBEX_XmlSerializableContainer() : base()
        {
        }

        /// <summary>
        /// Deserialization constructor: it reads the string stored by GetObjectData under
        /// "xmlNodeString" and parses it as UTF-8, so that key must match in both places.
        /// </summary>
        public MITEBEX_XmlSerializableContainer(SerializationInfo info, StreamingContext context)
            : this()
        {
            string strNodeString = info.GetString("xmlNodeString");
            FromXmlString(strNodeString, FenreTix.Classes.Xml.MITEBEX_EncodingXml.UTF8);
        }

        #endregion

        #region MITEBEX_IXmlSerializableDeserializableFile Members

        /// <summary>
        /// Gets the contained object serialziation xml as a string.
        /// It calls the ToXmlString is an instance of the contained object is set
        /// otherwise it calls the version of the Xml string obtained from the container
        /// serialization process
        /// </summary>
        public string SerializationXml
        {
            get
            {
                return GetObjectXml();
            }
        }

        public string GetObjectXml()
        {
            // If containee is null, xml is the one obtained by the container serialization
            if (_objectInstance == null)
            {
                // Before any deserialization this returns the initial empty string.
                return _serializationXml;
            }

            // Get updated xml string from object serialization
            FenreTix.Classes.Xml.MITEBEX_IXmlSerializable xmlSerializable = _objectInstance as FenreTix.Classes.Xml.MITEBEX_IXmlSerializable;
            if (xmlSerializable == null)
            {
                // An object that cannot write its own XML is serialized into a throwaway element
                // under instXml and then read back as a string, so the text matches what
                // SerializeIntoXmlNode would write for it.
                XmlNode n = new XmlDocument().CreateNode(XmlNodeType.Element, this.XmlNodeTagName, string.Empty);
                SerializationProcessor.SerializeIntoXmlNode(n, _objectInstance, instXmlTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);
                return SerializationProcessor.FromParentXmlNode<string>(n, string.Empty, instXmlTagName, string.Empty);
            }
            // An object that can serialize itself supplies its own outer XML, which may be shaped
            // differently from the instXml content.
            return xmlSerializable.ToXmlNode()
              .OuterXml;
        }

        public string ToXmlString(FenreTix.Classes.Xml.MITEBEX_EncodingXml encoding)
        {
            // Retrieve Xml string
            string xmlString = FenreTix.Classes.Xml.MITEBEX_UtilsXml.WrapNodeIntoDom(this.ToXmlNode()).OuterXml;

            // Return encoded Xml string
            return FenreTix.Classes.Xml.MITEBEX_UtilsXml.GetEncodedXmlDom(xmlString, true, encoding);
        }

        public string XmlNodeTagName
        {
            get
            {
                // The element name includes the namespace, so an instance of this class yields
                // "FenreTix.Classes.MetaData.MITEBEX_XmlSerializableContainer".
                return this.GetType().FullName;
            }
        }

        public FenreTix.Classes.Xml.MITEBEX_IXmlSerializerDeserializer SerializationProcessor
        {
            get
            {
                // Every container uses the same shared serializer instance.
                return FenreTix.Classes.Xml.MITEBEX_XmlSerializerDeserializer.Instance;
            }
        }

        public XmlDocument ToXmlDom()
        {
            return FenreTix.Classes.Xml.MITEBEX_UtilsXml.WrapNodeIntoDom(this.ToXmlNode());
        }

        public XmlNode ToXmlNode()
        {

            // A throwaway document is created only to own the new element, which is returned
            // without being appended to it.
            XmlNode n = new XmlDocument().CreateNode(XmlNodeType.Element, this.XmlNodeTagName, string.Empty);
            this.SerializeIntoXmlNode(n);
            return n;
        }

        public void SerializeIntoXmlNode(XmlNode parentNode)
        {
            //------
            // Serializza istanza object
            //------

            // Data istanziazione
            SerializationProcessor.SerializeIntoXmlNode(parentNode, this.AllocationDateTime, instatiationDateTimeTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);

            // Data impostazione
            SerializationProcessor.SerializeIntoXmlNode(parentNode, this.LastAssignmentDateTime, lastSettingDateTimeTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);

            // Conta assegnazioni
            SerializationProcessor.SerializeIntoXmlNode(parentNode, this.AssignmentsCounter, assignmentsCounterTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);

            // Conta richeiste
            SerializationProcessor.SerializeIntoXmlNode(parentNode, this.RequestsCounter, requestesNumberTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);

            // Serializzazione istanza allocata
            if (this.GetObject() != null)
            {
                // GetObject is called twice, once for the check and once to serialize what it
                // returns.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, this.GetObject(), instXmlTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);
            }
            else
            {
                // With no object set, a plain object is written instead, so the instXml element is
                // written in every case.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, new object(), instXmlTagName, FenreTix.Classes.Xml.MITEBEX_TypeSerializationMode.DontSerialize);
            }


        }

        public void ToXmlFile(string nomeFile)
        {
            FenreTix.Classes.Xml.MITEBEX_UtilsXml.ToXmlFile(this.ToXmlNode(), nomeFile);
        }

        public void FromXmlDom(XmlDocument dom)
        {
            if (dom == null)
                throw new MITEBEX_ArgumentNullException(578, "dom", "Cannot deserialize from a null DOM");

            // Only the root element is used; anything outside it in the document is ignored.
            FromXmlNode(dom.DocumentElement);
        }

        public void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(579, "nodo", "Unable to deserialize because the given xml node is null");

            // Each tracking value is read with its current value passed in together with the tag
            // name written by SerializeIntoXmlNode.
            this.AllocationDateTime = SerializationProcessor.FromParentXmlNode<DateTime>(nodo, this.AllocationDateTime, instatiationDateTimeTagName);
            this.LastAssignmentDateTime = SerializationProcessor.FromParentXmlNode<DateTime>(nodo, this.LastAssignmentDateTime, lastSettingDateTimeTagName);
            this.AssignmentsCounter = SerializationProcessor.FromParentXmlNode<int>(nodo, this.AssignmentsCounter, assignmentsCounterTagName);
            this.RequestsCounter = SerializationProcessor.FromParentXmlNode<int>(nodo, this.RequestsCounter, requestesNumberTagName);

            // The instance XML is stored only as text; this method does not assign the object
            // instance, so GetObjectXml keeps returning this string until an object is set.
            _serializationXml = SerializationProcessor.FromParentXmlNode<string>(nodo, _serializationXml
            , instXmlTagName, string.Empty);

            _isDeserialized = true;
        }

        public void FromXmlString(string xml, FenreTix.Classes.Xml.MITEBEX_EncodingXml e)
        {
            // The string is parsed with the given encoding, and its root element goes to
            // FromXmlNode.
            XmlNode rootDocNode = FenreTix.Classes.Xml.MITEBEX_UtilsXml.GetDocumentElement(xml, e);
            this.FromXmlNode(rootDocNode);
        }

        public void FromXmlFile(string nomeFile)
        {
            XmlNode nodoRoot = FenreTix.Classes.Xml.MITEBEX_UtilsXml.GetDocumentElementFromFile(nomeFile);
            this.FromXmlNode(nodoRoot);
        }

        public bool IsDeserialized
        {
            get
            {
                return _isDeserialized;
            }
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Serialize xml node string
            string strNodeString = this.ToXmlNode().OuterXml;
            // The key written here must match the one read by the deserialization constructor.
            info.AddValue("xmlNodeString", strNodeString);
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // Returns null, so no schema is described for XML serializers.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The inner XML of the wrapping element is the container element that WriteXml wrote,
            // so once it is parsed that element becomes the document root that FromXmlNode
            // expects.
            string strNodeString = reader.ReadInnerXml();
            this.FromXmlString(strNodeString, FenreTix.Classes.Xml.MITEBEX_EncodingXml.UTF8);
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlNode node = ToXmlNode();
            // Writes the whole container element, root included, inside whatever element the
            // XmlWriter caller has opened.
            writer.WriteNode(node.CreateNavigator(), false);
        }

        #endregion

    }

}
