/*
 * Names the two connection kinds, SqlClient and OleDB.
 */
using System.Runtime.InteropServices;
namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public enum MITEBEX_ConnectionType {
		SqlClient,
		OleDB
	}
}
