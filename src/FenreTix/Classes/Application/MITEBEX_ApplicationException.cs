using System;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Application
{
    /// <summary>
    /// Extension of <see cref="MITEBEX_Exception"/> that contains error codes for application errors.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ApplicationException : MITEBEX_Exception
    {
        /// <summary>
        /// All constructors carry a numeric error code kept by the base exception.
        /// </summary>
        public MITEBEX_ApplicationException(long code) : base(code) { }
        public MITEBEX_ApplicationException(long code, String message) : base(code, message) { }
        public MITEBEX_ApplicationException(long code, String message, Exception innerException) : base(code, message, innerException) { }
    }
}
