using System.Runtime.InteropServices;


namespace FenreTix.Classes.Xml
{
    using GenericInterfaces;

    /// <summary>
    /// Represents an XSL parameter
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_XslParameter : MITEBEX_IHasName<string>, MITEBEX_IHasValue<object>
    {
        /// <summary>
        /// Gets the namespace uri
        /// </summary>
        public string NamespaceUri
        {
            // This namespace URI goes with Name to identify the parameter.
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
        /// Gets the name
        /// </summary>
        public string Name
        {
            // Name and NamespaceUri can both be changed after construction, but Value can only be
            // set in the constructor.
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// The value
        /// </summary>
        private object _value;

        /// <summary>
        /// Gets the value
        /// </summary>
        public object Value
        {
            get
            {
                // _value is never reassigned after construction, even though the field is not
                // readonly.
                return _value;
            }
        }

        /// <summary>
        /// The name
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// The namespace uri
        /// </summary>
        private string _namespaceUri = string.Empty;

        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="n">The parameter name</param>
        /// <param name="nu">The namespace uri</param>
        /// <param name="val">The parameter value</param>
        public MITEBEX_XslParameter(string n, string nu, object val)
        {
            // These empty-string initializers are always overwritten here, so null arguments end
            // up stored as null.
            _name = n;
            _namespaceUri = nu;
            // The value is stored by reference, so changes made through the caller's object also
            // show up here.
            _value = val;
        }
    }
}
