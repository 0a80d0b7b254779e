/*
 * Declares a container that holds one object of type T and a type that owns such a container. It
 * also declares an XML-serializable container fixed to object, plus a read-only owner for it.
 * CanManageObject lets a container answer whether it takes a given value.
 */
using System.Xml.Serialization;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Trace;

namespace FenreTix.Classes.MetaData
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IContainer<T>:MITEBEX_ITrackingHandler
    {
        T GetObject();
        void SetObject(T val);
        bool CanManageObject(T val);
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IHasContainer<T>
    {
        MITEBEX_IContainer<T> MetaData  {
            get;
            set;
        }
		MITEBEX_IContainer<T> GetMetaData();
		bool SetMetaData(MITEBEX_IContainer<T> md);
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IXmlSerializableContainer:MITEBEX_IContainer<object>, MITEBEX_IXmlSerializableDeserializable
	{
		bool IsDeserialized  {
			get; 
		}
		string SerializationXml  {
			get; 
		}
		string GetObjectXml();
	}
    
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IHasXmlSerializableContainer
    {
        /// <summary>
        /// Get-only here, unlike MITEBEX_IHasContainer, whose MetaData also has a setter alongside
        /// GetMetaData and SetMetaData.
        /// </summary>
        MITEBEX_IXmlSerializableContainer MetaData  {
            get;
        }
    }

}
