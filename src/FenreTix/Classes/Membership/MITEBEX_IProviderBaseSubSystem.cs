/*
 * Generic base for subsystems that act as a MITEBEX_IService and expose an underlying provider
 * object of type T.
 */
using System.Web.Security;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Services;

namespace FenreTix.Classes.Membership
{
	/// <summary>
	/// Summary description for MITEBEX_IProviderBaseSubSystem.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IProviderBaseSubSystem<T>: MITEBEX_IService
	{
		T Provider {
			get;
		}
	}
}
