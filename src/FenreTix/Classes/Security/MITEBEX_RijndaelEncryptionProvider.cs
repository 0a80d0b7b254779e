using System;
using System.Security.Cryptography;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// The easy layer encryption/decryption provider
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_RijndaelEncryptionProvider: MITEBEX_EncryptionProvider
	{
		/// <summary>
		/// Internal string code
		/// </summary>
		private String _codeString = "Rijndael";

		/// <summary>
		/// Constructor
		/// </summary>
		public MITEBEX_RijndaelEncryptionProvider()
        { }

		/// <summary>
		/// Gets a new rijndael encryption handler
		/// </summary>
		/// <param name="encryptionKey">The encryption key</param>
		/// <returns>A new encryption handler</returns>
		protected override Object GetEncryptionHandler(MITEBEX_CryptoKey encryptionKey)
		{
			// Both null and empty key or IV values are rejected before any conversion, so a
			// half-built key never reaches the handler.
			if (encryptionKey == null)
			{
				throw new MITEBEX_ArgumentNullException(725, "encryptionKey", "Cannot generate an encryption handler with a null encryption key");
			}

			RijndaelManaged handler = new RijndaelManaged();

			// Key and IV are read as base 64 strings stored under the parameter names defined on
			// MITEBEX_RijndaelKeys.
			String k = encryptionKey[MITEBEX_RijndaelKeys.ParameterKey_Key];
			if (String.IsNullOrEmpty(k))
			{
				throw new MITEBEX_Exception(726, "Cannot initialize the Rijndael encryption handler without a valid base 64 key String. The given crypto-key xml is: " + encryptionKey.ToXmlDom().OuterXml);
			}
			// Convert.FromBase64String throws on malformed text, and RijndaelManaged rejects a
			// decoded key whose length is not a valid key size.
			handler.Key = Convert.FromBase64String(k);

			String iv = encryptionKey[MITEBEX_RijndaelKeys.ParameterKey_IV];
			if (String.IsNullOrEmpty(iv))
			{
				throw new MITEBEX_Exception(727, "Cannot initialize the Rijndael encryption handler without a valid base 64 IV String.");
			}
			// The IV is taken from the key itself, so every handler built from the same key uses
			// the same IV.
			handler.IV = Convert.FromBase64String(iv);

			return handler;
		}

		/// <summary>
		/// Gets a new rijndael decryption handler
		/// </summary>
		/// <param name="decryptionKey">The decryption key</param>
		/// <returns>A new encryption handler</returns>
		protected override Object GetDecryptionHandler(MITEBEX_CryptoKey decryptionKey)
		{
			// Rijndael is symmetric, so decryption uses a handler built exactly like the
			// encryption one.
			return GetEncryptionHandler(decryptionKey);
		}

		/// <summary>
		/// Gets a new v layer encryption/decryption key
		/// </summary>
		/// <returns>A new v layer encryption/decryption key</returns>
		public override MITEBEX_EncryptionDecryptionKeyPair GetNewRandomKeyPair()
		{
			return new MITEBEX_RijndaelKeys(this);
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
