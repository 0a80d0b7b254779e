using System;
using System.Collections.Generic;

namespace FenreTix.Classes.DataSource
{
	/// <summary>
	/// Data access layer that is only able to read data
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IReadOnlyDAL : Security.MITEBEX_IHasAuthorizationManager, MITEBEX_IDataLoadManager,
		Xml.MITEBEX_IXmlSerializableDeserializable, Codes.MITEBEX_IHasCode<Codes.MITEBEX_ICode>, Codes.MITEBEX_IHasCodeString,
		GenericInterfaces.MITEBEX_IValid, Utils.MITEBEX_IHasParent<Services.MITEBEX_IService>
	{
		/// <summary>
		/// Raised before a load starts and after it ends; handlers can watch or alter each load.
		/// </summary>
		event EventHandler<MITEBEX_DataSourceLoadingEventArgs> DataLoading;
		event EventHandler<MITEBEX_DataSourceLoadedEventArgs> DataLoaded;
		/// <summary>
		/// Gets a new code of the type handled by this data source
		/// </summary>
		/// <param name="codeValue"></param>
		/// <returns></returns>
		Codes.MITEBEX_ICode GetNewCode(string codeValue);
		/// <summary>
		/// Concrete code type that GetNewCode creates for this source.
		/// </summary>
		System.Type CodeType
		{
			get;
		}
	}
	/// <summary>
	/// Data access layer that is able to read, save, delete and backup data
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDAL : MITEBEX_IReadOnlyDAL, MITEBEX_IDataSaveManager, MITEBEX_IDataDeleteManager, MITEBEX_IDataBackupManager,
		MITEBEX_IDataExistenceCheckManager, MITEBEX_IResourceLoadManager, MITEBEX_IResourceSaveManager, MITEBEX_IResourceDeleteManager
	{
		/// <summary>
		/// Each operation raises a before-event and an after-event pair, so handlers can react on
		/// either side of a check, save, delete or key listing.
		/// </summary>
		event EventHandler<MITEBEX_DataSourceExistenceCheckingEventArgs> DataExistenceChecking;
		event EventHandler<MITEBEX_DataSourceExistenceCheckedEventArgs> DataExistenceChecked;
		event EventHandler<MITEBEX_DataSourceSavingEventArgs> DataSaving;
		event EventHandler<MITEBEX_DataSourceSavedEventArgs> DataSaved;
		event EventHandler<MITEBEX_DataSourceDeletingEventArgs> DataDeleting;
		event EventHandler<MITEBEX_DataSourceDeletedEventArgs> DataDeleted;
		event EventHandler AllKeysArrayGenerating;
		event EventHandler<Utils.MITEBEX_EventArgs<Codes.MITEBEX_ICode[]>> AllKeysArrayGenerated;
		/// <summary>
		/// Gets the codes of all the items stored in the data source
		/// </summary>
		/// <returns></returns>
		Codes.MITEBEX_ICode[] GetAllKeys();
		/// <summary>
		/// Deletes all the items stored in the data source
		/// </summary>
		/// <param name="identity"></param>
		/// <returns></returns>
		int DeleteAllData(Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Runs a named search handler with named parameters and returns each matching code with
		/// its XML.
		/// </summary>
		KeyValuePair<Codes.MITEBEX_ICode, System.Xml.XmlNode>[] FindBySearchHandler(string searchHandlerKey, IDictionary<string, object> parameters,
				Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Same named handler lookup as FindBySearchHandler, returning only the match count.
		/// </summary>
		int CountBySearchHandler(string searchHandlerKey, IDictionary<string, object> parameters,
				Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Runs a script whose meaning depends on scriptType and scriptMode and returns its untyped
		/// result.
		/// </summary>
		object ExecuteScript(string script, string scriptType, string scriptMode, IDictionary<string, object> parameters,
				Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Data access layer backed by a database
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDbDAL : MITEBEX_IDAL
	{
		/// <summary>
		/// Connection string used by every command below.
		/// </summary>
		string ConnectionString
		{
			get;
			set;
		}
		/// <summary>
		/// One command text per save mode, matching MITEBEX_DataSourceSaveMode.
		/// </summary>
		string SaveAllowOverwriteCommand
		{
			get;
			set;
		}
		string SaveAllowOverwriteWithBackupCommand
		{
			get;
			set;
		}
		string SaveDontAllowOverwriteCommand
		{
			get;
			set;
		}
		/// <summary>
		/// Command texts for load, delete, key listing and existence checks.
		/// </summary>
		string LoadCommand
		{
			get;
			set;
		}
		string DeleteCommand
		{
			get;
			set;
		}
		string GetAllCodesCommand
		{
			get;
			set;
		}
		string CheckDataExistenceCommand
		{
			get;
			set;
		}
		/// <summary>
		/// Command texts for resource and backup operations.
		/// </summary>
		string GetAllResourcesCodesCommand
		{
			get;
			set;
		}
		string GetAllBackupCodesCommand
		{
			get;
			set;
		}
		string LoadBackupDataCommand
		{
			get;
			set;
		}
		string DeleteBackupDataCommand
		{
			get;
			set;
		}
	}
}
