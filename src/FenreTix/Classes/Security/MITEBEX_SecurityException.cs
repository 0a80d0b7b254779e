using System;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// Security exception
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_SecurityException : MITEBEX_Exception
    {
        #region Constructors
		/// <summary>
		/// Constructor using an error code
		/// </summary>
		/// <param name="code">The error code</param>
		public MITEBEX_SecurityException(long code) : base(code) { }

		/// <summary>
		/// Constructor reporting the error code and a message
		/// </summary>
		/// <param name="code">The error code</param>
		/// <param name="message">The message</param>
		public MITEBEX_SecurityException(long code, String message) : base(code, message) { }

		/// <summary>
        /// Constructor reporting the error code, a custom message and an inner exception
		/// </summary>
		/// <param name="code">The error code</param>
		/// <param name="message">The message</param>
		/// <param name="innerException">The inner exception</param>
        public MITEBEX_SecurityException(long code, string message, Exception innerException) : base(code, message, innerException) {}
        #endregion
    }
}
