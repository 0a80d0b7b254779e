using System.Xml;


namespace FenreTix.Classes.DesignPatterns.Provider
{
	/// <summary>
	/// Summary description for MITEBEX_ProviderUtils.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class MITEBEX_ProviderUtils
	{
		/// <summary>
		/// Both reserved keys must hold readable content before any dynamic save, load or lookup is
		/// attempted; if either is missing the methods do nothing (or return null).
		/// </summary>
		public const string META_DATA_DYNAMIC_LOADER_KEY = "metaDataDynamicLoader";
		public const string META_DATA_DYNAMIC_REFERENCE_KEY = "metaDataDynamicReferenceKey";

		// Web-related reserved keys
		public const string WEB_PAGE_TITLE = "webPageTitle";
		public const string WEB_META_TAGS_KEYWORDS = "webMetaTagsKeywords";
		public const string WEB_META_TAGS_DESCRIPTION = "webMetaTagsDescription";

		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_ProviderUtils));


		// ========================================================================================================
		// METADATA RELATED
		// ========================================================================================================
		// Saves the extended metadata of the container to the item referenced by the dynamic metadata
		// of the extended properties container. Basically this takes the dynamic provider service and the identifier of the
		// metadata store and delegates to the DynamicReference.SaveData method.
		// If the item does not exist a new one is created from the XML.
		public static void SaveDynamicMetadata(FenreTix.Classes.Services.MITEBEX_IService servicesFinder, FenreTix.Classes.MetaData.MITEBEX_IHasExtendedProperties extendendPropertiesContainer, FenreTix.Classes.Xml.MITEBEX_IHasExtendedMetadata extendendMetadataContainer, FenreTix.Classes.DataSource.MITEBEX_DataSourceSaveMode saveMode)
		{
			if (_log.IsDebugEnabled)
				_log.Debug("SaveDynamicMetadata: START");

			// Retrieves the extended properties reserved keys for dynamic binding
			string loaderKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_LOADER_KEY];
			// The reference key value becomes the string code of the target item inside the
			// provider named by the loader key.
			string dynamicReferenceKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_REFERENCE_KEY];

			if (FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(loaderKeyValue) && FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(dynamicReferenceKeyValue))
			{
				// Tries to find the provider service
				MITEBEX_IProvider dynamicProviderService = ((FenreTix.Classes.Services.MITEBEX_IServiceProvider)servicesFinder).FindService(loaderKeyValue) as MITEBEX_IProvider;
				if (dynamicProviderService != null)
				{
					if (_log.IsDebugEnabled)
						_log.Debug("SaveDynamicMetadata: dynamicProviderService found");

					FenreTix.Classes.Codes.MITEBEX_StringCode codeTarget = new FenreTix.Classes.Codes.MITEBEX_StringCode(dynamicReferenceKeyValue);
					// Existence check, read and save all run under a super administrator profile,
					// not the caller's identity.
					FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity = FenreTix.Classes.Security.MITEBEX_IdentityProfile.CreateSuperAdministrator();
					if (dynamicProviderService.Exists(codeTarget, identity))
					{
						if (_log.IsDebugEnabled)
							_log.Debug("SaveDynamicMetadata: item found with code " + codeTarget);

						// The provider is assumed to also implement the generic item handler
						// factory; otherwise this cast throws.
						MITEBEX_IItemHandler itemHandler = ((FenreTix.Classes.DesignPatterns.Factory.MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>)dynamicProviderService).GetItem(codeTarget, identity);
						// The XML is loaded into the existing item before saving, so the item
						// takes the container's metadata exactly as given.
						itemHandler.DynamicReference.FromXmlDom(extendendMetadataContainer.ExtendedMetadata);
						itemHandler.DynamicReference.SaveData(saveMode, identity);

						if (_log.IsDebugEnabled)
							_log.Debug("SaveDynamicMetadata: existing item saved = " + itemHandler.DynamicReference);
					}
					else
					{
						if (_log.IsDebugEnabled)
							_log.Debug("SaveDynamicMetadata: item NOT found with code " + codeTarget);
						// ...else creates a new item based on the XML dom but do not set anything
						// to the attribute because the creation implies an immediate change
						// so MITEBEX_IHasPersistenceState is set to dirty
						// NOTE: also the full set of attributes is created so possibly there are
						// more attributes than the effectives present on the XML dom
						FenreTix.Classes.DesignPatterns.Factory.MITEBEX_IFactoryGeneratedObject fac = dynamicProviderService.CreateOrUpdateByXmlDocument(extendendMetadataContainer.ExtendedMetadata, null, identity, saveMode);
						if (_log.IsDebugEnabled)
							_log.Debug("SaveDynamicMetadata: new item created: " + fac);
					}
				}
			}

			if (_log.IsDebugEnabled)
				_log.Debug("SaveDynamicMetadata: END");
		}

		/// <summary>
		/// Resolves the provider from the loader key, then delegates to the overload below; nothing
		/// happens when either key is empty or the service is not a provider.
		/// </summary>
		public static void LoadDynamicMetadata(FenreTix.Classes.Services.MITEBEX_IService servicesFinder, FenreTix.Classes.MetaData.MITEBEX_IHasExtendedProperties extendendPropertiesContainer, FenreTix.Classes.Xml.MITEBEX_IHasExtendedMetadata extendendMetadataContainer, MITEBEX_DynamicMetadataFailedLoadBehaviour onLoadFailedAction)
		{
			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata: START");

			string loaderKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_LOADER_KEY];
			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata: loaderKeyValue = " + loaderKeyValue);

			string dynamicReferenceKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_REFERENCE_KEY];
			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata: dynamicReferenceKeyValue = " + dynamicReferenceKeyValue);

			if (FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(loaderKeyValue) && FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(dynamicReferenceKeyValue))
			{
				if (_log.IsDebugEnabled)
					_log.Debug("LoadDynamicMetadata: searching service with key  = " + loaderKeyValue);

				MITEBEX_IProvider dynamicLoaderService = ((FenreTix.Classes.Services.MITEBEX_IServiceProvider)servicesFinder).FindService(loaderKeyValue) as MITEBEX_IProvider;
				if (dynamicLoaderService != null)
				{
					if (_log.IsDebugEnabled)
						_log.Debug("LoadDynamicMetadata: service found with key  = " + loaderKeyValue);

					LoadDynamicMetadata(
									dynamicLoaderService,
									dynamicReferenceKeyValue,
									extendendMetadataContainer,
									onLoadFailedAction);
				}
			}

			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata: END");
		}

		/// <summary>
		/// Load by strict reference a specified item from a MITEBEX_IProvider and copies its XML dom to the extended metadata container.
		/// NOTE This implies that no mapping is done between field names and property names. 
		/// So the XML dom of the source item must perfectly match the XML dom of the target object.
		/// If the item does not exist, onLoadFailedAction decides what happens.
		/// </summary>
		public static void LoadDynamicMetadata(MITEBEX_IProvider dynamicLoaderService, string dynamicReferenceKeyValue, FenreTix.Classes.Xml.MITEBEX_IHasExtendedMetadata extendendMetadataContainer, MITEBEX_DynamicMetadataFailedLoadBehaviour onLoadFailedAction)
		{
			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata (2): START");

			// Same super administrator profile as the save path, so an item hidden from the caller
			// can still be loaded.
			FenreTix.Classes.Codes.MITEBEX_StringCode codeTarget = new FenreTix.Classes.Codes.MITEBEX_StringCode(dynamicReferenceKeyValue);
			FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity = FenreTix.Classes.Security.MITEBEX_IdentityProfile.CreateSuperAdministrator();
			if (dynamicLoaderService.Exists(codeTarget, identity))
			{
				if (_log.IsDebugEnabled)
					_log.Debug("LoadDynamicMetadata (2): Item exists with code " + codeTarget);

				MITEBEX_IItemHandler itemHandler = ((FenreTix.Classes.DesignPatterns.Factory.MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>)dynamicLoaderService).GetItem(codeTarget, identity);
				// The container's metadata is replaced by the item's DOM wholesale, with no field
				// to property mapping.
				extendendMetadataContainer.ExtendedMetadata = itemHandler.DynamicReference.ToXmlDom();
			}
			else
			{
				if (_log.IsDebugEnabled)
					_log.Debug("LoadDynamicMetadata (2): Item DOES NOT exists with code " + codeTarget);

				// Only a missing item reaches the failure policy; exceptions from the provider
				// propagate to the caller.
				HandleDynamicMetadataLoadFailure(dynamicLoaderService, extendendMetadataContainer, onLoadFailedAction);
			}

			if (_log.IsDebugEnabled)
				_log.Debug("LoadDynamicMetadata (2): END");
		}

		/// <summary>
		/// Handles error on metadata load
		/// </summary>
		private static void HandleDynamicMetadataLoadFailure(MITEBEX_IProvider dynamicLoaderService, FenreTix.Classes.Xml.MITEBEX_IHasExtendedMetadata extendendMetadataContainer, MITEBEX_DynamicMetadataFailedLoadBehaviour onLoadFailedAction)
		{
			if (_log.IsDebugEnabled)
				_log.Debug("HandleDynamicMetadataLoadFailure: START");

			// What to do on error
			switch (onLoadFailedAction)
			{
				case MITEBEX_DynamicMetadataFailedLoadBehaviour.NullifyContainerReference:
					// Nullifies the reference on the extended metadata container
					if (_log.IsDebugEnabled)
						_log.Debug("HandleDynamicMetadataLoadFailure: Nullifyng extended metadata...");

					extendendMetadataContainer.ExtendedMetadata = null;
					break;

				case MITEBEX_DynamicMetadataFailedLoadBehaviour.RecreateItemUsingMetadata:
					// Creates a new item based on the XML dom but do not set anything
					// to the attribute because the creation implies an immediate change
					// so MITEBEX_IHasPersistenceState is set to dirty
					// NOTE: also the full set of attributes is created so possibly there are
					// more attributes than the effectives present on the XML dom
					if (_log.IsDebugEnabled)
						_log.Debug("HandleDynamicMetadataLoadFailure: Creating new item with the given XML");

					FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity = FenreTix.Classes.Security.MITEBEX_IdentityProfile.CreateSuperAdministrator();
					// The container's current metadata is the template; if it is null what happens
					// is left to the provider. Overwrite with backup is fixed here regardless of
					// any caller save mode.
					FenreTix.Classes.DesignPatterns.Factory.MITEBEX_IFactoryGeneratedObject targetObjectNew = dynamicLoaderService.CreateOrUpdateByXmlDocument(extendendMetadataContainer.ExtendedMetadata, null, identity, FenreTix.Classes.DataSource.MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup);
					if (targetObjectNew != null)
					{
						if (_log.IsDebugEnabled)
							_log.Debug("HandleDynamicMetadataLoadFailure: New item created using XML. Assigning new XML to extended metadata");
						// Replaces the container's metadata with the created item's DOM, which may
						// carry more attributes than the original XML.
						extendendMetadataContainer.ExtendedMetadata = targetObjectNew.ToXmlDom();
					}
					break;
			}
			if (_log.IsDebugEnabled)
				_log.Debug("HandleDynamicMetadataLoadFailure: END");

		}

		/// <summary>
		/// Responsibility: Finding the item handler referenced by the dynamic metadata configured
		/// in the extended properties container.
		/// Changes made on the retrieved object can be persisted by calling the DynamicReference.SaveData method.
		/// Returns null if the service or the target item cannot be found.
		/// </summary>
		public static MITEBEX_IItemHandler FindMetadataItemHandler(FenreTix.Classes.Services.MITEBEX_IService servicesFinder, FenreTix.Classes.MetaData.MITEBEX_IHasExtendedProperties extendendPropertiesContainer, FenreTix.Classes.Xml.MITEBEX_IHasExtendedMetadata extendendMetadataContainer, FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity)
		{
			// Retrieves the extended properties reserved keys for dynamic binding
			string loaderKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_LOADER_KEY];
			string dynamicReferenceKeyValue = extendendPropertiesContainer.ExtendedProperties[META_DATA_DYNAMIC_REFERENCE_KEY];
			if (FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(loaderKeyValue) && FenreTix.Classes.Utils.MITEBEX_Utils.HasReadableContent(dynamicReferenceKeyValue))
			{
				// Tries to find the provider service
				MITEBEX_IProvider dynamicProviderService = ((FenreTix.Classes.Services.MITEBEX_IServiceProvider)servicesFinder).FindService(loaderKeyValue) as MITEBEX_IProvider;
				if (dynamicProviderService != null)
				{
					FenreTix.Classes.Codes.MITEBEX_StringCode codeTarget = new FenreTix.Classes.Codes.MITEBEX_StringCode(dynamicReferenceKeyValue);
					// Unlike the save and load paths this uses the caller's identity, so access
					// rules apply and a hidden item yields null.
					if (dynamicProviderService.Exists(codeTarget, identity))
						return ((FenreTix.Classes.DesignPatterns.Factory.MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>)dynamicProviderService).GetItem(codeTarget, identity);
				}
			}
			return null;
		}

	}
}
