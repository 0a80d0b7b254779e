/*
 * Abstract base for a pair of encryption and decryption keys bound to one provider. The
 * constructor refuses a null provider and then calls the abstract Setup, so a subclass's Setup
 * runs during base construction, after the subclass's field initializers but before its
 * constructor body. Either key may be null, which the Has properties report. Serialization writes
 * both keys and the provider's code string, while deserialization reads back only the two keys, so
 * the provider stays the one given to the constructor.
 */
using System.Runtime.InteropServices;
using System.Xml;
using System.Security.Cryptography.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public abstract class MITEBEX_EncryptionDecryptionKeyPair :
    MITEBEX_XmlSerializableDeserializable,
    MITEBEX_ISetup
    {
        private readonly MITEBEX_EncryptionProvider _provider;
        
        /// <summary>
        /// Protected so that subclass Setup and Set methods can assign it; it stays null until one
        /// of them does.
        /// </summary>
        protected MITEBEX_CryptoKey _decryptionKey;
        const string _decryptionKeyTagName = "decryptionKey";

        protected MITEBEX_CryptoKey _encryptionKey;
        const string _encryptionKeyTagName = "encryptionKey";

        public abstract void SetEncryptionKey(MITEBEX_CryptoKey val);
        public abstract void SetDecryptionKey(MITEBEX_CryptoKey val);

        internal MITEBEX_EncryptionDecryptionKeyPair(
            MITEBEX_EncryptionProvider p)
        {
            if (p == null)
            {
                throw new
                MITEBEX_ArgumentNullException(719,
                    "p",
                    "Cannot initialize an encryption key pair " +
                    "without a valid provider reference");
            }

            _provider = p;
            // Setup must not depend on anything a subclass constructor body sets, because it runs
            // before that body.
            Setup();
        }

        public MITEBEX_CryptoKey GetEncryptionKey()
        {
            return _encryptionKey;
        }

        public bool HasEncryptionKey
        {
            get
            {
                return _encryptionKey != null;
            }
        }

        public MITEBEX_CryptoKey GetDecryptionKey()
        {
            return _decryptionKey;
        }

        public bool HasDecryptionKey
        {
            get
            {
                return _decryptionKey != null;
            }
        }

        protected MITEBEX_EncryptionProvider EncryptionDecryptionProvider
        {
            get
            {
                return _provider;
            }
        }

        /// <summary>
        /// Reads the code through the stored provider, which the constructor guarantees is not
        /// null.
        /// </summary>
        public string EncryptionDecryptionProviderCodeString
        {
            get
            {
                return _provider.CodeString;
            }
        }

        #region Xml Serialization & deserialization

        public override void SerializeIntoXmlNode(
            XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.
                SerializeIntoXmlNode(parentNode, _encryptionKey,
                _encryptionKeyTagName,
                MITEBEX_TypeSerializationMode.DontSerialize);

            SerializationProcessor.
                SerializeIntoXmlNode(parentNode, _decryptionKey,
                _decryptionKeyTagName,
                MITEBEX_TypeSerializationMode.DontSerialize);

            // The code string is written here, but FromXmlNode does not read it, so it plays no
            // part in choosing the provider on load.
            SerializationProcessor.
                SerializeIntoXmlNode_String(parentNode,
                _provider.CodeString, "providerCodeString",
                MITEBEX_TypeSerializationMode.DontSerialize);
        }
        public override void FromXmlNode(XmlNode nodo)
        {
            #region Checking

            // A null node is rejected before either key is touched, so both keys keep their
            // values.
            if (nodo == null)
            {
                throw new 
                    MITEBEX_ArgumentNullException(720,
                    "nodo",
                    "Cannot deserialize using a " +
                    "null parent node");
            }

            #endregion

            _encryptionKey =
                SerializationProcessor
                .FromParentXmlNode<MITEBEX_CryptoKey>(nodo,
                _encryptionKey,
                _encryptionKeyTagName);

            _decryptionKey =
                SerializationProcessor
                .FromParentXmlNode<MITEBEX_CryptoKey>(nodo,
                _decryptionKey,
                _decryptionKeyTagName);
        }

        #endregion

        #region MITEBEX_ISetup interface methods

        /// <summary>
        /// Called once from the base constructor for each new pair.
        /// </summary>
        public abstract void Setup();

        #endregion
    }
}
