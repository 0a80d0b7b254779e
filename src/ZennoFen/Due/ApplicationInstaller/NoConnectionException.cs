using System;

namespace ZennoFen.Due.ApplicationInstaller
{
    /// <summary>
    /// Excepion rised when machine cannot check for updates because no connection is found.
    /// </summary>
    public class NoConnectionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoConnectionException"/> class.
        /// </summary>
        public NoConnectionException() { }
    }
}
