/*
 * Pairs a key string with an assembly-qualified type name and stores both under the XML tags "key"
 * and "assemblyQualifiedName". A descriptor counts as valid only when both strings are non-empty.
 * Equality, == and the hash code all compare the two strings together.
 */
using System;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;

using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Plugins
{
    [ComVisible(true)]
    public sealed class MITEBEX_PluginDescriptor : MITEBEX_XmlSerializableDeserializable, MITEBEX_IHasCodeString, MITEBEX_IValid
    {

        #region private constants

        const string _codeStringTagName = "key";
        const string _assemblyQualifiedNameTagName = "assemblyQualifiedName";

        #endregion private constants

        #region ctor

        public MITEBEX_PluginDescriptor()
        { }
        /// <summary>
        /// Both values are stored as given. Null or empty arguments are accepted here, and they
        /// make IsValid false.
        /// </summary>
        public MITEBEX_PluginDescriptor(string k,string aqn)
        {
            _codeString = k;
            _assemblyQualifiedName = aqn;
        }

        #endregion ctor

        #region private fields

        private string _codeString = string.Empty;
        private string _assemblyQualifiedName = string.Empty;

        #endregion private fields

        #region public properties

        public string CodeString
        {
           get { return _codeString; }
           set { _codeString = value; }
        }

        /// <summary>
        /// Read-only; it changes only through the two-argument constructor or FromXmlNode.
        /// </summary>
        public string AssemblyQualifiedName
        {
           get { return _assemblyQualifiedName; }
        }

        #endregion public properties

        #region serialization

        /// <summary>
        /// Base state is written first, followed by the key and the type name as plain strings.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
           base.SerializeIntoXmlNode(parentNode); 
           SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _codeString, _codeStringTagName, MITEBEX_TypeSerializationMode.DontSerialize);
           SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _assemblyQualifiedName, _assemblyQualifiedNameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            // A null node is rejected with code 751 before anything is read.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(751, "nodo", "Unable to deserialize because the given xml node is null");

            _codeString = SerializationProcessor.FromParentXmlNode<string>(nodo, string.Empty, _codeStringTagName);
            _assemblyQualifiedName = SerializationProcessor.FromParentXmlNode<string>(nodo, _assemblyQualifiedName, _assemblyQualifiedNameTagName);
        }

        #endregion serialization

        #region MITEBEX_IValid Membri di

        public bool IsValid
        {
            get
            {
                // Either string being null or empty fails validation. For example, ("pdf", "") is
                // invalid.
                if (string.IsNullOrEmpty(CodeString))
                    return false;
                if (string.IsNullOrEmpty(AssemblyQualifiedName))
                    return false;
                return true;
            }
        }

        #endregion


        #region equality

        public static bool operator !=(MITEBEX_PluginDescriptor l1, MITEBEX_PluginDescriptor l2)
        {
            // Defined through ==, so both operators always agree.
            return !(l1 == l2);
        }

        public static bool operator ==(MITEBEX_PluginDescriptor l1, MITEBEX_PluginDescriptor l2)
        {
            // The casts to object force reference comparison; comparing the operands directly
            // would call this operator again. Two null references compare equal here.
            if ((System.Object)l1 == (System.Object)l2)
                return true;
            if (((System.Object)l1 == null) || ((System.Object)l2 == null))
                return false;
            // String != is an ordinal, case-sensitive comparison, so "Pdf" and "pdf" are different
            // keys.
            if (l1.CodeString != l2.CodeString)
                return false;
            if (l1.AssemblyQualifiedName != l2.AssemblyQualifiedName)
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The class is sealed, so this cast succeeds only for another descriptor. Any other
            // type returns false.
            MITEBEX_PluginDescriptor l2 = obj as MITEBEX_PluginDescriptor;
            if (l2 != null)
            {
                if (CodeString != l2.CodeString)
                    return false;
                if (AssemblyQualifiedName != l2.AssemblyQualifiedName)
                    return false;
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the concatenation, so equal descriptors always hash alike. Different pairs
            // can collide, for example ("ab","c") and ("a","bc"), which is allowed because Equals
            // still tells them apart.
            return (MITEBEX_Utils.SafeCastToString(this.CodeString + AssemblyQualifiedName)).GetHashCode();
        }
        #endregion equality

    }
}
