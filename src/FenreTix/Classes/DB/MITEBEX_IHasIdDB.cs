/*
 * Exposes a read-only integer database id, both as a property and through getIdDB.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public interface MITEBEX_IHasIdDB
	{
		int IDDB { get;}
		int getIdDB();
	}
}
