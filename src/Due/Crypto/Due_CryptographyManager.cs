using System;
using Due.Sys;
using log4net;

namespace Due.Crypto
{
    /// <summary>
    /// Stand-in della decifratura dei campi del database delle licenze: la chiave delle licenze non
    /// è nel codice, quindi non decifra nulla e rifiuta sempre; il prodotto resta senza licenza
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
        /// Rifiuta sempre: la chiave delle licenze non è disponibile
        /// </summary>
        public string Decrypt(string data, string key)
        {
            _log.Warn("Decifratura dei dati di licenza rifiutata: chiave delle licenze non disponibile");
            throw new InvalidOperationException("Chiave delle licenze non disponibile: i dati di licenza non possono essere decifrati.");
        }
    }
}
