using System;
using System.Security.Cryptography;
using System.Xml;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// The implementation of encryption/decryption key pair for rsa encryption provider
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_RSAKeys : MITEBEX_EncryptionDecryptionKeyPair
    {
		#region Public static parameters keys
		//----- Public static parameters keys
		/// <summary>
		/// Gets the parameter key name for the modulus
		/// </summary>
		public static String ParameterKey_Modulus { get { return "Modulus"; } }
		/// <summary>
		/// Gets the parameter key name for the exponent
		/// </summary>
		public static String ParameterKey_Exponent { get { return "Exponent"; } }
		/// <summary>
		/// Gets the parameter key name for the p
		/// </summary>
		public static String ParameterKey_P { get { return "P"; } }
		/// <summary>
		/// Gets the parameter key name for the q
		/// </summary>
		public static String ParameterKey_Q { get { return "Q"; } }
		/// <summary>
		/// Gets the parameter key name for the dp
		/// </summary>
		public static String ParameterKey_DP { get { return "DP"; } }
		/// <summary>
		/// Gets the parameter key name for the dq
		/// </summary>
		public static String ParameterKey_DQ { get { return "DQ"; } }
		/// <summary>
		/// Gets the parameter key name for the inverseq
		/// </summary>
		public static String ParameterKey_InverseQ { get { return "InverseQ"; } }
		/// <summary>
		/// Gets the parameter key name for the d
		/// </summary>
		public static String ParameterKey_D { get { return "D"; } }
		/// <summary>
		/// Gets the parameter key name for the rsa key value, if any
		/// </summary>
		public static String ParameterKey_RSAKeyValue { get { return "RSAKeyValue"; } }
		#endregion

		
		
		/// <summary>
		/// Internal constructor of the key pair
		/// </summary>
		/// <param name="p">The related provider</param>
		internal MITEBEX_RSAKeys(MITEBEX_RSAEncryptionProvider p)
			: base(p)
		{ }

		/// <summary>
		/// Serialize a rsa provider to the current instance
		/// </summary>
		/// <param name="rsa">The rsa provider instance to serialize to the current instance</param>
		private void SetDecryptionKey(RSACryptoServiceProvider rsa)
		{
			//--- Extract xml String
			XmlDocument doc = new XmlDocument();
			// ToXmlString(true) includes the private parameters, so the stored decryption key
			// holds the full key.
			doc.LoadXml(rsa.ToXmlString(true));

			this._decryptionKey = new MITEBEX_CryptoKey();
			this._decryptionKey.FromNativeXmlDom(doc);
			// This re-enters the public overload so the public encryption key is derived the same
			// way as for any other decryption key.
			SetDecryptionKey(this._decryptionKey);
		}


		/// <summary>
		/// The decryption key is the full key. The encryption key is a new object holding only
		/// Modulus and Exponent.
		/// </summary>
		public override void SetDecryptionKey(MITEBEX_CryptoKey val)
		{
			//--- Check initialization
			if (val == null)
			{
				// Null clears both keys, because a public key cannot exist without the private one
				// it is derived from.
				this._decryptionKey = null;
				this._encryptionKey = null;
				return;
			}

			this._decryptionKey = val;

			this._encryptionKey = new MITEBEX_CryptoKey();
			this._encryptionKey[MITEBEX_RSAKeys.ParameterKey_Modulus] = this._decryptionKey[MITEBEX_RSAKeys.ParameterKey_Modulus];
			this._encryptionKey[MITEBEX_RSAKeys.ParameterKey_Exponent] = this._decryptionKey[MITEBEX_RSAKeys.ParameterKey_Exponent];
		}

		/// <summary>
		/// A public key alone cannot yield the private one, so any decryption key already set is
		/// always discarded.
		/// </summary>
		public override void SetEncryptionKey(MITEBEX_CryptoKey val)
		{
			//--- Check initialization
			if (val == null)
			{
				this._encryptionKey = null;
			}
			else
			{
				this._encryptionKey = val;
			}

			//--- In these case encryption and decryption key are not the same object
			this._decryptionKey = null;
		}


		/// <summary>
		/// Sets up automatically the instance using a random key generator
		/// </summary>
		public override void Setup()
		{
			//--- Create a random new key
			RSACryptoServiceProvider rsa = ((MITEBEX_RSAEncryptionProvider)EncryptionDecryptionProvider).GetRsaProvider();
			// Here the provider generates a fresh random key pair, which is then serialized into
			// this instance.
			SetDecryptionKey(rsa);
		}
    }
}
