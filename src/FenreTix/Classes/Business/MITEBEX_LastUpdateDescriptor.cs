using System.ComponentModel;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Descriptor containing the last modification date, the author and the information
    /// of the last modification of an item
    /// </summary>
    [TypeConverter(typeof(MITEBEX_LastUpdateDescriptorConverter))]
    [Browsable(true)]
    [Description("The last modification date, author and environment information of an item")]
    [ComVisible(true)]
    public sealed class MITEBEX_LastUpdateDescriptor : MITEBEX_ActionDescriptor,
                                                   MITEBEX_ILastUpdateDescriptor
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MITEBEX_LastUpdateDescriptor()
            : base()
        {
        }

        #region MITEBEX_IXmlSerializable
        /// <summary>
        /// Tag name that tells last-update data apart from other action descriptors in XML.
        /// </summary>
        public override string XmlNodeTagName
        {
            get { return "lastUpdateDescriptor"; }
        }
        #endregion
    }
}
