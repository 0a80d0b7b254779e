using System.Runtime.InteropServices;
using FenreTix.Classes.Xml;
using System.Xml;

namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Represents a list of format (sizes)
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ThumbnailFormatList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_ThumbnailFormat>
    {
        /// <summary>
        /// see base class
        /// </summary>
        protected override MITEBEX_ThumbnailFormat GetNewItemInstance(XmlNode n)
        {
            // Duplicate and null formats are rejected.
            return new MITEBEX_ThumbnailFormat();
        }

        /// <summary>
        /// see base class
        /// </summary>
        public override bool AllowDuplicatedItems()
        {
            return false;
        }

        /// <summary>
        /// see base class
        /// </summary>
        public override bool AllowNullItems()
        {
            return false;
        }

        /// <summary>
        /// see base class
        /// </summary>
        public override bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }

        /// <summary>
        /// see base class
        /// </summary>
        public override string GetInnerElementTagName()
        {
            // Each format is written under this element name.
            return "thumbnailFormat";
        }
    }
}
