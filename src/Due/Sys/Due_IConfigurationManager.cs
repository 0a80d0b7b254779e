using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Fornisce ai manager la collezione delle impostazioni
    /// </summary>
    [ComVisible(true)]
    public interface Due_IConfigurationManager
    {
        NameValueCollection ManagerConfigurationSettings { get; }
    }
}
