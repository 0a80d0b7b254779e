/*
 * Declares an exception type for diagnostics code. Its three constructors pass nothing, a message,
 * or a message with an inner exception straight to Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Diagnostics
{
    [ComVisible(true)]
    public class MITEBEX_DiagnosticException : Exception
    {
        public MITEBEX_DiagnosticException()
            : base() { }

        public MITEBEX_DiagnosticException(string message)
            : base(message) { }

        public MITEBEX_DiagnosticException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
