using System.ComponentModel;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Descriptor containing the date and the author of the creation of an item
    /// </summary>
    [TypeConverter(typeof(MITEBEX_CreationDescriptorConverter))]
    [Browsable(true)]
    [Description("The creation date, author and environment information of an item")]
    [ComVisible(true)]
    public sealed class MITEBEX_CreationDescriptor : MITEBEX_ActionDescriptor,
                                                 MITEBEX_ICreationDescriptor
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MITEBEX_CreationDescriptor() : base()
        {
        }

        #region MITEBEX_IXmlSerializable
        /// <summary>
        /// Tag name that tells creation data apart from other action descriptors in XML.
        /// </summary>
        public override string XmlNodeTagName
        {
            get { return "creationDescriptor"; }
        }
        #endregion
    }
}
