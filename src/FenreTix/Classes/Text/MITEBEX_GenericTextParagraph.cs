using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.Xml;

using System.Runtime.Serialization;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// A text paragraph with a title and a boby
    /// </summary>
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public abstract class MITEBEX_GenericTextParagraph<TTitle, TBody> : 
            MITEBEX_XmlSerializableDeserializable,
            MITEBEX_ITextParagraph<TTitle, TBody> where TTitle : class where TBody : class
    {
        #region Fields and mmbers

        /// <summary>
        /// A paragraph content
        /// </summary>
        protected TBody _body;

        /// <summary>
        /// A paragraph title
        /// </summary>
        protected TTitle _title;

        private const string _titleTagName = "title";
        private const string _bodyTagName = "body";

        #endregion

        #region Properties

        /// <summary>
        /// The title of this text paragraph
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Description("The title of this text paragraph")]
        public TTitle Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// The content of this text paragraph
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Description("The content of this text paragraph")]
        public TBody Body
        {
            get { return _body; }
            set { _body = value; }
        }

        #endregion

        #region CTORs

        /// <summary>
        /// Construyo una instancia vacia
        /// </summary>
        protected MITEBEX_GenericTextParagraph()
            : base()
        {
            // Reset calls the abstract default getters from the constructor. A derived override
            // therefore runs before the derived constructor body and must not rely on that body
            // having run.
            Reset();
        }

        /// <summary>
        /// Construyo una instancia copiando el contenido de otra
        /// </summary>
        /// <param name="tp"></param>
        protected MITEBEX_GenericTextParagraph(MITEBEX_ITextParagraph<TTitle, TBody> tp)
            : base()
        {
            Reset();
            FromInstance(tp);
        }

        /// <summary>
        /// Construyo una instancia proveyendo el nombre
        /// </summary>
        /// <param name="tl"></param>
        protected MITEBEX_GenericTextParagraph(TTitle tl)
            : base()
        {
            Reset();
            _title = tl;
        }

        /// <summary>
        /// Construyo una instancia proveyendo el nombre y el contenido
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="tx"></param>
        protected MITEBEX_GenericTextParagraph(TTitle tl, TBody tx)
            : base()
        {
            Reset();
            _title = tl;
            _body = tx;
        }

        /// <summary>
        /// Specialized serialization .ctor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected MITEBEX_GenericTextParagraph(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Xml implementation

        /// <summary>
        /// Serializar el objeto como un nodo de Xml
        /// </summary>
        /// <param name="parentNode">El nodo principal en el que se debe grabar el esquema</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            // Title and body are written as child elements named "title" and "body" of the parent
            // node. FromXmlNode reads the same names, so renaming one side breaks reading stored
            // XML.
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _title, _titleTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _body, _bodyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }
        
        /// <summary>
        /// Deserializar el objeto desde un nodo de Xml
        /// </summary>
        /// <param name="nodo">El nodo en donde se encuentra la definicion del objeto</param>
        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
            {
                throw new MITEBEX_ArgumentNullException(633, "nodo", "Unable to deserialize because the given xml node is null");
            }

            // Reset first so the values handed to the reader are the defaults, not whatever the
            // instance held before.
            Reset();
            _title = SerializationProcessor.FromParentXmlNode(nodo, _title, _titleTagName);
            _body = SerializationProcessor.FromParentXmlNode(nodo, _body, _bodyTagName);
        }

        #endregion

        /// <summary>
        /// Length of the text contained in this paragraph
        /// </summary>
        public int GetTextContentLength()
        {
            // Throws when the title or body is null. Example: title "Intro" and body "Hello" give
            // 10, since no separator is counted.
            return _title.ToString().Length + _body.ToString().Length;
        }

        /// <summary>
        /// Length of the text contained in this paragraph
        /// </summary>
        public int TextContentLength
        {
            get 
            {
                return GetTextContentLength();
            }
        }

        /// <summary>
        /// Overridable: return the Xml serialization node name for this class. Used during Xml serialization.
        /// The serialization node name must start with a lower case letter and must be a valid Xml node name.
        /// Node names are case sensitive.
        /// </summary>
        public override string XmlNodeTagName
        {
            get
            {
                // Derived classes share this element name unless they override it.
                return "textParagraph";
            }
        }

        /// <summary>
        /// Build a string with the basic information about state of this instance
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParametersCA1021", Justification = "specialized procedure")]
        public override string ToString()
        {            
            // Uses the platform line break.
            return ToString(Environment.NewLine);
        }

        /// <summary>
        /// Format the instance contents into a string, using the specified line breaks
        /// </summary>
        /// <param name="lineBreak"></param>
        /// <returns></returns>
        public string ToString(string lineBreak)
        {
            StringBuilder sb = new StringBuilder();

            // The title must not be null. The body is added after the line break only when its
            // text is non-empty. Example: ("A", "B") with "\n" gives "A\nB", and ("A", "") gives
            // "A".
            sb.Append(_title.ToString());

            if (_body != null && _body.ToString().Length > 0)
            {
                sb.Append(lineBreak);
                sb.Append(_body);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Remove all occurencies of a RAW text
        /// </summary>
        /// <param name="txt"></param>
        public abstract int RemoveString(string txt);


        /// <summary>
        /// Removes all ocurrences of a placeholder (a text enclosed by the ~ symbol). 
        /// The ~ symbol is added to the input text
        /// </summary>
        /// <param name="placeHolderKey"></param>
        /// <returns>The number of removed ocurrences</returns>
        public int RemovePlaceHolder(string placeHolderKey)
        {
            // A null or empty key removes nothing and returns 0, so a bare "~~" is never removed.
            if (string.IsNullOrEmpty(placeHolderKey))
            {
                return 0;
            }

            // Example: key "name" removes every "~name~".
            string realPlaceHolderKey = "~" + placeHolderKey + "~";
            return RemoveString(realPlaceHolderKey);
        }

        /// <summary>
        /// Copy contents from an instance
        /// </summary>
        /// <param name="obj"></param>
        public void FromInstance(MITEBEX_ITextParagraph<TTitle, TBody> obj)
        {
            if (obj == null)
            {
                throw new MITEBEX_ArgumentNullException(634, "obj", "Cannot initialize from a null text paragraph reference");
            }

            // Only references are copied. For mutable types, both paragraphs then share the same
            // title and body objects.
            _title = obj.Title;
            _body = obj.Body;
        }

        /// <summary>
        /// Reset the onstance contents as if it was just build
        /// </summary>
        public void Reset()
        {
            _title = GetDefaultTitle();
            _body = GetDefaultBody();
        }

        /// <summary>
        /// Get the default title value
        /// </summary>
        /// <returns></returns>
        protected abstract TTitle GetDefaultTitle();

        /// <summary>
        /// Get the default body value
        /// </summary>
        /// <returns></returns>
        protected abstract TBody GetDefaultBody();
    }
}
