using System;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Reflection;

namespace FenreTix.Classes.DesignPatterns.Observer
{
    /// <summary>
    /// A simple notification target as the smallest block of the observer pattern
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ObserverNotificationTarget : MITEBEX_XmlSerializableDeserializable, MITEBEX_IObserverNotificationTarget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MITEBEX_ObserverNotificationTarget(MITEBEX_ICode targetKey, object targetValue)
            : base()
        {
            // The key goes through the Code setter and the value is stored as given; a null key is
            // accepted here.
            Code = targetKey;
            _value = targetValue;
        }
        #region MITEBEX_IObserverNotificationTarget Members

        /// <summary>
        /// Returns the target value
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }
        private object _value;

        #endregion
        #region MITEBEX_IHasCode<MITEBEX_ICode> Members

        /// <summary>
        /// The lookup target identification key
        /// </summary>
        public MITEBEX_ICode Code
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }
        /// <summary>
        /// Starts as a string code over an empty string, so ToString has a code to read before any
        /// key is set.
        /// </summary>
        private MITEBEX_ICode _key = new MITEBEX_StringCode(string.Empty);

        private const string _keyTagName = "code";

        #endregion
        #region MITEBEX_XmlSerializableDeserializable membri di

        /// <summary>
        /// Serializza l'oggetto corrente in un nodo xml
        /// </summary>
        /// <param name="parentNode">Nodo di tipo XmlNode al di sotto del quale verrà inserito il nodo corrente</param>
        public override void SerializeIntoXmlNode(System.Xml.XmlNode parentNode)
        {
            try
            {
                base.SerializeIntoXmlNode(parentNode);

                // Only the code is written; the target value is never serialized and does not
                // survive a round trip through XML.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, _key, _keyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            }
            catch (Exception e)
            {
                throw new MITEBEX_SerializationException(1102, "Unable to serialize the MITEBEX_ObserverNotificationTarget", e);
            }
        }

        /// <summary>
        /// Deserializza l'oggetto da un nodo xml
        /// </summary>
        /// <param name="nodo">Nodo dal quale sarà deserializzato l'oggetto</param>
        public override void FromXmlNode(System.Xml.XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(933, "nodo", "Unable to deserialize the MITEBEX_ObserverNotificationTarget because the given xml node is null");

            try
            {
                // The current key is passed in as the fallback value, so that if the "code" tag
                // cannot be read the existing key may be kept.
                _key = SerializationProcessor.FromParentXmlNode<MITEBEX_ICode>(nodo, _key, _keyTagName);
            }
            catch (Exception e)
            {
                // Any failure, including one from the processor, is wrapped so callers see a
                // single deserialization error type.
                throw new MITEBEX_DeserializationException(1138, "Unable to deserialize the MITEBEX_ObserverNotificationTarget", e);
            }
        }

        #endregion
        #region Operators
        /// <summary>
        /// Returns true if the left and right instance are different
        /// </summary>
        public static bool operator !=(MITEBEX_ObserverNotificationTarget l1, MITEBEX_ObserverNotificationTarget l2)
        {
            return !(l1 == l2);
        }

        /// <summary>
        /// Returns true if the left and right instance are the same
        /// </summary>
        public static bool operator ==(MITEBEX_ObserverNotificationTarget l1, MITEBEX_ObserverNotificationTarget l2)
        {
            // The casts to object force reference comparison and keep this operator from calling
            // itself recursively.
            if ((object)l1 == (object)l2)
                return true;

            if (((object)l1 == null) || ((object)l2 == null))
                return false;

            // Equality depends on the code alone and never on the target value, so two targets
            // with equal keys but different values compare equal.
            return object.Equals(l1.Code, l2.Code);
        }

        #endregion
        #region Object members overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_ObserverNotificationTarget temp = obj as MITEBEX_ObserverNotificationTarget;

            if (temp != null)
                return object.Equals(Code, temp.Code);
            else
                return false;
        }

        /// <summary>
        /// Returns the value of the current instance of obserability
        /// </summary>
        public override string ToString()
        {
            // Throws if Code has been set to null, because there is no null check here.
            return Code.Value;
        }

        public override int GetHashCode()
        {
            // The hash is taken from the key's string form so it stays consistent with the
            // code-based equality.
            return MITEBEX_Utils.SafeCastToString(_key).GetHashCode();
        }
        #endregion
    }
}
