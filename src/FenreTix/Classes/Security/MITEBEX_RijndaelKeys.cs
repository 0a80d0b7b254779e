using System;
using System.Security.Cryptography;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// The implementation of encryption/decryption key pair for v layer encryption provider
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_RijndaelKeys : MITEBEX_EncryptionDecryptionKeyPair
    {
		#region Public static parameters keys
		//----- Public static parameters keys
		/// <summary>
		/// Gets the parameter key name for the key
		/// </summary>
		public static String ParameterKey_Key{ get { return "key"; } }

		/// <summary>
		/// Gets the parameter key name for the iv
		/// </summary>
		public static String ParameterKey_IV { get { return "iv"; } }
		#endregion

		/// <summary>
		/// Internal constructor of the key pair
		/// </summary>
		/// <param name="p">The related provider</param>
		internal MITEBEX_RijndaelKeys(MITEBEX_RijndaelEncryptionProvider p)
			: base(p)
		{ }



		/// <summary>
		/// Encryption and decryption share one key object, so setting either key sets both, and
		/// null clears both.
		/// </summary>
		public override void SetDecryptionKey(MITEBEX_CryptoKey val)
		{
			//--- Check initialization
			if (val == null)
			{
				this._decryptionKey = null;
				this._encryptionKey = null;
				return;
			}

			this._decryptionKey = val;
			this._encryptionKey = val; //--- In these case encryption and decryption key are the same object
		}

		public override void SetEncryptionKey(MITEBEX_CryptoKey val)
		{
			// Delegating keeps the shared-key rule in one place.
			SetDecryptionKey(val);
		}


		/// <summary>
		/// Sets up automatically the instance using a random key generator
		/// </summary>
		public override void Setup()
		{
			//--- Create a random new key
			RijndaelManaged rm = new RijndaelManaged();
			// GenerateKey and GenerateIV fill the key and IV with random values at the provider's
			// default sizes.
			rm.GenerateKey();
			rm.GenerateIV();

			//--- Prepare the key and assign it
			MITEBEX_CryptoKey ncck = new MITEBEX_CryptoKey();
			ncck[ParameterKey_Key] = Convert.ToBase64String(rm.Key);
			ncck[ParameterKey_IV] = Convert.ToBase64String(rm.IV);

			// The new key becomes both the encryption and decryption key.
			SetDecryptionKey(ncck);
		}
    }
}
