namespace Due.Sys
{
    using System;
    using System.Management;
    using log4net;
    using Due.Utils;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Utilities regarding antiviruses
    /// </summary>
    [ComVisible(true)]
    public static class Due_AntivirusUtils
    {
        private static ILog _log = LogManager.GetLogger(typeof(Due_AntivirusUtils));

        /// <summary>
        /// Returns the state of the antivirus presence. The precise status is not available because microsoft does not provide a uniform SecurityCenter object path accross windows release and service pack version. This way we determine if an antivirus is installed.
        /// <version>47.0.2651.18619</version>
        /// </summary>
        /// <returns>Returns true if an antivirus is installed, false if it is not installed and null of the information couldnot be determined</returns>
        public static bool? IsAntivirusInstalled()
        {
            // Both namespaces are queried because Windows versions differ in which one holds
            // AntivirusProduct. A namespace that fails to answer yields null.
            bool? securityCenterObjPathPresent = IsAntivirusInstalled(@"\\" + Environment.MachineName + @"\root\SecurityCenter");
            bool? securityCenter2ObjPathPresent = IsAntivirusInstalled(@"\\" + Environment.MachineName + @"\root\SecurityCenter2");

            // The result is null only when both queries failed. One failure plus one empty result
            // gives false.
            if (securityCenter2ObjPathPresent == null && securityCenterObjPathPresent == null)
            {
                return null;
            }
            // A true from either namespace wins.
            if (securityCenterObjPathPresent == true || securityCenter2ObjPathPresent == true)
            {
                return true;
            }
            return false;
        }

        private static bool? IsAntivirusInstalled(string wmipathstr)
        {
            if (!Due_StringUtils.HasContent(wmipathstr))
            {
                return null;
            }
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmipathstr, "SELECT * FROM AntivirusProduct");
                // Any product instance counts, whatever its enabled or up-to-date state.
                return searcher.Get().Count > 0;
            }
            catch (Exception e)
            {
                _log.Error("IsAntivirusInstalled on path '" + wmipathstr + "'", e);
                // Failures are logged and reported as "unknown" instead of being thrown.
                return null;
            }
        }
    }
}
