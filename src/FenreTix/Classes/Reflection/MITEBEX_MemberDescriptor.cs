/*
 * Wraps one reflected member and exposes its name, the name of the type it was reflected through,
 * and a description fetched from MITEBEX_UtilsReflection on every read. The constructor rejects
 * null, so the properties dereference MI without checks.
 */
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Reflection;

using log4net;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	/// <summary>
	/// <para>
	/// This class rappresent the concept of informational element (text with a description and a name)
	/// about a member ...
	/// </para>
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_MemberDescriptor : MITEBEX_IHasName_Get, MITEBEX_IHasName_Get<string>, MITEBEX_IHasDescription_Get<string>
	{
		public MemberInfo MI
		{
			get;
			// Set only by the constructor, so the wrapped member never changes afterwards.
			private set;
		}

		#region MITEBEX_IHasName_Get Members

		public string Name
		{
			get
			{
				return this.MI.Name;
			}
		}
		
		#endregion
		
		#region TypeShortName
		
		public string TypeShortName
		{
			get
			{
				// For an inherited member this is the derived type it was obtained through, not
				// the declaring type.
				return this.MI.ReflectedType.Name;
			}
		}
		
		#endregion
		
		#region MITEBEX_IHasDescription_Get Members
						
		public string Description
		{
			get
			{
				return MITEBEX_UtilsReflection.GetDescription(MI);
			}
		}
		
		#endregion
		
		#region Costruttori
		
		public MITEBEX_MemberDescriptor (MemberInfo mi)
		{
			if (mi == null) { throw new MITEBEX_ArgumentNullException (3041, "mi", "Cannot use a null parameter info"); }
			
			this.MI = mi;
		}
		
		#endregion
	}
}
