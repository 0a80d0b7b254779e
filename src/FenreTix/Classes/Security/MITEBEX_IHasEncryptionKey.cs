/*
 * Mirrors the decryption-key contract for the encryption key, again as a Set/Get method pair.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IHasEncryptionKey
    {
        void SetEncryptionKey(MITEBEX_CryptoKey val);
        
        MITEBEX_CryptoKey GetEncryptionKey(); 
    }

}
