using System;
using System.Security.Cryptography;
using System.Web;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// The rsa encryption/decryption provider
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class MITEBEX_RSAEncryptionProvider : MITEBEX_EncryptionProvider
	{
		/// <summary>
		/// Internal string code
		/// </summary>
		private String _codeString = "RSA";

		/// <summary>
		/// Constructor
		/// </summary>
		public MITEBEX_RSAEncryptionProvider()
		{ }

		/// <summary>
		/// Gets a new rsa provider object
		/// </summary>
		/// <returns>A new rsa provider object</returns>
		internal RSACryptoServiceProvider GetRsaProvider()
		{
            // Outside a web request the default user key store is used. Inside one, the machine
            // key store is used instead.
            if (HttpContext.Current == null)
                return new RSACryptoServiceProvider();

            CspParameters cspParams = new CspParameters();
			// UseMachineKeyStore keeps the key container in the machine store rather than a user
			// profile.
			cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

			//--- ...and generate new object
			return new RSACryptoServiceProvider(cspParams);
		}

		/// <summary>
		/// Gets a new v layer encryption/decryption handler
		/// </summary>
		/// <param name="encryptionKey">The encryption key</param>
		/// <returns>A new v layer encryption/decryption handler</returns>
		protected override Object GetEncryptionHandler(MITEBEX_CryptoKey encryptionKey)
		{
			//--- Create new rsa provider
            RSACryptoServiceProvider rsa = GetRsaProvider(); 
			//--- Load the encryption key and assign it to the rsa provider
			rsa.FromXmlString(encryptionKey.ToNativeXmlDom().DocumentElement.OuterXml);

			return rsa;
		}

		/// <summary>
		/// Gets a new v layer encryption/decryption handler
		/// </summary>
		/// <param name="decryptionKey">The decryption key</param>
		/// <returns>A new v layer encryption/decryption handler</returns>
		protected override Object GetDecryptionHandler(MITEBEX_CryptoKey decryptionKey)
		{
			//--- Create new rsa provider
			RSACryptoServiceProvider rsa = GetRsaProvider();
			//--- Load the decryption key and assign it to the rsa provider
			rsa.FromXmlString(decryptionKey.ToNativeXmlDom().DocumentElement.OuterXml);

			return rsa;
		}

		/// <summary>
		/// Gets a new v layer encryption/decryption key
		/// </summary>
		/// <returns>A new v layer encryption/decryption key</returns>
		public override MITEBEX_EncryptionDecryptionKeyPair GetNewRandomKeyPair()
		{
			// The returned pair is empty until Setup or a key setter fills it.
			return new MITEBEX_RSAKeys(this);
		}

		/// <summary>
		/// Gets or sets the code string
		/// </summary>
		public override String CodeString
		{
			get { return _codeString; }
			set { _codeString = value; }
		}
	}
}
