/*
 * Exception type derived from InvalidOperationException whose constructors all pass their message,
 * inner exception or serialization data unchanged to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_ManagerNotFoundException : InvalidOperationException {
        public Due_ManagerNotFoundException() {
        }

        public Due_ManagerNotFoundException(string message) : base(message) {
        }

        protected Due_ManagerNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        public Due_ManagerNotFoundException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
