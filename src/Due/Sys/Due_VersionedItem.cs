using System;
using Due.Utils;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Espone le proprietà di base per la gestione generale delle informazioni
    /// di versioning
    /// </summary>
    [ComVisible(true)]
    public class Due_VersionedItem
    {
        /// <summary>
        /// Espone la versione come stringa [nn.nn.nnnn.nn] dove nn rappresenta
        /// una quantità
        /// </summary>
        public string VersionString
        {
            get
            {
                // A null Version gives null here, while ToString returns "Unversioned".
                if (this.Version == null) { return null; }
                return Version.ToString();
            }
            set
            {
                if (value == null) { Version = null; return; }
                // A null value clears Version. Any other string is converted by To4Version.
                this.Version = Due_ReflectionUtils.To4Version(value);
            }
        }

        /// <summary>
        /// Espone/Imposta la versione dell'ordine in esame
        /// </summary>
        public System.Version Version
        {
            get;
            set;
        }

        /// <summary>
        /// Espone/Imposta la quantità di version.major
        /// </summary>
        public int VersionMajor {
            get {
                EnsureVersion();
                return this.Version.Major;
            }
            set {
                EnsureVersion();
                // System.Version is immutable, so each setter builds a new instance. Negative
                // values throw ArgumentOutOfRangeException.
                Version = new System.Version(value, this.Version.Minor, this.Version.Build, this.Version.Revision);
            }
        }

        /// <summary>
        /// Espone/Imposta la quantità di version.minor
        /// </summary>
        public int VersionMinor {
            get {
                EnsureVersion();
                return this.Version.Minor;
            }
            set {
                EnsureVersion();
                Version = new System.Version(this.Version.Major, value, this.Version.Build, this.Version.Revision);
            }
        }

        /// <summary>
        /// Espone/Imposta la quantità di version.build
        /// </summary>
        public int VersionBuild {
            get {
                EnsureVersion();
                return this.Version.Build;
            }
            set
            {
                EnsureVersion();
                this.Version = new System.Version(this.Version.Major, this.Version.Minor, value, this.Version.Revision);
            }
        }

        /// <summary>
        /// Espone/Imposta la quantità di version.revision
        /// </summary>
        public int VersionRevision {
            get {
                EnsureVersion();
                return this.Version.Revision;
            }
            set
            {
                EnsureVersion();
                Version = new System.Version(this.Version.Major, this.Version.Minor, this.Version.Build, value);
            }
        }

        private void EnsureVersion()
        {
            // Uses all four components, so Build and Revision are 0 rather than -1.
            if (this.Version == null) { this.Version = new System.Version(0, 0, 0, 0); }
        }

        /// <summary>
        /// Espone la rappresentazione della versione corrente
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.Version == null) { return "Unversioned"; }
            return this.Version.ToString();
        }
    }
}
