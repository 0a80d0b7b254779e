/*
 * Invalid-operation exception that carries a numeric error code and puts it in front of its
 * message text.
 */
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Utils
{
    [ComVisible(true)]
    public class MITEBEX_WorkingContextException : InvalidOperationException,
                                               MITEBEX_IException
    {
        public MITEBEX_WorkingContextException(long code)
        {
            _code = code;
        }

        public MITEBEX_WorkingContextException(long code, String message)
            : base(message)
        {
            _code = code;
        }

        public MITEBEX_WorkingContextException(long code, String message, Exception innerException)
            : base(message, innerException)
        {
            _code = code;
        }
        private long _code;

        public long Code { get { return _code; } }
        public string ErrorCodeDescription { get { return "[ErrorCode=" + _code + "] "; } }
        /// <summary>
        /// Example: code 42 with message "x" reads "[ErrorCode=42] x"; the code-only constructor
        /// puts the base class's default message after the prefix.
        /// </summary>
        public override string Message { get { return ErrorCodeDescription + base.Message; } }
    }
}
