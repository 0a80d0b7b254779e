using System.Runtime.InteropServices;

namespace FenreTix.Classes.Xml
{
    using GenericInterfaces;

    /// <summary>
    /// Represents an XSL extension object
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_XslExtensionObject : MITEBEX_IHasValue<object>
    {
        /// <summary>
        /// Gets the namespace uri
        /// </summary>
        public string NamespaceUri
        {
            // This is the namespace URI the extension object is meant to be registered under; it
            // can be set after construction, while the value cannot.
            get
            {
                return _namespaceUri;
            }
            set
            {
                _namespaceUri = value;
            }
        }

        /// <summary>
        /// The value
        /// </summary>
        private readonly object _value;

        /// <summary>
        /// Gets the value
        /// </summary>
        public object Value
        {
            get
            {
                // The value is fixed in the constructor and has no setter.
                return _value;
            }
        }

        /// <summary>
        /// This empty default is overwritten by the constructor, which stores nu as given, even if
        /// it is null.
        /// </summary>
        private string _namespaceUri = string.Empty;

        /// <summary>
        /// Initialize an instance of the class.
        /// </summary>
        /// <param name="nu">The namespace uri</param>
        /// <param name="val">The extension value</param>
        public MITEBEX_XslExtensionObject(string nu, object val)
        {
            // No check is made here, so a null namespace URI or value is kept as is.
            _namespaceUri = nu;
            _value = val;
        }
    }
}
