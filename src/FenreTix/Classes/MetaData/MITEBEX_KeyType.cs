/*
 * Kinds of key a data-interface field can be tagged with.
 */
namespace FenreTix.Classes.MetaData
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_KeyType { PrimaryKey, ForeignKey, DataField }
}
