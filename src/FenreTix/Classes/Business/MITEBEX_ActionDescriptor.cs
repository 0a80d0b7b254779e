/*
 * Records when an action happened and who performed it, makes that record persistable as XML, and
 * makes it readable in a property grid. The date defaults to construction time and the author to
 * null. ToString renders "author (date)", and the converter reuses that text. SerializeIntoXmlNode
 * writes the base content first, then the date and the author as child tags, and FromXmlNode reads
 * the same two tags back. The creation and last-update descriptors reuse all of this and change
 * only the XML tag name.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using FenreTix.Classes.Utils;
using System.Xml;
using FenreTix.Classes.Xml;
using FenreTix_Platform.Properties;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Action descriptor class.
    /// It's a general descriptor that contains informations about action execution.
    /// Each descriptors contains the data about action time and executor
    /// </summary>
    [TypeConverter(typeof(MITEBEX_ActionDescriptorConverter))]
    [Browsable(true)]
    [Description("Action descriptor")]
    [ComVisible(true)]
    public class MITEBEX_ActionDescriptor : MITEBEX_XmlSerializableDeserializable,
                                        MITEBEX_IActionDescriptor
    {
        #region Properties
        [Category("Features")]
        [Description("The execution date of this action")]
        [Browsable(false)]
        /// <summary>
        /// The date of this action
        /// </summary>
        public DateTime ActionDate { get { return _actionDate; } set { _actionDate = value; } }

        /// <summary>
        /// False for a null or unreadable author and for the UNKNOWN_AUTHOR placeholder; any other
        /// author text counts as known.
        /// </summary>
        public bool HasKnownAuthor
        {
            get
            {
                if (!MITEBEX_Utils.HasReadableContent(_authorCodeString))
                    return false;
                return _authorCodeString != UnknownAuthorCodeString;
            }
        }

        [Category("Features")]
        [Description("The unknown author code string")]
        [Browsable(false)]
        /// <summary>
        /// The unknown author code string
        /// </summary>
        public string UnknownAuthorCodeString
        {
            get { return UNKNOWN_AUTHOR; }
        }

        [Category("Features")]
        [Description("The author that executed this action")]
        [Browsable(false)]
        /// <summary>
        /// The author that executed this action (this can be a code or a name)
        /// </summary>
        public string AuthorCodeString { get { return _authorCodeString; } set { _authorCodeString = value; } }
        #endregion

        /// <summary>
        /// Taken from the local clock when the object is built; the two-argument constructor
        /// overwrites it after this() has run.
        /// </summary>
        protected DateTime _actionDate = DateTime.Now;
        /// <summary>
        /// Unknown author name
        /// </summary>
        public const string UNKNOWN_AUTHOR = "Unknow author";
        /// <summary>
        /// Null until set. While null, ToString falls back to the resource text, and serialization
        /// replaces it with an empty string.
        /// </summary>
        protected string _authorCodeString = null;

        #region XML serialization/deserialization
        protected const string _actionDateTagName = "actionDate";
        protected const string _authorCodeStringTagName = "actionAuthorCodeString";

        public override string ToString()
        {
            // Example: author "admin" yields "admin (" plus the date in the current culture's
            // default format plus ")". The UNKNOWN_AUTHOR text is not special-cased here, unlike
            // in HasKnownAuthor.
            if (!MITEBEX_Utils.HasReadableContent(_authorCodeString))
                return FenreTix_Platform.Properties.Resources.MITEBEX_ActionDescriptor_UnknownAuthor;
            StringBuilder sb = new StringBuilder();
            sb.Append(_authorCodeString);
            sb.Append(" (");
            sb.Append(_actionDate);
            sb.Append(")");
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Base empty constructor that set the action date to now
        /// </summary>
        public MITEBEX_ActionDescriptor()
            : base()
        {
        }

        /// <summary>
        /// Base constructor that set the action date and the author
        /// </summary>
        public MITEBEX_ActionDescriptor(DateTime actionDate,
                                    string authorCode)
            : this()
        {
            _actionDate = actionDate;
            _authorCodeString = authorCode;
        }

        #region MITEBEX_ISerializableDeserializable
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _actionDate, _actionDateTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            // The field itself is changed, so after serializing, AuthorCodeString reads as an
            // empty string rather than null.
            if (_authorCodeString == null) _authorCodeString = string.Empty;
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _authorCodeString, _authorCodeStringTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(1026L,
                                                    "nodo",
                                                    "Unable to deserialize because the given xml node is null");
            // Each read receives the current field value as its second argument, and a null author
            // is first turned into an empty string so that argument is never null.
            _actionDate = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<DateTime>(nodo, _actionDate, _actionDateTagName);
            if (_authorCodeString == null)
                _authorCodeString = string.Empty;
            _authorCodeString = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<string>(nodo, _authorCodeString, _authorCodeStringTagName);
        }
        #endregion

        #region MITEBEX_IXmlSerializable
        /// <summary>
        /// This element name is the only thing the creation and last-update descriptors override.
        /// </summary>
        public override string XmlNodeTagName
        {
            get { return "actionDescriptor"; }
        }
        #endregion
    }
}
