using System.Web.Security;
using System.Web.Configuration;
using FenreTix.Classes.IO;
using System.IO;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Each manager handles one folder and that folder's own web configuration file.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IWebFolderAuthorizationRulesManager :
        MITEBEX_IWebAuthorizationDrivenObject
    {

        #region Properties

        RoleProvider RolesProviderInUse { get; }

        MembershipProvider MembershipProviderInUse { get; }

        /// <summary>
        /// Gets the name of the file related to this security manager.
        /// Each security manager is responsible for its own web configuration file.
        /// </summary>
        string FileName { get; } 

        /// <summary>
        /// Gets the path which contains this specific Web Folder Authorization Rules Manager.
        /// </summary>
        string FolderPath { get; }

        string BasePath { get; }

        string BaseUrl { get; } 

        #endregion

        #region Virtual Methods 

        /// <summary>
        /// Gives the configuration file name used for the folder.
        /// </summary>
        string GetWebConfigurationFileName();
        
        /// <summary>
        /// Makes sure the configuration file exists and returns a FileInfo for it.
        /// </summary>
        FileInfo EnsureWebConfigurationDescriptor(); 

        #endregion

    }

}
