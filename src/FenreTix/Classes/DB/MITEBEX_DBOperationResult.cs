/*
 * Result codes for database operations. OK is declared first, so it is the enum's default value 0,
 * and every other member names a kind of failure.
 */
using System.Runtime.InteropServices;
namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public enum MITEBEX_DBOperationResult{
		OK,
		InvalidIdentificationKeys,
		InvalidParameterValue,
		UnspecifiedError,
		ConnectionManagerNotFound,
		SelectQueryNotFound,
		InsertQueryNotFound,
		UpdateQueryNotFound,
		DeleteQueryNotFound,
		CommandError,
		OpenConnectionError,
		CloseConnectionError,
		ObjectNotFound,
		ObjectNotInserted,
		ObjectNotUpdated,
		ObjectNotDeleted
	}
}
