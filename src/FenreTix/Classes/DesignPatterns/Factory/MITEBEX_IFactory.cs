/*
 * Declares factory contracts keyed by codes and identities. These are a generic GetItem, an
 * abstract factory bound to one data access layer that reports which types and keys it can create
 * and builds new instances, and the object such a factory produces. That object combines XML
 * serialization, data-source save, load and delete, and initialization from a code, and links back
 * to its factory and to the item handler that holds it.
 */
using System;
using System.Xml;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.DesignPatterns.Factory
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IGenericAbstractFactory<T> 
	{
		T GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IAbstractFactory : MITEBEX_IGenericAbstractFactory<MITEBEX_IFactoryGeneratedObject>
	{
		MITEBEX_IDAL Source
		{
			get;
		}
		System.Type[] SupportedBasicTypes
		{
			get;
		}
		bool CanGenerateInstancesOfType(System.Type t);
		bool CanGenerateInstancesOfKey(MITEBEX_ICode key);
		MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromType(System.Type itemType, Security.MITEBEX_IIdentityProfile identity);
		System.Type GetRequestedObjectTypeFromKey(MITEBEX_ICode key);
		void InitializeSupportedBasicTypesArray();
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IFactoryGeneratedObject : 
		MITEBEX_IXmlSerializableDeserializable, MetaData.MITEBEX_IHasExtendedProperties, Xml.MITEBEX_IHasExtendedMetadata,
		MITEBEX_IHasCode, DataSource.MITEBEX_IDataSourceSerializable, MITEBEX_IDataSourceDeserializable, MITEBEX_IDataSourceDeletable, 
		MITEBEX_Initialize<MITEBEX_ICode>, DataSource.MITEBEX_ISave, GenericInterfaces.MITEBEX_IDelete
	{
		Provider.MITEBEX_IItemHandler ParentItemHandler { get; set; }
		/// <summary>
		/// Unlike ParentItemHandler, CreatorFactory has no setter, so callers cannot reassign it
		/// through this interface.
		/// </summary>
		MITEBEX_IAbstractFactory CreatorFactory { get; }
	}
}
