/*
 * Declares the core service, which is a plugin host and scripting subscriber reporting product
 * identity, start time and uptime. It also declares a module contract initialized by key or string
 * that can save, reset and supply sub-service data sources. A web core adds site maps, session
 * counters, HTTP modules and session callbacks.
 */
using System;
using System.Collections.Generic; 
using System.Collections;
using System.Runtime.InteropServices;
using FenreTix.Classes.Scripting;
using FenreTix.Classes.Plugins; 
using FenreTix.Classes.Services; 
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Codes;

namespace FenreTix.Classes.SystemCore
{

    #region Abstract Interfaces

    [ComVisible(true)]
    public interface MITEBEX_ISystemCore :
        MITEBEX_IPluginsHost,
        MITEBEX_IService,
        MITEBEX_ISubscribeXmlScriptingCapabilities, 
        MITEBEX_IHasDescription<string>
    {

        #region Properies

        string ProductCredits { get; }

        string ProductName { get; }

        Version ProductVersion { get; }

        string ProductTrademark { get; }

        string ProductCopyright { get; }

        string ProductDevelopers { get; }

        DateTime StartDateTime { get; }

        TimeSpan Uptime { get; }

        #endregion
    }

    [ComVisible(true)]
    public interface  MITEBEX_ISystemCoreModule :
        MITEBEX_IIntializeByKey,
        MITEBEX_Initialize<string>,
        MITEBEX_ISave,
        MITEBEX_IHasCodeString,
        MITEBEX_IResettable
    {
        /// <summary>
        /// Returns the MITEBEX_IDAL data source for sub-services of the given service, chosen with
        /// a plugin product order code string.
        /// </summary>
        MITEBEX_IDAL GetSubServicesDataSource(MITEBEX_IService sss, string pluginProductOrderCodeString);
    }

    /// <summary>
    /// MITEBEX_IHasDescription&lt;string&gt; is listed again although MITEBEX_ISystemCore already
    /// inherits it; in C# the repeated listing adds no members.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IWebSystemCore :
        MITEBEX_ISystemCore, 
        MITEBEX_IHasDescription<string>
    {

        #region Properties

        System.Web.XmlSiteMapProvider NavigationSiteMapProvider { get; }
        
        System.Web.XmlSiteMapProvider AdministrationSiteMapProvider { get; }

        /// <summary>
        /// Both counters are read-only here, so only the implementation can change them.
        /// </summary>
        long AliveSessionsCounter { get; }

        long TotalSessionsCounter { get; }

        SortedList<string, System.Web.IHttpModule> HttpModules { get; }

        /// <summary>
        /// Get the name of the official FenreTix Web logo. 
        /// </summary>
        string WebSiteMainLogoFileName { get; }

        string SearchEngineGuiUrl { get; set; }

        string Keywords { get; set; }

        #endregion

        #region Session Events

        void SessionStart(object sender, EventArgs e, System.Web.SessionState.HttpSessionState sessionState);

        /// <summary>
        /// SessionEnd receives only the session ID string, not the HttpSessionState object that
        /// SessionStart receives.
        /// </summary>
        void SessionEnd(object sender, EventArgs e, string sessionID); 

        #endregion
    }

    #endregion

    #region Events
    [ComVisible(true)]
    public delegate void MITEBEX_SystemCoreEventHandler(object sender, MITEBEX_SystemCoreEventArgs e);
    #endregion
}
