/*
 * Resolves where the xml providers keep their data. Blank configuration values fall back to
 * defaults, and "~/" virtual paths are mapped by the ASP.NET host when there is one, or else
 * against the application base directory.
 */
using System;
using System.IO;
using System.Web.Hosting;

namespace FenreTix.Classes.Membership
{
    /// <summary>
    /// Helpers of the xml providers: configuration values and paths of their data files
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class MITEBEX_XmlProviderUtil
    {
        public const string DataFolder = "~/public/config";

        public static string GetConfigValue(string configValue, string defaultValue)
        {
            return string.IsNullOrEmpty(configValue) ? defaultValue : configValue;
        }

        public static string MapPath(string path)
        {
            if (HostingEnvironment.IsHosted)
                return HostingEnvironment.MapPath(path);
            // For example, "~/public/config" becomes "public/config" and then "public\config"
            // under BaseDirectory on Windows.
            string rel = path.StartsWith("~") ? path.TrimStart('~', '/', '\\') : path;
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        public static void EnsureDataFoler()
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing when
            // the folder already exists.
            Directory.CreateDirectory(MapPath(DataFolder));
        }
    }
}
