using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    /// <summary>
    /// Exception type for container errors, with the three usual constructors.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ContainerException : Exception
    {

        #region constructors
        
        /// <summary>
        /// Initializes a new instance of the MITEBEX_ContainerException class.
        /// </summary>
        public MITEBEX_ContainerException()
        {}
        
        /// <summary>
        /// Initializes a new instance of the MITEBEX_ContainerException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MITEBEX_ContainerException(string message):base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_ContainerException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public MITEBEX_ContainerException(string message, Exception inner) : base(message, inner) { }
        #endregion constructors

    }
}
