using System;
using System.Collections.Generic; 
using System.Xml;
using System.Collections;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;


using FenreTix.Classes.Trace;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DesignPatterns.Observer;

namespace FenreTix.Classes.DesignPatterns.Provider
{
	/// <summary>
	/// Called when GetItemAsync finishes, with the handler or the exception that stopped it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public delegate void MITEBEX_ProviderGetItemAsyncFeedback(MITEBEX_IProvider sender, MITEBEX_IItemHandler item, Exception exc);

	/// <summary>
	/// Represents an abstract provider with cache features that is able to transparently load, create and cache MITEBEX_IFactoryGeneratedObject
	/// objects refered in several datasources.
	/// Also a generic MITEBEX_IItemHandler interface is specified to allow complex behavior of the provider
	/// like virtual update/save/refresh and hibernate/out of scope policies .
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IProvider : MITEBEX_ISimpleProvider<MITEBEX_IItemHandler>, MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>, MITEBEX_IObserverNotificationGenerator 
	{
		/// <summary>
		/// Factories the provider searches to create items; the first match for a code or type is
		/// used.
		/// </summary>
		System.Collections.Generic.IList<MITEBEX_IAbstractFactory> Factories
		{
			get;
		}
		/// <summary>
		/// Indicates the default cache behaviour for the first time loaded item
		/// </summary>
		MITEBEX_CacheBehaviour DefaultNewlyLoadedItemBehaviour
		{
			// Used when GetItem is called without an explicit cache behaviour.
			get;set;

		}
		/// <summary>
		/// Gets or Sets the Default Item Evaluator
		/// </summary>
		MITEBEX_IItemHandlerEvaluator DefaultItemEvaluator
		{
			// Used when GetItem is called without an explicit evaluator.
			get;set;
		}
		/// <summary>
		/// Creates or update an item defined into the received xml document along a codeXpath
		/// </summary>
		/// <param name="xmlDocument"></param>
		/// <param name="codeXPath"></param>
		/// <param name="identity"></param>
		/// <param name="saveMode"></param>
		/// <returns></returns>
		MITEBEX_IFactoryGeneratedObject CreateOrUpdateByXmlDocument(XmlDocument xmlDocument, string codeXPath, MITEBEX_IIdentityProfile identity, DataSource.MITEBEX_DataSourceSaveMode saveMode);
		/// <summary>
		/// Gets an array of supported types;
		/// </summary>
		/// <returns></returns>
		Type[] GetSupportedTypes();
		/// <summary>
		/// Creates a fresh item, without loading or caching it, from a type or from a key.
		/// </summary>
		MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromType(System.Type itemType, Security.MITEBEX_IIdentityProfile identity);
		MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromKey(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Wraps an existing instance in a handler with its own cache behaviour and evaluator.
		/// </summary>
		MITEBEX_IItemHandler GetNewItemContainer(   MITEBEX_IFactoryGeneratedObject itemIstance,
								                MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator r
							                );
		/// <summary>
		/// Explicit-policy form of GetItem; DontCacheItem returns a handler that is not kept in the
		/// cache.
		/// </summary>
		MITEBEX_IItemHandler GetItem(	MITEBEX_ICode key,
									MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator r,
									MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Gets a loaded, or a newly created and eventually loaded and cached Item with a supplied identifier
		/// in asynchrouous mode by launching a feedback post processing.
		/// The new item could be loaded onto demand according to the GetItem method
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		MITEBEX_IItemHandler GetItemAsync(MITEBEX_ICode code, MITEBEX_ProviderGetItemAsyncFeedback feedbackDelegate, Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Checks if an item is in the internal memory cache according to a given key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		bool IsItemInCache(MITEBEX_ICode key);
		/// <summary>
		/// Checks if given itemHandler is supported by the actual cache
		/// </summary>
		/// <param name="itemHandler"></param>
		/// <returns></returns>
		bool IsItemSupportedByCache(MITEBEX_IItemHandler itemHandler);
		/// <summary>
		/// Checks if given item is supported by the actual cache
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		bool IsItemSupportedByCache(MITEBEX_IFactoryGeneratedObject obj);
		/// <summary>
		/// Flushes the cache
		/// </summary>
		/// <returns></returns>
		int ClearCache();

		//Array-like methods
		/// <summary>
		/// Checks a key corresponding to a generic object into the provider
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		bool Exists(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Checks if any dynamic reference into cache coresponds to a given predicate function
		/// </summary>
		/// <param name="match"></param>
		/// <returns></returns>
		bool Exists(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// These predicates run over cached handlers, as does Exists with a predicate.
		/// </summary>
		bool TrueForAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity);
		MITEBEX_IItemHandler Find(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity);
		MITEBEX_IItemHandler[] FindAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Returns every handler the identity can see.
		/// </summary>
		MITEBEX_IItemHandler[] FindAll(MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Loads every item of the data sources into the cache and returns their handlers.
		/// </summary>
		System.Collections.Generic.List<MITEBEX_IItemHandler> PrecacheAllItems(MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Saves updated cache items to the data source
		/// </summary>
		/// <returns></returns>
		int SaveAllCachedItems(MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Loads each item and saves it again; returns how many were saved.
		/// </summary>
		int LoadAndSaveAllItems(MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Runs a named search handler and returns the handlers of the matching items.
		/// </summary>
		MITEBEX_IItemHandler[] FindBySearchHandler(string searchHandlerKey, System.Collections.Generic.SortedList<string, object> paramsList,
				MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Counts the matches of a named count handler.
		/// </summary>
		int CountBySearchHandler(string countHandlerKey, System.Collections.Generic.SortedList<string, object> paramsList,
				MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Policies that provider takes after a dynamically loaded item has been loaded
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_CacheBehaviour
	{
		/// <summary>
		/// Keep the loaded item in the provider cache for later requests.
		/// </summary>
		CacheItem,
		/// <summary>
		/// Hand the item back without keeping it in the cache.
		/// </summary>
		DontCacheItem
	}
	/// <summary>
	/// When an external code change a metadata resource
	/// dynamic loading of metadata resources must take a corrective action either by
	/// synchronize again the dynamic link with the new metadata or deleting the link
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_DynamicMetadataFailedLoadBehaviour
	{
		/// <summary>
		/// Drop the container's reference to the item.
		/// </summary>
		NullifyContainerReference,
		/// <summary>
		/// Rebuild the item from the changed metadata.
		/// </summary>
		RecreateItemUsingMetadata
	}

}
