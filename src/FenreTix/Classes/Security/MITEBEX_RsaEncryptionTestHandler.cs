using FenreTix.Classes.Codes;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// RSA encryption provider test handler provider
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_RsaEncryptionTestHandler : MITEBEX_EncryptionTestHandler
	{
		/// <summary>
		/// Gets a new provider instance of the right type
		/// </summary>
		/// <returns>A new provider instance</returns>
		protected override MITEBEX_EncryptionProvider GetEncryptionProvider()
		{
			return MITEBEX_EncryptionProvider.GetNewProviderInstance<MITEBEX_RSAEncryptionProvider>();
		}
	}
}
