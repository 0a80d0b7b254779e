namespace Due.Sys
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Use this exception to wrap an exception which was expected to rise and can
    /// be displayed to the user as a proper user error. Note that the desired information
    /// to be displayed must be written in the Message
    /// </summary>
    [ComVisible(true)]
    public class Due_ExpectedException:Exception
    {
        /// <summary>
        /// The message is what gets shown to the user, so it must be written for them.
        /// </summary>
        public Due_ExpectedException(string message)
            : base(message)
        {
        }

    }
}
