using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Exception raised if a parsing error is encountered
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ParserException : MITEBEX_InvalidOperationException
    {
        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="code">Exception identifier code</param>
        /// <param name="message">Simple description of the exception</param>
        /// <param name="innerException">Inner exception</param>
        public MITEBEX_ParserException(long code, string message, Exception innerException)
            : base(code, message, innerException)
        {
        }

        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="code">Exception identifier code</param>
        /// <param name="message">Simple description of the exception</param>
        public MITEBEX_ParserException(long code, string message)
            : base (code, message)
        {
        }

        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="code">Exception identifier code</param>
        public MITEBEX_ParserException(long code)
            : base(code)
        {
        }
    }
}
