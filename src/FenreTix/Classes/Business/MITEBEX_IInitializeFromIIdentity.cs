/*
 * Sets an object up from a System.Security.Principal.IIdentity; by extending MITEBEX_IResettable,
 * every implementer must also be resettable.
 */
using System.Security;
using System.Security.Principal;
using System.Runtime.InteropServices;
using FenreTix.Classes.Business;
using FenreTix.Classes.GenericInterfaces;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IInitializeFromIIdentity:MITEBEX_IResettable
	{
			 void Initialize(IIdentity i);
	}
}
