/*
 * Holds one settable Contact of type T, where T must implement MITEBEX_IContact.
 */
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasContact<T> where T:MITEBEX_IContact{
	
	  T Contact {get;set;}
	
	}
 }
