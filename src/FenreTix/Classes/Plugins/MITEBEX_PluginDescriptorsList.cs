/*
 * XML list of plugin descriptors stored under "plugin" elements. It declares that duplicates and
 * null entries are not allowed and that item validity is checked by reflection. Each element
 * starts from a fresh empty descriptor, and the node's content is not inspected when the instance
 * is created.
 */
using FenreTix.Classes.Xml;
using System.Xml;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Plugins
{
    [ComVisible(true)]
    public class MITEBEX_PluginDescriptorsList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_PluginDescriptor>
    {
        protected override MITEBEX_PluginDescriptor GetNewItemInstance(XmlNode n)
        {
            return new MITEBEX_PluginDescriptor();
        }

        public override bool AllowDuplicatedItems()
        {
            return false;
        }

        public override bool AllowNullItems()
        {
            return false;
        }        

        public override bool CheckItemsValidityByReflectionInspection()
        {
            return true;
        }

        public override string GetInnerElementTagName()
        {
            return "plugin";
        }
    }
}
