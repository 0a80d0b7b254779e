/*
 * Represents an event as an EventArgs that carries a timestamp, a string code, short and long
 * descriptions, a metadata container and a property bag, and moves all of it through XML. The
 * string, DOM, file, formatter (ISerializable) and IXmlSerializable outputs all start from
 * ToXmlNode, which runs SerializeIntoXmlNode, and the inputs all end in FromXmlNode, so a subclass
 * that overrides those two methods changes every format at once. The parameterless constructor
 * sets the defaults that the other constructors, the deserializing one included, build on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Events
{
    //VALORE PER CUI TERZE PARTI (PERFINO IN LANGUAGES DIVERSI) POSSONO SOTTOSCRIVERE NOTIFICHE DI EVENTO
    [ComVisible(true)]
    public class MITEBEX_Event : EventArgs, MITEBEX_IEvent, ISerializable, IXmlSerializable
    {
        #region Attributes

        /// <summary>
        /// These tag names are shared by SerializeIntoXmlNode and FromXmlNode; changing one stops
        /// XML written earlier from being read back.
        /// </summary>
        private const string _dateTagName = "date";
        private const string _descriptionTagName = "desc";
        private const string _shortDescriptionTagName = "shDesc";
        private const string _toStringSeparator = " | ";
        private const string _xmlMetaDataTagName = "xmlMD";
        /// <summary>
        /// Exposed read-only through ExtendedProperties; FromXmlNode replaces this reference, while
        /// FromInstance fills the existing bag in place.
        /// </summary>
        private MITEBEX_XmlSerializablePropertyBag _extendedProperties;
        private const string _extendedPropertiesTagName = "extendedProperties";
        private const string _codeTagName = "codeString";

        #endregion Attributes

        #region Constructors

        public MITEBEX_Event()
        {
            _extendedProperties = new MITEBEX_XmlSerializablePropertyBag();
            // The default code is the current tick count as text, so events created within the
            // same tick get the same code.
            _code = new MITEBEX_StringCode(DateTime.Now.Ticks.ToString());
            ShortDescription = string.Empty;
            MetaData = new MITEBEX_XmlSerializableContainer();
            ActionDate = MITEBEX_Utils.GetNewUniqueDateTime();
            Description = string.Empty;
        }

        public MITEBEX_Event(MITEBEX_ICode c)
            : this()
        {
            // Runs after this() and replaces the tick-based code. The caller's code value is
            // copied into a new MITEBEX_StringCode, and a null code yields an empty one instead of
            // throwing as the Code setter does.
            _code = c != null
                        ? new MITEBEX_StringCode(c.Value)
                        : new MITEBEX_StringCode(string.Empty);
        }

        public MITEBEX_Event(string sd, string d)
            : this()
        {
            ShortDescription = MITEBEX_Utils.SafeCastToString(sd);
            Description = MITEBEX_Utils.SafeCastToString(d);
        }

        #endregion Constructors

        #region Properties

        public string XmlNodeTagName
        {
            get { return "event"; }
        }

        public MITEBEX_IXmlSerializerDeserializer SerializationProcessor
        {
            get { return MITEBEX_XmlSerializerDeserializer.Instance; }
        }

        [Category("General")]
        [DisplayName("Event date")]
        [Description("ActionDate and time of the event firing")]
        [ParenthesizePropertyName(true)]
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        public DateTime ActionDate { get; private set; }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
        public MITEBEX_ICode Code
        {
            get { return _code; }
            // Stores a fresh MITEBEX_StringCode built from the value's text, so later changes to
            // the caller's object do not reach this event and the getter never returns the
            // instance that was set.
            set
            {
                if (value == null)
                {
                    throw new MITEBEX_ArgumentNullException(124278,
                                                        "value",
                                                        "Cannot set a null code");
                }

                _code = new MITEBEX_StringCode(MITEBEX_Utils.SafeCastToString(value.Value));
            }
        }

        /// <summary>
        /// Private setter: only the constructor, FromXmlNode and FromInstance replace the
        /// container.
        /// </summary>
        public MITEBEX_IXmlSerializableContainer MetaData { get; private set; }

        [Category("General")]
        [DisplayName("Short Description")]
        [Description("Event short description")]
        [ParenthesizePropertyName(true)]
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        public string ShortDescription { get; set; }

        [Category("General")]
        [DisplayName("Description")]
        [Description("Event description")]
        [ParenthesizePropertyName(true)]
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        public string Description { get; set; }

        #endregion Properties

        #region MITEBEX_ISerializable Members

        /// <summary>
        /// Wraps the node in a DOM before encoding, so the text produced is a whole document in the
        /// requested encoding.
        /// </summary>
        public string ToXmlString(MITEBEX_EncodingXml encoding)
        {
            XmlNode node = ToXmlNode();
            XmlDocument dom = MITEBEX_UtilsXml.WrapNodeIntoDom(node);
            return MITEBEX_UtilsXml.GetEncodedXmlDom(dom.OuterXml,
                                                 true,
                                                 encoding);
        }

        public XmlDocument ToXmlDom()
        {
            XmlNode nodo = ToXmlNode();
            return MITEBEX_UtilsXml.WrapNodeIntoDom(nodo);
        }

        /// <summary>
        /// Serializes into a fresh XmlDocument and returns its root element, so that document owns
        /// the returned node; ToXmlFile relies on this when it saves through OwnerDocument.
        /// </summary>
        public virtual XmlNode ToXmlNode()
        {
            XmlDocument doc = new XmlDocument();
            SerializationProcessor.SerializeIntoXmlNode(doc,
                                                        this,
                                                        XmlNodeTagName,
                                                        MITEBEX_TypeSerializationMode.DontSerialize);
            return doc.DocumentElement;
        }

        public virtual void SerializeIntoXmlNode(XmlNode parentNode)
        {
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               ShortDescription,
                                                               _shortDescriptionTagName,
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               Description,
                                                               _descriptionTagName,
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode,
                                                        ActionDate,
                                                        _dateTagName,
                                                        MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode,
                                                        _code,
                                                        _codeTagName,
                                                        MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode,
                                                        MetaData,
                                                        _xmlMetaDataTagName,
                                                        MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode,
                                                        _extendedProperties,
                                                        _extendedPropertiesTagName,
                                                        MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public virtual void ToXmlFile(string nomeFile)
        {
            XmlNode nodo = ToXmlNode();
            nodo.OwnerDocument.Save(nomeFile);
        }

        /* XML DESERIALIZE */
        public void FromXmlDom(XmlDocument dom)
        {
            if (dom == null)
                throw new MITEBEX_ArgumentNullException(818,
                                                    "dom",
                                                    "Cannot deserialize from a null DOM");
            FromXmlNode(dom.DocumentElement);
        }

        /// <summary>
        /// Each read is given the property's current value, and the short description and date also
        /// get explicit fallbacks (an empty string and DateTime.Now).
        /// </summary>
        public virtual void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(819,
                                                    "nodo",
                                                    "Unable to deserialize because the given xml node is null");

            ShortDescription = SerializationProcessor.FromParentXmlNode(nodo, ShortDescription, _shortDescriptionTagName, string.Empty);
            Description = SerializationProcessor.FromParentXmlNode(nodo, Description, _descriptionTagName);
            ActionDate = SerializationProcessor.FromParentXmlNode(nodo, ActionDate, _dateTagName, DateTime.Now);
            // The code is assigned straight to the field, skipping the copy made by the Code
            // setter.
            _code = SerializationProcessor.FromParentXmlNode(nodo, _code, _codeTagName);
            MetaData = SerializationProcessor.FromParentXmlNode(nodo, MetaData, _xmlMetaDataTagName);
            _extendedProperties = SerializationProcessor.FromParentXmlNode(nodo, _extendedProperties, _extendedPropertiesTagName);
        }

        public virtual void FromXmlString(string xml, MITEBEX_EncodingXml e)
        {
            XmlNode node = MITEBEX_UtilsXml.GetDocumentElement(xml, e);
            FromXmlNode(node);
        }

        public virtual void FromXmlFile(string nomeFile)
        {
            XmlNode nodo = MITEBEX_UtilsXml.GetDocumentElementFromFile(nomeFile);
            FromXmlNode(nodo);
        }

        #endregion MITEBEX_ISerializable Members

        #region Overridden methods

        /// <summary>
        /// Joins, with ' | ', the date in the universal sortable pattern, the code wrapped as '
        /// (code)', any non-blank descriptions, and a count of extended properties. Because the
        /// wrapper starts with a space, the code appears after a double space.
        /// </summary>
        public override string ToString()
        {
            List<string> items = new List<string>();

            items.Add(ActionDate.ToString("u"));

            if (Code != null)
            {
                StringBuilder str2 = new StringBuilder();
                str2.Append(" (");
                str2.Append(Code);
                str2.Append(")");
                items.Add(str2.ToString());
            }

            if (MITEBEX_Utils.HasReadableContent(ShortDescription))
                items.Add(ShortDescription);

            if (MITEBEX_Utils.HasReadableContent(Description))
                items.Add(Description);

            if (_extendedProperties != null && _extendedProperties.Count > 0)
                items.Add("Extended properties = " + _extendedProperties.Count);

            return MITEBEX_Utils.GetCSV(items, _toStringSeparator);
        }
        #endregion

        #region MITEBEX_IHasXmlSerializableDeserializableData Members

        public MITEBEX_IXmlSerializablePropertyBag ExtendedProperties
        {
            get { return _extendedProperties; }
        }

        #endregion

        #region MITEBEX_IEvent_Get Members
        /// <summary>
        /// Protected, so subclasses can assign it directly and bypass the Code setter's null check
        /// and copy.
        /// </summary>
        protected MITEBEX_StringCode _code;

        #endregion

        #region MITEBEX_IEvent Members
        /// <summary>
        /// Copies another event field by field; obj and obj.Code must be non-null. The code is
        /// copied into a new object and the extended properties are loaded into this event's
        /// existing bag, but MetaData is assigned by reference, so both events then share one
        /// container.
        /// </summary>
        public virtual void FromInstance(MITEBEX_IEvent obj)
        {
            ActionDate = obj.ActionDate;
            _code = new MITEBEX_StringCode(obj.Code.Value);
            Description = obj.Description;
            _extendedProperties.Initialize(obj.ExtendedProperties, null);
            ShortDescription = obj.ShortDescription;
            MetaData = obj.MetaData;
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Formatter serialization stores the whole event as a single XML string under
        /// 'xmlNodeString'; the protected constructor below reads the same key back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string s = ToXmlNode().OuterXml;
            info.AddValue("xmlNodeString", s);
        }

        /// <summary>
        /// this() runs first, so fields absent from the XML keep their defaults; the stored string
        /// is then parsed as UTF-8 and passed through FromXmlNode.
        /// </summary>
        protected MITEBEX_Event(SerializationInfo info, StreamingContext context)
            : this()
        {
            string nodeAsXmlString = info.GetString("xmlNodeString");

            FromXmlString(nodeAsXmlString, MITEBEX_EncodingXml.UTF8);
        }

        #endregion ISerializable Members

        #region IXmlSerializable

        /// <summary>
        /// The IXmlSerializable contract expects null from this method.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Takes the inner XML of the current element, which WriteXml filled with a complete
        /// 'event' element, and parses it as a document; ReadInnerXml also moves the reader past
        /// the current element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            string data = reader.ReadInnerXml();
            FromXmlString(data, MITEBEX_EncodingXml.UTF8);
        }

        /// <summary>
        /// Writes the whole node produced by ToXmlNode, root element included, at the writer's
        /// current position; false means default attributes are not added.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlNode node = ToXmlNode();
            writer.WriteNode(node.CreateNavigator(), false);
        }

        #endregion IXmlSerializable
    }
}
