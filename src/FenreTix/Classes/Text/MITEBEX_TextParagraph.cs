using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Translations;
using System.Xml;
using System.Text.RegularExpressions;

using System.Runtime.Serialization;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// A text paragraph with a title and a content. Title and Body are String values.
    /// </summary>
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    [System.ComponentModel.Description("A text paragraph with a title and a content")]
    [System.ComponentModel.Browsable(true)]
    public class MITEBEX_TextParagraph :
            MITEBEX_GenericTextParagraph<String, String>,
            MITEBEX_ITextParagraph, 
            MITEBEX_IHasExtendedProperties,
            MITEBEX_IApplySubstitutionRules,
            MITEBEX_ITranslatableFromCulture
    {
        private const string _extendedPropertiesTagName = "extendedProperties";

        /// <summary>
        /// Initialized at its declaration, so the bag already exists while the base constructor
        /// runs Reset.
        /// </summary>
        private MITEBEX_XmlSerializablePropertyBag _extendedProperties = new MITEBEX_XmlSerializablePropertyBag();

        #region CTORs

        /// <summary>
        /// Construyo una instancia vacia
        /// </summary>
        public MITEBEX_TextParagraph() : base() { }

        /// <summary>
        /// Construyo una instancia copiando el contenido de otra
        /// </summary>
        /// <param name="tp"></param>
        public MITEBEX_TextParagraph(MITEBEX_ITextParagraph<string,string> tp) : base(tp) { }

        /// <summary>
        /// Construyo una instancia proveyendo el nombre
        /// </summary>
        /// <param name="tl"></param>
        public MITEBEX_TextParagraph(string tl) : base(tl) {}

        /// <summary>
        /// Construyo una instancia proveyendo el nombre y el contenido
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="tx"></param>
        public MITEBEX_TextParagraph(string tl, string tx) : base(tl, tx) {}

        /// <summary>
        /// Specialized serialization .ctor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected MITEBEX_TextParagraph(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }        

        #endregion

        /// <summary>
        /// Get the extended properties for this instance
        /// </summary>
        public MITEBEX_IXmlSerializablePropertyBag ExtendedProperties
        {
            // Returns the live bag, not a copy, so changes made through it alter this paragraph.
            get { return _extendedProperties; }
        }

       /// <summary>
        ///  Remove all occurencies of a RAW text
        /// </summary>
        /// <param name="txt"></param>
        public override int RemoveString(string txt)
        {
            if (string.IsNullOrEmpty(txt))
            {
                return 0;
            }

            // Counted before the text is removed, so the returned number refers to the title and
            // body as they were.
            int num = 0 + MITEBEX_Utils.NumberOfOccurrences(_title, txt, true) + MITEBEX_Utils.NumberOfOccurrences(_body, txt, true);
            
            // Matches are removed ignoring case, as they are counted. Title and body must be
            // non-null here.
            _title = Regex.Replace(_title, Regex.Escape(txt), String.Empty, RegexOptions.IgnoreCase);
            _body = Regex.Replace(_body, Regex.Escape(txt), String.Empty, RegexOptions.IgnoreCase);

            return num;
        }

        /// <summary>
        /// Get the default title value
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultTitle()
        {
            return string.Empty;
        }

        /// <summary>
        /// Get the default body value
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultBody()
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Serialize the instance as a Xml node inside the given parent node
        /// </summary>
        /// <param name="parentNode"></param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            // Written after the title and body, inside the same parent node, under
            // "extendedProperties". FromXmlNode reads the same name.
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _extendedProperties, _extendedPropertiesTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Serialize the instance from a Xml node inside a given parent node
        /// </summary>
        /// <param name="nodo"></param>
        public override void FromXmlNode(XmlNode nodo)
        {
            // The base call rejects a null node and resets title and body before the bag is read.
            base.FromXmlNode(nodo);
            _extendedProperties = SerializationProcessor.FromParentXmlNode(nodo, _extendedProperties, _extendedPropertiesTagName, _extendedProperties);
        }

        #region MITEBEX_IApplySubstitutionRules Members

        /// <summary>
        /// Apply a set of substitution rules
        /// </summary>
        /// <param name="rules"></param>
        public void ApplySubstitutionRules(MITEBEX_ISubstitutionRulesList rules)
        {
            if (rules == null)
            {
                throw new MITEBEX_ArgumentNullException(1346, "rules", 
                    "Cannot apply substitutions for a null rules list");
            }

            // Title and body are each passed through the whole list, so rule order applies to each
            // one separately.
            Title = rules.Apply(Title);
            Body = rules.Apply(Body);

            // Apply substitutions over the extended properties too
            ExtendedProperties.ApplySubstitutionRules(rules);
        }

        #endregion

        #region MITEBEX_ITranslatableFromCulture Members

        /// <summary>
        /// Translate this instance using a given translation service, using the source and destination cultures properties as 
        /// parameters
        /// </summary>
        /// <param name="sourceCultureInfo"></param>
        /// <param name="destinationCultureInfo"></param>
        /// <param name="contentType"></param>
        /// <param name="translationService"></param>
        public void TranslateTo(System.Globalization.CultureInfo sourceCultureInfo, System.Globalization.CultureInfo destinationCultureInfo, string contentType, MITEBEX_ITranslatorService translationService)
        {
            // Title and body are translated in separate calls, so the service never sees them
            // together. translationService must not be null.
            this.Title = translationService.Translate(Title, sourceCultureInfo, destinationCultureInfo, contentType);
            this.Body = translationService.Translate(Body, sourceCultureInfo, destinationCultureInfo, contentType);
        }

        #endregion
    }
}
