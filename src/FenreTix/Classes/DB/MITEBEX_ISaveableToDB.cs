using System.Xml.Serialization;
using System.Runtime.InteropServices;

using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DB
{
	/// <summary>
	/// Saves the object and reports the outcome as MITEBEX_DBOperationResult.
	/// </summary>
	[ComVisible(true)]
	public interface MITEBEX_ISaveableToDB {
		MITEBEX_DBOperationResult saveIntoDB();
	}
}
