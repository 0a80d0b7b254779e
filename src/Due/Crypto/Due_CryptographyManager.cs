using System;
using System.Security.Cryptography;
using System.Text;
using Due.Sys;
using log4net;

namespace Due.Crypto
{
    /// <summary>
    /// Decifra i campi cifrati del database delle licenze (Base64 di un blocco AES/CBC)
    /// </summary>
    public class Due_CryptographyManager : Due_BaseManager
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_CryptographyManager));

        /// <summary>
        /// Chiave delle licenze: non presente nel codice
        /// </summary>
        public const string CRYPTO_KEY = "<CRYPTO_KEY>";

        public Due_CryptographyManager()
        {
        }

        /// <summary>
        /// La chiave AES è lo SHA-256 della chiave data, l'IV il suo MD5
        /// </summary>
        public string Decrypt(string data, string key)
        {
            if (string.IsNullOrEmpty(data)) { return data; }
            byte[] k = Encoding.UTF8.GetBytes(key);
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            using (var md5 = MD5.Create())
            using (var decryptor = aes.CreateDecryptor(sha.ComputeHash(k), md5.ComputeHash(k)))
            {
                byte[] cipher = Convert.FromBase64String(data);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
