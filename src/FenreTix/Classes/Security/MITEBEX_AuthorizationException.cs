/*
 * Wraps an authorization failure in an exception that carries a request context. Every constructor
 * passes the code, message and inner exception to the base class and builds a
 * MITEBEX_AuthorizationRequestContext from the identity, mapping key, target object and result, so
 * Context is set whichever constructor is used. Message then appends that context to the base
 * text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Reflection;

namespace FenreTix.Classes.Security
{
	#region MITEBEX_AuthorizationException
	/// <summary>
	/// Represents an exception occurred in the middle of something
	/// that involves authorization.
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_AuthorizationException : MITEBEX_SecurityException {

		#region Fields
		/// <summary>
		/// Set once in each constructor and never reassigned, so Message can call
		/// Context.ToString(false) without a null check.
		/// </summary>
		private readonly MITEBEX_AuthorizationRequestContext _context;
		#endregion

		#region Properties
		public MITEBEX_AuthorizationRequestContext Context {
			get {
				return _context;
			}
		}

		public override string Message
		{
			get {
				// Passing false leaves the friendly description out of the context text. When the
				// message itself was stored as that description, it would otherwise appear twice.
				return base.Message + Environment.NewLine + "Context=" + Context.ToString(false);
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Uses the four-argument context constructor, which stores an empty friendly description.
		/// </summary>
		public MITEBEX_AuthorizationException(long code, MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result)
			: base(code) {
			_context = new MITEBEX_AuthorizationRequestContext(identity, requestedOperationMappingKey, targetObject, result);
		}

		/// <summary>
		/// The message is also stored as the context's friendly description, here and in the next
		/// constructor.
		/// </summary>
		public MITEBEX_AuthorizationException(long code, MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result, string message)
			: base(code, message) {
			_context = new MITEBEX_AuthorizationRequestContext(identity, requestedOperationMappingKey, targetObject, result, message);
		}

		public MITEBEX_AuthorizationException(long code, MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result, string message, System.Exception innerException)
			: base(code, message, innerException) {
			_context = new MITEBEX_AuthorizationRequestContext(identity, requestedOperationMappingKey, targetObject, result, message);
		}

		/// <summary>
		/// Here and in the last constructor, the context gets its own description, separate from
		/// the exception message.
		/// </summary>
		public MITEBEX_AuthorizationException(long code, MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result, string message, string contextFriendlyDescription, System.Exception innerException)
			: base(code, message, innerException) {
			_context = new MITEBEX_AuthorizationRequestContext(identity, requestedOperationMappingKey, targetObject, result, contextFriendlyDescription);
		}

		public MITEBEX_AuthorizationException(long code, MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result, string message, string contextFriendlyDescription)
			: base(code, message) {
			_context = new MITEBEX_AuthorizationRequestContext(identity, requestedOperationMappingKey, targetObject, result, contextFriendlyDescription);
		}
		#endregion
	}
	#endregion

}
