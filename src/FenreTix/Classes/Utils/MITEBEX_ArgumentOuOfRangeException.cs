/*
 * Wraps an argument-out-of-range exception with a numeric code, which every constructor stores
 * once and the overridden Message puts in front of the base message text.
 */
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Utils
{
    [ComVisible(true)]
    public sealed class MITEBEX_ArgumentOuOfRangeException : ArgumentOutOfRangeException, MITEBEX_IException
    {
        private readonly long _code;

        public MITEBEX_ArgumentOuOfRangeException(long code)
        {
            _code = code;
        }


        /// <summary>
        /// The base gets a null parameter name, so this message is the base text without any
        /// parameter line.
        /// </summary>
        public MITEBEX_ArgumentOuOfRangeException(long code, string message) : base(null, message)
        {
            _code = code;
        }

        public MITEBEX_ArgumentOuOfRangeException(long code, string message, Exception innerException) : base(message, innerException)
        {
            _code = code;
        }

        public MITEBEX_ArgumentOuOfRangeException(long code, string paramName, string message) : base(paramName, message)
        {
            _code = code;
        }

        public MITEBEX_ArgumentOuOfRangeException(long code, string paramName, object actualValue, string message) : base(paramName, actualValue, message)
        {
            _code = code;
        }

        public long Code
        {
            get { return _code; }
        }

        public string ErrorCodeDescription
        {
            // For example, a code of 42 gives "[ErrorCode=42] ", trailing space included.
            get { return "[ErrorCode=" + _code + "] "; }
        }

        public override string Message
        {
            // The base message keeps its own parameter name and actual value text after the code
            // prefix.
            get { return ErrorCodeDescription + base.Message; }
        }

    }
}
