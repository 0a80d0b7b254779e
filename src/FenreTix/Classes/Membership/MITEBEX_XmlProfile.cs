/*
 * Plain public-field holder for one user's profile: key, names, string and binary values, and
 * update time.
 */
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Membership
{
    [ComVisible(true)]
    public class MITEBEX_XmlProfile
    {
        public Guid UserKey = Guid.Empty;
        public string Names = string.Empty;
        public string ValuesString = string.Empty;
        /// <summary>
        /// Starts null, unlike the other string fields, which start empty.
        /// </summary>
        public string ValuesBinary;
        public DateTime LastUpdated = DateTime.Now;
    }
}
