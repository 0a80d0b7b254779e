using System;

using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Services
{
	/// <summary>
	/// This class represents the Exception thrown during the GetMandatorySubSystem method execution.
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_NotFoundMandatorySubSystemException : MITEBEX_ServiceException
	{
		#region Private members
		private Type _requestedType;
		#endregion

		#region Public properties

		/// <summary>
		/// The requested mandatory subsystem type
		/// </summary>
		public Type RequestedType
		{
			get { return _requestedType; }
		}
		#endregion

		#region constructors

		/// <summary>
		/// The default constructor
		/// </summary>
		public MITEBEX_NotFoundMandatorySubSystemException(long code, MITEBEX_IService ss, Type t)
			: base(code, ss, String.Empty)
		{
			// The message is left empty in this constructor; RequestedType carries the detail.
			this._requestedType = t;
		}

		/// <summary>
		/// Constructor with message parameter
		/// </summary>
		public MITEBEX_NotFoundMandatorySubSystemException(long code, MITEBEX_IService ss, Type t, String message)
			: base(code, ss, message)
		{
			this._requestedType = t;
		}

		/// <summary>
		/// Constructor with message and inner exception parameters
		/// </summary>
		public MITEBEX_NotFoundMandatorySubSystemException(long code, MITEBEX_IService ss, Type t, String message, Exception innerException)
			: base(code, ss, message, innerException)
		{
			this._requestedType = t;
		}
		#endregion

		#region publc overridden methods

		/// <summary>
		/// Overridden ToString() method.
		/// </summary>
		public override string ToString()
		{
			// A null type passed to a constructor makes this throw NullReferenceException instead
			// of returning text.
			return base.ToString() + Environment.NewLine + 
						"RequestedType = " + _requestedType.FullName;
		}

		#endregion
	}
}
