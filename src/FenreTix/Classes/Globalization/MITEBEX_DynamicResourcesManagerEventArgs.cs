/*
 * An event payload that exposes a single locale manager, set once at construction and then only
 * readable.
 */
using System;
using System.Timers;
using System.Resources;
using log4net;

namespace FenreTix.Classes.Globalization
{
    /// <summary>
    /// EventArgs for dynamic resources
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DynamicResourcesManagerEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the manager passed to the constructor can't be swapped later; null is
        /// accepted as is.
        /// </summary>
        private readonly MITEBEX_ILocaleManager localeManager;

        public MITEBEX_DynamicResourcesManagerEventArgs(MITEBEX_ILocaleManager lm)
        {
            localeManager = lm;
        }

        /// <summary>
        /// local accesator
        /// </summary>
        public MITEBEX_ILocaleManager LocaleManager
        {
            get { return localeManager; }
        }
    }
}
