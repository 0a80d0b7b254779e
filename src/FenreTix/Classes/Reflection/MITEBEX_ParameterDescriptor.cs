/*
 * Wraps a reflection ParameterInfo and exposes its name, its type's short name and a description
 * as browsable string properties. Each getter reads the wrapped ParameterInfo on every access, so
 * nothing is cached and the values always follow PI.
 */
using System;
using System.Reflection;
using System.ComponentModel;

using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	/// <summary>
    /// Method parameter info wrapper object
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_ParameterDescriptor : MITEBEX_IHasName_Get, MITEBEX_IHasName_Get<String>, MITEBEX_IHasDescription_Get<String>
	{
		/// <summary>
		/// Gets the parameter info wrapped
		/// </summary>
		[Browsable(false)]
		public ParameterInfo PI { get; private set; }


		#region Implementations
		[Browsable(true)]
		[Description("The name of the parameter")]
		public String Name
		{
			get { return this.PI.Name; }
		}

		[Browsable(true)]
		[Description("The type of the parameter")]
		public String TypeShortName
		{
			// Name is the unqualified type name, so an int parameter gives "Int32" rather than
			// "System.Int32", and a ref or out int parameter gives "Int32&".
			get { return this.PI.ParameterType.Name; }
		}

		[Browsable(true)]
		[Description("The description of the parameter")]
		public String Description
		{
			get
			{
				return MITEBEX_UtilsReflection.GetDescription(this.PI);
			}
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pi">The parameter info to wrap</param>
		public MITEBEX_ParameterDescriptor(ParameterInfo pi)
		{
            // Rejecting null here lets every getter dereference PI without its own check; PI's
            // setter is private, so the reference cannot be replaced later from outside.
            if (pi == null) { throw new MITEBEX_ArgumentNullException(3041, "pi", "Cannot use a null parameter info"); }

            this.PI = pi; 
		}
	}
}
