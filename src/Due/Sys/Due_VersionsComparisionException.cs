using System;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Exposes a type specialized for version comparision execption (also it carry the comparision information)
    /// </summary>
    [ComVisible(true)]
    public class Due_VersionsComparisionException : FenreTix.Classes.Utils.MITEBEX_InvalidOperationException {

        /// <summary>
        /// Espone le informazioni in comparazione delle versioni fra server e client
        /// </summary>
        public Due_VersionsComparision VersionsComparision { get; private set; }

        /// <summary>
        /// Creates a new instance of a specialized exception for version evaluation
        /// </summary>
        /// <param name="code"></param>
        /// <param name="versionsComparision"></param>
        public Due_VersionsComparisionException(long code, Due_VersionsComparision versionsComparision) : base(code)
        {
            // The comparison may be null. It is stored as given.
            VersionsComparision = versionsComparision;
        }

        /// <summary>
        /// Creates a new instance of a specialized exception for version evaluation
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        /// <param name="versionsComparision"></param>
        public Due_VersionsComparisionException(long code, String message, Due_VersionsComparision versionsComparision)
            : base(code, message)
        {
            VersionsComparision = versionsComparision;
        }

        /// <summary>
        /// Creates a new instance of a specialized exception for version evaluation
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        /// <param name="versionsComparision"></param>
        public Due_VersionsComparisionException(long code, String message, Exception innerException, Due_VersionsComparision versionsComparision)
            : base(code, message, innerException)
        {
            VersionsComparision = versionsComparision;
        }
    }
}
