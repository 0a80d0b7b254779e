using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Xml;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using System.Security.Cryptography;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Base for replaceable XML encryption schemes; subclasses provide the key handlers, which
    /// EncryptedXml registers under a key name.
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_EncryptionProvider :
    MITEBEX_IHasCodeString
    {
        /// <summary>
        /// Obtains the encryption handler to be used for encrypting
        /// using the given encryption key
        /// </summary>
        /// <param name="encryptionKey">The given encryption key</param>
        /// <returns>The obtained encryption handler</returns>
        protected abstract object
            GetEncryptionHandler(MITEBEX_CryptoKey encryptionKey);

        /// <summary>
        /// Obtains the decryption handler to be used for decrypting
        /// using the given decryption key
        /// </summary>
        /// <param name="decryptionKey">The given decryption key</param>
        /// <returns>The obtained decryption handler</returns>
        protected abstract object
            GetDecryptionHandler(MITEBEX_CryptoKey decryptionKey);

        /// <summary>
        /// Generates a new random key pair to be used
        /// for encrypting/decrypting using the encryption
        /// provider
        /// </summary>
        /// <returns>The new generated key pair</returns>
        public abstract MITEBEX_EncryptionDecryptionKeyPair GetNewRandomKeyPair();

        public MITEBEX_EncryptionProvider() { }

        // Mono's CryptoConfig lacks the xmlenc AES-256 name that EncryptedXml looks up to decrypt.
        static MITEBEX_EncryptionProvider()
        {
            CryptoConfig.AddAlgorithm(typeof(RijndaelManaged), EncryptedXml.XmlEncAES256Url);
        }

        #region Encryption/Decryption

        /// <summary>
        /// Name under which the handler is registered; encryption and decryption use the same name,
        /// so both sides must agree on it.
        /// </summary>
        const string _keyNameMapping = "session";

        /// <summary>
        /// Encrypts the main DOM and stores it with its own private key
        /// into the private fields of the instance
        /// </summary>
        /// <param name="srcDomToCloneAndEncrypt">The source DOM to
        /// be cloned and encrypted. In order to be prudent
        /// *this* DOM is cloned and then encrypted and
        /// finally stored into the private dom field of the
        /// instance
        /// </param>
        /// <param name="xpath">The XPath pointing to this element in
        /// the source document
        /// </param>
        /// <returns>The encrypted DOM</returns>
        public XmlDocument GetEncryptedDom(
            XmlNode srcDomToCloneAndEncrypt,
            string xpath,
            MITEBEX_CryptoKey encryptionKey)
        {
            // Encryption works on a wrapper document, not on the node passed in.
            XmlDocument srcDom
                = MITEBEX_UtilsXml.WrapNodeIntoDom(
                srcDomToCloneAndEncrypt);

            Encrypt(srcDom, xpath, encryptionKey);
            return srcDom;
        }

        /// <summary>
        /// Encrypts one element in place and replaces it with its EncryptedData.
        /// </summary>
        public void Encrypt(
            XmlDocument documentToEncrypt,
            string xpath,
            MITEBEX_CryptoKey encryptionKey)
        {
            XmlElement contentToEncrypt;

            // An empty xpath selects the root element. A null xpath does not take this branch, so
            // it reaches SelectSingleNode.
            if (xpath == string.Empty)
            {
                contentToEncrypt = documentToEncrypt.DocumentElement;
            }
            else
            {
                // If the xpath matches nothing, or matches a node that is not an element, this
                // gives null and encryption fails further on.
                contentToEncrypt =
                    documentToEncrypt.SelectSingleNode(xpath)
                    as XmlElement;
            }

            EncryptedXml eXml =
                new EncryptedXml(documentToEncrypt);

            eXml.AddKeyNameMapping(_keyNameMapping,
                GetEncryptionHandler(encryptionKey));

            EncryptedData encryptedDataToSerialize =
                eXml.Encrypt(
                    contentToEncrypt, _keyNameMapping);

            // false replaces the whole element, not just its content.
            EncryptedXml.ReplaceElement(contentToEncrypt,
                    encryptedDataToSerialize,
                    false);

            return;
        }

        /// <summary>
        /// Decrypts the document and obstains the related DOM
        /// </summary>
        /// <returns>The related DOM</returns>
        public XmlDocument GetDecryptedDom(
            XmlNode sourceDocumentToCloneAndDecrypt,
            MITEBEX_CryptoKey decryptionKey)
        {
            XmlDocument srcDom =
                MITEBEX_UtilsXml.WrapNodeIntoDom(
                    sourceDocumentToCloneAndDecrypt);

            Decrypt(srcDom, decryptionKey);
            return srcDom;
        }

        public void Decrypt(
            XmlDocument documentToDecrypt,
            MITEBEX_CryptoKey decryptionKey)
        {
            // DecryptDocument decrypts every EncryptedData element, using the key registered under
            // the shared name.
            EncryptedXml eXml =
                new EncryptedXml(documentToDecrypt);

            eXml.AddKeyNameMapping(_keyNameMapping,
                GetDecryptionHandler(decryptionKey));

            eXml.DecryptDocument();
        }

        public MITEBEX_EncryptedXmlContainer GetNewContainer()
        {
            return new MITEBEX_EncryptedXmlContainer(this);
        }

        #endregion

        #region Static stuff

        /// <summary>
        /// Builds a new provider instance from a given type
        /// </summary>
        /// <param name="t">The given type</param>
        /// <returns>The new builded provider</returns>
        public static MITEBEX_EncryptionProvider
            GetNewProviderInstance(Type t)
        {
            #region Check

            // The type must derive from this class and must have a public parameterless
            // constructor; otherwise GetConstructor returns null and the Invoke call fails.
            if (t == null)
            {
                throw new MITEBEX_ArgumentNullException(721, "t",
                    "Cannot create a new encryption provider " +
                    "instance without a not-null and valid type");
            }

            Type thisType = typeof(MITEBEX_EncryptionProvider);

            if (!t.IsSubclassOf(thisType))
            {
                throw new MITEBEX_ArgumentException(722,
                    "The requested encryption provider type " +
                    t.FullName +
                    " doesn't inherit from " +
                    thisType, "t");
            }

            #endregion

            return (MITEBEX_EncryptionProvider)
                t.GetConstructor(
                new Type[0]).Invoke(
                new Object[0]);
        }

        /// <summary>
        /// Builds a new provider instance from a
        /// of specified type
        /// </summary>
        /// <typeparam name="T">A subclass of the encryption
        /// provider type</typeparam>
        /// <returns>The new builded provider</returns>
        public static MITEBEX_EncryptionProvider
            GetNewProviderInstance<T>()
            where T : MITEBEX_EncryptionProvider, new()
        {
            return new T();
        }

        #endregion

        #region MITEBEX_IHasCodeString Members

        public abstract string CodeString
        {
            get;
            set;
        }

        #endregion
    }
}
