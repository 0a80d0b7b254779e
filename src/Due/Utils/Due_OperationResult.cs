/*
 * Carries the outcome of an operation as a Success flag and an optional error descriptor, and
 * renders it as text or as diagnostic entries. Success takes precedence over a stored error in the
 * text form.
 */
using System;
using System.Runtime.InteropServices;

using Due.Sys;

namespace Due.Utils
{
	[ComVisible(true)]
	public class Due_OperationResult : EventArgs, Due_ISuccess, Due_IDiagnosable
	{
        #region PROPERTIES

		public virtual bool Success { get; set; }
		public Due_ErrorDescriptor Error { get; set; }
		
        #endregion

		#region METHODS
		/// <summary>
		/// Shows INLINE the full error details.
		/// </summary>
		/// <returns>A string which represents Error object, if it exists.</returns>
		public override string ToString()
		{
			return ToString(Due_UXMode.Advanced);
		}
		
		/// <summary>
		/// Example: a failure with no Error gives KO in Normal mode and Error otherwise; with an
		/// Error, Normal shows only its short description.
		/// </summary>
		public string ToString(Due_UXMode uxMode)
		{
			if (this.Success)
			{
				return Utils.Due_StringUtils.OK;
			}
			else if (this.Error == null)
			{
				return uxMode == Due_UXMode.Normal ? Utils.Due_StringUtils.KO : Utils.Due_StringUtils.Error;
			}
			else
			{
				return uxMode == Due_UXMode.Normal ? this.Error.ShortDescription : this.Error.ToString();
			}
		}

		public virtual Due_DiagnosysDescriptorsList GetDiagnostics()
		{
			var diagnostics = new Due_DiagnosysDescriptorsList();

			// Always adds the global entry; an "Error details" entry follows only when Error is
			// set, even if Success is true.
			diagnostics.Add(new Due_DiagnosysDescriptor(this, "Global result", string.Empty, this.Success ? Due_DiagnosysResult.Succeeded : Due_DiagnosysResult.Failed));
			if (this.Error != null)
				diagnostics.Add(new Due_DiagnosysDescriptor(this, "Error details", string.Empty, Due_DiagnosysResult.Failed, this.Error.ToString()));
			
			return diagnostics;
		}
		#endregion
	}
}
