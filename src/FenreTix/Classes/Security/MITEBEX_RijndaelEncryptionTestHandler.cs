using FenreTix.Classes.Codes;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// Rijndael encryption provider test handler
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_RijndaelEncryptionTestHandler : MITEBEX_EncryptionTestHandler
	{
		/// <summary>
		/// Gets a new provider instance of the right type
		/// </summary>
		/// <returns>A new provider instance</returns>
		protected override MITEBEX_EncryptionProvider GetEncryptionProvider()
		{
			// The test handler exercises the base test logic against a fresh Rijndael provider.
			return MITEBEX_EncryptionProvider.GetNewProviderInstance<MITEBEX_RijndaelEncryptionProvider>();
		}
	}
}
