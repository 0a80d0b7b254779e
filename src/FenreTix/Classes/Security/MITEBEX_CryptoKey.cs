/*
 * A key kept as an XML-serializable property bag; it adds no state of its own, and IsValid returns
 * true for every instance.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public class MITEBEX_CryptoKey :
    MITEBEX_XmlSerializablePropertyBag,
    MITEBEX_IValid
    {
        public MITEBEX_CryptoKey(){}
        public MITEBEX_CryptoKey(
            bool sM, string dV) : base(sM, dV){}
        public bool IsValid 
        {
            get { return true; }
        }
    }
}
