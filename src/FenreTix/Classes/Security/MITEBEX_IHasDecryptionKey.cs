/*
 * Declares a setter and getter method pair, not a property, for an object's decryption
 * MITEBEX_CryptoKey.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IHasDecryptionKey
    {
        void SetDecryptionKey(MITEBEX_CryptoKey val);
        
        MITEBEX_CryptoKey GetDecryptionKey(); 
    }
}
