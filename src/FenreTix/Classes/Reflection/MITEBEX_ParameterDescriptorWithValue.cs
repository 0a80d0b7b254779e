/*
 * Extends a parameter descriptor with a value of type T that callers can read and overwrite; the
 * value stays default(T) until something sets it.
 */
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Reflection;

using log4net;

using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Reflection
{
	[ComVisible(true)]
	public class MITEBEX_ParameterDescriptorWithValue<T> : MITEBEX_ParameterDescriptor, MITEBEX_IHasValueGetSet<T>
	{
		public MITEBEX_ParameterDescriptorWithValue (ParameterInfo pi): base(pi)
		{
		}

		#region MITEBEX_IHasValueGetSet Members

		public T Value
		{
			get;
			set;
		}

		#endregion
	}
}
