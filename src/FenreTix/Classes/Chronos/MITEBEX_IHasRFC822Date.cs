/*
 * Exposes one read-only date string named for the RFC 822 format.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
 	public interface MITEBEX_IHasRFC822Date {
		string RFC822Date {get;}
	}
}
