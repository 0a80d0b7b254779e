using System.Text;

namespace Due_VB6BLImport.Due.Crypto
{
    /// <summary>
    /// Cifratura XOR ereditata dalla business logic VB6
    /// </summary>
    public static class Due_XorCryptManager
    {
        /// <summary>
        /// Applica lo XOR carattere per carattere con la chiave ripetuta; applicato due volte restituisce il testo originale
        /// </summary>
        public static string Decrypt(string data, string key)
        {
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(key)) { return data; }
            var sb = new StringBuilder(data.Length);
            for (int i = 0; i < data.Length; i++)
                sb.Append((char)(data[i] ^ key[i % key.Length]));
            return sb.ToString();
        }
    }
}
