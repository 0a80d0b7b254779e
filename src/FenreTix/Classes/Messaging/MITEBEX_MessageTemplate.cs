/*
 * Holds a titled text paragraph that also carries a key, and keeps a required handle to a styles
 * data source that every constructor checks for null. On serialization the base paragraph is
 * written first and a "key" element follows; deserialization reads them back in the same order.
 * The Body text is not used as message content here: GetStyleSheet and SetStyleSheet wrap it in a
 * string code and use it to load or store an XSL document in the styles source. GetStyleSheet then
 * compiles what it loaded. RemoveString edits only the title.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;


// FenreTix namespaces
using FenreTix.Classes.Utils;
using FenreTix.Classes.Text;
using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.DataSource;

namespace FenreTix.Classes.Messaging
{
    /// <summary>
    /// Rappresenta un template XML per un messaggio di posta
    /// elettronica
    /// </summary>
    [Browsable(true)]
    [Description("Message template constituted by a title, an identification key and a stylesheet identification key")]
    [ComVisible(true)]
    public sealed class MITEBEX_MessageTemplate : MITEBEX_GenericTextParagraph<string, string>
    {
        #region Control vars

        /// <summary>
        /// Constructors store the raw argument here, without the SafeCastToString conversion that
        /// the Key setter applies.
        /// </summary>
        private string _key = string.Empty;
        /// <summary>
        /// The same tag name is used to write the key and to read it back, so the two stay in step.
        /// </summary>
        private const string _keyTagName = "key";

        /// <summary>
        /// Every constructor sets this through SetMessageTemplateStylesDataSource, which rejects
        /// null, so GetStyleSheet and SetStyleSheet can use it without a check.
        /// </summary>
        private MITEBEX_IDAL _messageTemplateStylesSource = null;

        #endregion

        #region Properties

        /// <summary>
        /// Get/Set the template key
        /// </summary>
        [Browsable(true)]
        [Description("The key that uniquely identifies the template")]
        public string Key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = MITEBEX_Utils.SafeCastToString(value);
            }
        }

        #endregion

        #region Metodi pubblici

        /// <summary>
        /// Costruttori
        /// </summary>
        public MITEBEX_MessageTemplate(MITEBEX_IDAL messageTemplateStylesSource) : base()
        {
            this.SetMessageTemplateStylesDataSource(messageTemplateStylesSource);
        }

        public MITEBEX_MessageTemplate(string k, MITEBEX_IDAL messageTemplateStylesSource) : base()
        {
            _key = k;

            this.SetMessageTemplateStylesDataSource(messageTemplateStylesSource);
        }

        public MITEBEX_MessageTemplate(string k, string tl, MITEBEX_IDAL messageTemplateStylesSource)
            : base(tl)
        {
            _key = k;

            this.SetMessageTemplateStylesDataSource(messageTemplateStylesSource);
        }

        public MITEBEX_MessageTemplate(string k, string tl, string tx, MITEBEX_IDAL messageTemplateStylesSource)
            : base(tl, tx)
        {
            _key = k;

            this.SetMessageTemplateStylesDataSource(messageTemplateStylesSource);
        }

        /// <summary>
        /// Serializza il template e lo aggiunge come nodo figlio di parentNode
        /// </summary>
        /// <param name="parentNode">Nodo xml a cui attaccare questo template</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            // The key element is added after the base content, under the node that
            // base.SerializeIntoXmlNode has just filled.
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _key, _keyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Descrizione testuale dell'oggetto
        /// </summary>
        public override string ToString()
        {
            return this.GetType().Name + " (Key=" + _key + "; Title=" + _title + "; Body=" + _body + ")";
        }

        #endregion

        #region MITEBEX_IXmlDeserializer Members

        public override void FromXmlNode(XmlNode nodo)
        {
            // Checked here, before the base call, so a null node raises error 754 from this class.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(754, "nodo", "Unable to deserialize because the given xml node is null");

            // Failures inside the base deserialization pass through unwrapped; only a failure
            // reading the key below becomes error 1133.
            base.FromXmlNode(nodo);
            try
            {
                _key = this.SerializationProcessor.FromParentXmlNode<string>(nodo, _key, _keyTagName);
            }
            catch (Exception ex)
            {
                throw new MITEBEX_DeserializationException(1133, "Unable to deserialize the message template", ex);
            }
        }

        #endregion

        #region Xml members implementation

        public override string XmlNodeTagName
        {
            get
            {
                // The templates list reads its items by the inner element tag name
                // "messageTemplate", so the two strings must stay equal.
                return "messageTemplate";
            }
        }

        #endregion

        /// <summary>
        /// Rimozione testo dal titolo
        /// </summary>
        public override int RemoveString(string txt)
        {
            // A null or empty string returns early because string.Replace throws on a null or
            // empty old value.
            if (string.IsNullOrEmpty(txt))
            {
                return 0;
            }

            // Return value
            int ret = 0;

            // Controlla titolo
            ret = ret + MITEBEX_Utils.NumberOfOccurrences(_title, txt, true);
            // Only the title changes and the body is left alone; for example, removing "ab" from
            // the title "ab-ab" leaves "-".
            _title = _title.Replace(txt, string.Empty);

            return ret;
        }

        /// <summary>
        /// Operazioni relative alla stylesheet da utilizzare
        /// </summary>
        public System.Xml.Xsl.XslCompiledTransform GetStyleSheet(MITEBEX_IIdentityProfile identity)
        {
            // Check if we have a valid Body content
            if (!MITEBEX_Utils.HasReadableContent(this.Body))
            {
                // With no readable body there is no code to look up, so callers must handle a null
                // transform.
                return null;
            }

            // The body text serves as the lookup code in the styles source, and the identity
            // profile goes along with the load.
            XmlNode stylesheetNode = _messageTemplateStylesSource.LoadData(new MITEBEX_StringCode(this.Body), identity);
            MITEBEX_CompositeXslCompiledTransform compiledTransform = new MITEBEX_CompositeXslCompiledTransform();
            compiledTransform.Initialize(stylesheetNode, identity);

            // Only the compiled transform is returned; the composite wrapper built above is
            // discarded.
            return compiledTransform.CompiledTransform;
        }

        public void SetStyleSheet(string xslContent, MITEBEX_IIdentityProfile identity)
        {
            // The XSL string is parsed into a DOM first, so malformed XSL fails here before
            // anything is saved.
            XmlNode xslXml = MITEBEX_UtilsXml.GetDOMFromString(xslContent);
            // The DOM is saved under the current body code with overwrite allowed, so a later
            // GetStyleSheet with the same body reads this content back; no readable-content check
            // on the body is made here.
            _messageTemplateStylesSource.SaveData(xslXml, new MITEBEX_StringCode(this.Body),
              DataSource.MITEBEX_DataSourceSaveMode.AllowOverwrite, identity);
        }

        #region Privates

        private void SetMessageTemplateStylesDataSource(MITEBEX_IDAL messageTemplateStylesSource)
        {
            if (messageTemplateStylesSource == null)
            {
                // Error 755 identifies a template built without a styles source.
                throw new MITEBEX_ArgumentNullException(755, "messageTemplateStylesSource"
                  , "Cannot create a message template without a valid Message Template Styles Data Source");
            }

            _messageTemplateStylesSource = messageTemplateStylesSource;
        }
        #endregion
        #region Accessi ai singoli campi

        /// <summary>
        /// Gets the default template title
        /// Default = string.Empty
        /// </summary>
        protected override string GetDefaultTitle()
        {
            // Title and body both default to an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Gets the default template body
        /// Default = string.Empty
        /// </summary>
        protected override string GetDefaultBody()
        {
            return string.Empty;
        }


        #endregion

    }

}
