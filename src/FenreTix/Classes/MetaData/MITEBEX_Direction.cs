namespace FenreTix.Classes.MetaData
{
	/// <summary>
	/// Summary description for MITEBEX_Direction.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_Direction { Input, Output, InputOutput }
}
