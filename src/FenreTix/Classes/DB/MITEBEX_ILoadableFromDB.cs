/*
 * Loads an object by integer id or by string key, reporting the outcome as a
 * MITEBEX_DBOperationResult.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public interface  MITEBEX_ILoadableFromDB
	{
	   MITEBEX_DBOperationResult loadFromDB(int id);
	   MITEBEX_DBOperationResult loadFromDB(string key);
	}
}
