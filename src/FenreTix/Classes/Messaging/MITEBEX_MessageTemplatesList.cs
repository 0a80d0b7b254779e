using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;


//FenreTix namespaces
using FenreTix.Classes.Utils;
using FenreTix.Classes.Text;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Xml;


namespace FenreTix.Classes.Messaging
{
    /// <summary>
    ///  List of message templates for mail generation
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_MessageTemplatesList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_MessageTemplate>
    {

        #region Control vars

        private MITEBEX_IDAL _messageTemplateStylesSource = null;
        #endregion

        #region Metodi pubblici
        /// <summary>
        /// Costruttori
        /// </summary>
        public MITEBEX_MessageTemplatesList(MITEBEX_IDAL messageTemplateStylesSource)
        {
            // The source is passed to every template this list creates while deserializing.
            this.SetMessageTemplateStylesDataSource(messageTemplateStylesSource);
        }

        /// <summary>
        /// Descrizione testuale dell'oggetto
        /// </summary>
        public override string ToString()
        {
            return string.Format("Email templates list: {0} elements contained", this.Count);
        }
        #endregion

        #region Xml serialization members implementation


        /// <summary>
        /// Must match the XmlNodeTagName of MITEBEX_MessageTemplate.
        /// </summary>
        public override string GetInnerElementTagName()
        {
            return "messageTemplate";
        }

        /// <summary>
        /// Gets the message template identified by the given key
        /// </summary>
        /// <param name="templateKey"></param>
        public MITEBEX_MessageTemplate GetByTemplateKey(string templateKey)
        {
            // Null or empty keys never match, even though templates can have an empty key.
            if (string.IsNullOrEmpty(templateKey))
            {
                return null;
            }

            using (IEnumerator<MITEBEX_MessageTemplate> enumer = this.GetEnumerator())
            {
                while (enumer.MoveNext())
                {
                    MITEBEX_MessageTemplate thisTemplate = enumer.Current;
                    // Ordinal, case-sensitive comparison; the first match in list order is
                    // returned.
                    if (thisTemplate.Key == templateKey)
                    {
                        return thisTemplate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Template deserialization seems to be faster without consistency check
        /// </summary>
        public override bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }

        #endregion

        #region Abstract members implementation

        /// <summary>
        /// Does not allow lists containing same objects
        /// </summary>
        public override bool AllowDuplicatedItems()
        {
            return false;
        }

        /// <summary>
        /// Does not allow null items in list
        /// </summary>
        public override bool AllowNullItems()
        {
            return false;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Istanzia un messageTemplate (no type checks)
        /// </summary>
        protected override MITEBEX_MessageTemplate GetNewItemInstance(XmlNode n)
        {
            // The node is ignored here; the caller fills the new template from it afterwards.
            return new MITEBEX_MessageTemplate(_messageTemplateStylesSource);
        }
        #endregion
        #region Privates

        private void SetMessageTemplateStylesDataSource(MITEBEX_IDAL messageTemplateStylesSource)
        {
            if (messageTemplateStylesSource == null)
            {
                throw new MITEBEX_ArgumentNullException(761, "messageTemplateStylesSource"
                  , "Cannot create a message template without a valid Message Template Styles Data Source");
            }

            _messageTemplateStylesSource = messageTemplateStylesSource;
        }
        #endregion
    }

}
