/*
 * Client-side system core that gives any non-null plugin the core's own data source, so every
 * plugin asking this core shares one source.
 */
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Plugins;
using FenreTix.Classes.Utils;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.SystemCore
{
    /// <summary>
    /// Defines a core for a client system module/component
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ClientSystemCore :
        MITEBEX_SystemCoreBase
    {
        public MITEBEX_ClientSystemCore(Assembly aa)
            :
            base(aa)
        { }

        public override MITEBEX_IDAL GetPluginDataSource(MITEBEX_IPlugin plugin)
        {
            if (plugin == null)
                throw new MITEBEX_ArgumentNullException(6684, "plugin", "Unable to return a valid " + typeof(MITEBEX_IDAL) + " e for a null plugin");
            // The plugin is only checked for null. Which plugin asks makes no difference to the
            // result.
            return Source;
        }
    }
}
