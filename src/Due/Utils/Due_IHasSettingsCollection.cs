/*
 * Exposes configuration settings as a NameValueCollection through a property that has no setter.
 */
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Due.Utils
{
    [ComVisible(true)]
    public interface Due_IHasSettingsCollection
    {
        NameValueCollection ManagerConfigurationSettings{ get; }
    }
}
