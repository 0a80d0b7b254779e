using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Xsl;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Classe composita che espone i dettagli di un <see cref="XslCompiledTransform"/> nascondendone l'accesso, per poterli usare anche in bindings esterni (.Net clr, COM, ...) senza esplicitare la natura della classe incapsulata.<br />
    /// Per maggiori dettagli riguardanti <see cref="XslCompiledTransform"/> si faccia riferimento al suo <a href="http://msdn.microsoft.com/it-it/library/system.xml.xsl.xslcompiledtransform.aspx" target="_blank">sito MSDN</a>.
    /// </summary>
    /// <seealso cref="MITEBEX_UtilsXml"/>
    /// <since>2.0</since>
    /// <version>1.0 (20121124)</version>
    [ComVisible(true)]
    public class MITEBEX_CompositeXslCompiledTransform : MITEBEX_Initialize<string>, MITEBEX_Initialize<FileInfo>, MITEBEX_Initialize<XmlNode>, MITEBEX_IResettable
    {
        #region [COSTRUTTORI]

        /// <summary>
        /// Starts empty: the compiled transform is null and both strings are empty until an
        /// Initialize overload runs.
        /// </summary>
        public MITEBEX_CompositeXslCompiledTransform()
        {
            Reset();
        } // MITEBEX_CompositeXslCompiledTransform

        public MITEBEX_CompositeXslCompiledTransform(string fileUri, MITEBEX_IIdentityProfile identity)
        {
            Initialize(fileUri, identity);
        } // MITEBEX_CompositeXslCompiledTransform


        public MITEBEX_CompositeXslCompiledTransform(FileInfo file, MITEBEX_IIdentityProfile identity)
        {
            Initialize(file, identity);
        } // MITEBEX_CompositeXslCompiledTransform

        #endregion [COSTRUTTORI]
        #region [INIT]

        public void Initialize(FileInfo file, MITEBEX_IIdentityProfile identity)
        {
            if (file == null)
            {
                throw new MITEBEX_ArgumentNullException(554, "file", "Cannot generate a XslCompiledTransform with a null FileInfo");
            } // if (file == null)

            Initialize(file.FullName, identity);
        } // Initialize

        /// <summary>
        /// Reset runs first, so a path that fails the check leaves the object empty rather than
        /// holding the previous stylesheet.
        /// </summary>
        public void Initialize(string filePath, MITEBEX_IIdentityProfile identity)
        {
            Reset();

            if (!MITEBEX_Utils.HasReadableContent(filePath))
            {
                throw new MITEBEX_ArgumentException(555, "Cannot generate a XslCompiledTransform with a null or empty file path", "filePath");
            } // if (!MITEBEX_Utils.HasReadableContent(filePath))

            // The file is read twice, once to compile it and once to keep its markup as text. A
            // load failure in either step throws and leaves _filePath empty.
            _compiledTransform = new XslCompiledTransform();
            _compiledTransform.Load(filePath);

            XmlDocument xsl = new XmlDocument();
            xsl.Load(filePath);

            // _filePath is set only after both loads have succeeded, so a non-empty FilePath means
            // this path was compiled.
            _xslDomContent = xsl.OuterXml;
            _filePath = filePath;
        } // Initialize


        /// <summary>
        /// This overload does not call Reset, so FilePath keeps whatever value it had before. A
        /// null value throws a NullReferenceException on the OwnerDocument access.
        /// </summary>
        public void Initialize(XmlNode value, MITEBEX_IIdentityProfile identity)
        {
            _compiledTransform = new XslCompiledTransform();
            
            if (value is XmlDocument)
            {
                _xslDomContent = value.OuterXml;
                _compiledTransform.Load(value);
            } // if (value is XmlDocument)
            else
            {
                _xslDomContent = value.OwnerDocument.OuterXml;
                _compiledTransform.Load(value.OwnerDocument);
            } // if-else (value is XmlDocument)
        } // Initialize

        #endregion [INIT]

        #region [PROPRIETA']

        #region x[XslDomContent (string)]

        /// <remarks>
        /// Permette di accedere alla sezione del DOM dell'XSL compilato come stringa.<br />
        /// </remarks>
        public String XslDomContent
        {
            get { return _xslDomContent; }
        } // XslDomContent

        #endregion x[XslDomContent (string)]

        #region x[FilePath (string)]

        /// <remarks>
        /// Permette di accedere al nome del file da cui si ritiene sia stato ottenuto il trasformatore.<br />
        /// </remarks>
        public String FilePath
        {
            get { return _filePath; }
        } // FilePath

        #endregion x[FilePath (string)]

        #region x[CompiledTransform (XslCompiledTransform)]

        /// <remarks>
        /// Permette di accedere al compilato di trasformazione.<br />
        /// </remarks>
        public XslCompiledTransform CompiledTransform
        {
            get { return _compiledTransform; }
        } // CompiledTransform

        #endregion x[CompiledTransform (XslCompiledTransform)]
        #endregion [PROPRIETA']
        #region [CAMPI PRIVATI]

        /// <summary>
        /// Null until an Initialize overload succeeds, and null again after Reset.
        /// </summary>
        private XslCompiledTransform _compiledTransform;
        private string _xslDomContent = String.Empty;
        private string _filePath = String.Empty;

        #endregion [CAMPI PRIVATI]
        #region [METODI]

        /// <summary>
        /// Restores the state of the parameterless constructor.
        /// </summary>
        public void Reset()
        {
            _compiledTransform = null;
            _xslDomContent = String.Empty;
            _filePath = String.Empty;
        } // Reset

        #endregion [METODI]
    } // Classe MITEBEX_CompositeXslCompiledTransform
} // Namespace FenreTix.Classes.Xml
