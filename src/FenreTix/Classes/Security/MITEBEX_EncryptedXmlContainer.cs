/*
 * Holds one XML document in encrypted form, tied to the provider that created it. SetDom clones
 * the input and encrypts its document element with the given key, while SetEncryptedDom stores a
 * clone of a document that is already encrypted. Reads hand out clones or decrypted copies, so the
 * stored document is never exposed or altered. Passing a null document empties the container,
 * after which every read returns null.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;
using System.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public sealed class MITEBEX_EncryptedXmlContainer
    {
        readonly MITEBEX_EncryptionProvider _provider;
        XmlDocument _dataDocument;

        internal MITEBEX_EncryptedXmlContainer(
            MITEBEX_EncryptionProvider p)
        {
            if (p == null)
            {
                throw new 
                    MITEBEX_ArgumentNullException(714,
                    "p",
                    "Cannot initialize an encryption key pair " +
                    "without a valid provider reference");
            }

            _provider = p;
        }

        public void SetEncryptedDom(XmlDocument srcDom)
        {
            if (srcDom == null)
            {
                _dataDocument = null;
            }
            else
            {
                // XmlDocument.Clone makes a deep copy, so later edits to the caller's document do
                // not reach the stored one.
                _dataDocument = (XmlDocument)srcDom.Clone();
            }
        }
        public void SetDom(XmlDocument srcDom,
            MITEBEX_IHasEncryptionKey key)
        {
            if (key == null)
            {
                throw new 
                    MITEBEX_ArgumentNullException(715, "key");
            }

            SetDom(srcDom, key.GetEncryptionKey());
        }
        public void SetDom(XmlDocument srcDom,
            MITEBEX_CryptoKey encryptionKey)
        {
            if (srcDom == null)
            {
                _dataDocument = null;
            }
            else
            {
                // The key is only required when there is a document to encrypt; a null document
                // with a null key just empties the container.
                if (encryptionKey == null)
                {
                    throw new
                        MITEBEX_ArgumentNullException(716,
                        "encryptionKey");
                }
                
                _dataDocument = (XmlDocument)srcDom.Clone();
                // An empty xpath makes the provider encrypt the whole document element in place on
                // the clone.
                _provider.Encrypt(
                    _dataDocument, string.Empty, encryptionKey);
            }
        }
        public XmlDocument GetDecryptedDom(
            MITEBEX_IHasDecryptionKey key)
        {
            // The empty check comes before the key check, so an empty container returns null even
            // when the key is null.
            if (_dataDocument == null)
            {
                return null;
            }

            if (key == null)
            {
                throw new
                    MITEBEX_ArgumentNullException(717,
                    "key");
            }

            return GetDecryptedDom(key.GetDecryptionKey());
        }
        public XmlDocument GetDecryptedDom(
            MITEBEX_CryptoKey privateKeysDom)
        {
            if (_dataDocument == null)
            {
                return null;
            }

            if (privateKeysDom == null)
            {
                throw new 
                    MITEBEX_ArgumentNullException(718, "privateKeysDom");
            }

            // Decryption works on the clone from GetEncryptedValue, so the stored document stays
            // encrypted after each call.
            return _provider.GetDecryptedDom(
                GetEncryptedValue(), privateKeysDom);
        }
        public XmlDocument GetEncryptedValue()
        {
            if (_dataDocument == null)
            {
                return null;
            }
            
            return (XmlDocument)_dataDocument.Clone();
        }
    }
}
