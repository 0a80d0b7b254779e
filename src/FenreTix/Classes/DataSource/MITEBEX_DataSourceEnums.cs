using System;

namespace FenreTix.Classes.DataSource
{
	/// <summary>
	/// Specifies how a data source behaves when the data to save already exists
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_DataSourceSaveMode
	{
		/// <summary>
		/// Refuses to replace data that already exists under the same code.
		/// </summary>
		DontAllowOverwrite,
		/// <summary>
		/// Replaces existing data in place without keeping the old content.
		/// </summary>
		AllowOverwrite,
		/// <summary>
		/// Replaces existing data after keeping a copy of the old content as a backup, which is why
		/// SaveData returns backup codes.
		/// </summary>
		AllowOverwriteWithBackup
	}
	/// <summary>
	/// Specifies the behaviour of the data source instance when it detects that in one code is associated
	/// a different xml node in memory respect a xml node in database
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_DbFsPrecedence
	{
		/// <summary>
		/// By default Database instance loads data from database
		/// </summary>
		DbHasPrecedenceOverFs,
		/// <summary>
		/// In this case Filesystem content will be the default data to load
		/// </summary>
		FsHasPrecedenceOverDb
	}
	/// <summary>
	/// Chooses the base folder that a relative path in file data source configuration is resolved
	/// against.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum MITEBEX_FSDALAutoConfigMode
	{
		/// <summary>
		/// The relative path is combined with the application's bin folder.
		/// </summary>
		RelativePathMustBeResolvedAgainstBinPath,
		/// <summary>
		/// The relative path is combined with the location given by the application location
		/// descriptor.
		/// </summary>
		RelativePathMustBeResolvedAgainstApplicationLocationDescriptor
	}
	/// <summary>
	/// Data Source interface of a generic code storing daat source
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataSourceSerializable
	{
		/// <summary>
		/// Serializes to streaming data source
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="saveMode"></param>
		/// <param name="identity"></param>
		void SaveToDataSource(MITEBEX_IDAL ds, MITEBEX_DataSourceSaveMode saveMode, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Data Source interface of a class that is capable of serializing from streaming source
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataSourceDeserializable
	{
		/// <summary>
		/// Initialize from a given data source with a specified key and given identity
		/// </summary>
		/// <param name="k"></param>
		/// <param name="ds"></param>
		/// <param name="identity"></param>
		void Initialize(FenreTix.Classes.Codes.MITEBEX_ICode k, MITEBEX_IDAL ds, Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Initialize from a naked xml data and given identity
		/// </summary>
		/// <param name="k"></param>
		/// <param name="data"></param>
		/// <param name="identity"></param>
		void Initialize(FenreTix.Classes.Codes.MITEBEX_ICode k, System.Xml.XmlNode data, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Data Source interface of a generic code storing daat source that is capable to delete an item
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataSourceDeletable
	{
		/// <summary>
		/// Deletes the current item on the given datasource
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="identity"></param>
		void DeleteOnDataSource(MITEBEX_IDAL ds, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Save side of a data source; callers can ask CheckIfDataSaveIsAllowed first so that a save is
	/// not attempted for an identity that may not write the item.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataSaveManager
	{
		/// <summary>
		/// Returns true when an identity is allowed to save an item to a certain dataSource
		/// </summary>
		/// <param name="key"></param>
		/// <param name="identity"></param>
		/// <returns></returns>
		bool CheckIfDataSaveIsAllowed(Codes.MITEBEX_ICode key, Security.MITEBEX_IIdentityProfile identity);
		/// <summary>
		/// Saves data from the given XmlNode
		/// to the data source
		/// </summary>
		/// <param name="target"></param>
		/// <param name="key"></param>
		/// <param name="saveMode"></param>
		/// <param name="identity"></param>
		/// <returns></returns>
		Codes.MITEBEX_IBackupCode[] SaveData(System.Xml.XmlNode target, FenreTix.Classes.Codes.MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Delete side of a data source, keyed by item code and checked against the calling identity.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataDeleteManager
	{
		/// <summary>
		/// Deletes data of a specified item
		/// </summary>
		/// <param name="key"></param>
		/// <param name="identity"></param>
		void DeleteData(FenreTix.Classes.Codes.MITEBEX_ICode key, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Existence check for an item code, made on behalf of an identity.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataExistenceCheckManager
	{
		/// <summary>
		/// Checks for data existence of an item specified by the corresponding key 
		/// </summary>
		/// <param name="key"></param>
		/// <param name="identity"></param>
		/// <returns></returns>
		bool CheckDataExistence(Codes.MITEBEX_ICode key, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Load side of a data source; the item comes back as a raw XmlNode for the caller to
	/// deserialize.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataLoadManager
	{
		/// <summary>
		/// Loads data of a specified item
		/// </summary>
		/// <param name="key"></param>
		/// <param name="identity"></param>
		/// <returns></returns>
		System.Xml.XmlNode LoadData(Codes.MITEBEX_ICode key, Security.MITEBEX_IIdentityProfile identity);
	}
	/// <summary>
	/// Lookup of binary resources that belong to an item, each addressed by the pair of item code
	/// and resource code.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IResourceLoadManager
	{
		/// <summary>
		/// Gets all resources codes associated with a given item code
		/// </summary>
		/// <param name="itemCode"></param>
		/// <returns></returns>
		Codes.MITEBEX_ICode[] GetAllResourcesCodes(Codes.MITEBEX_ICode itemCode);
		/// <summary>
		/// Gets the resource defined by a couple of codes (itemCode+resourceCode)
		/// If optinal parameter generateNewResourceCodeIfNotFound is specified as true and the resource 
		/// does not already exists a new one will be generated.
		/// </summary>
		/// <param name="itemCode"></param>
		/// <param name="resourceCode"></param>
		/// <param name="generateNewResourceCodeIfNotFound"></param>
		/// <returns></returns>
		Codes.MITEBEX_ICode FindResourceByCode(Codes.MITEBEX_ICode itemCode, Codes.MITEBEX_ICode resourceCode, bool generateNewResourceCodeIfNotFound);
	}
	/// <summary>
	/// Stores resource content from the whole MemoryStream under the pair of item code and resource
	/// code.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IResourceSaveManager
	{
		/// <summary>
		/// Saves the content of a resource defined by a couple of codes (itemCode+resourceCode)
		/// </summary>
		/// <param name="itemCode"></param>
		/// <param name="resourceCode"></param>
		/// <param name="resourceContent"></param>
		/// <returns></returns>
		Codes.MITEBEX_ICode[] SaveResource(Codes.MITEBEX_ICode itemCode, Codes.MITEBEX_ICode resourceCode, System.IO.MemoryStream resourceContent);
	}
	/// <summary>
	/// Removes one resource addressed by the pair of item code and resource code.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IResourceDeleteManager
	{
		/// <summary>
		/// Deletes the resource defined by a couple of codes (itemCode+resourceCode)
		/// </summary>
		/// <param name="itemCode"></param>
		/// <param name="resourceCode"></param>
		void DeleteResource(Codes.MITEBEX_ICode itemCode, Codes.MITEBEX_ICode resourceCode);
	}
	/// <summary>
	/// Holds the content of one backup together with the descriptor that identifies and describes
	/// it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IBackupContainer : MetaData.MITEBEX_IContainer<object>, Trace.MITEBEX_ITrackingHandler
	{
		/// <summary>
		/// Descriptor of the backup held by this container.
		/// </summary>
		MITEBEX_IBackupDescriptor Descriptor
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Describes one backup: its code, the data source it came from, when it was saved and how
	/// large it is.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IBackupDescriptor : FenreTix.Classes.Codes.MITEBEX_IHasCode<FenreTix.Classes.Codes.MITEBEX_IBackupCode>
	{
		/// <summary>
		/// Gets the source datasource
		/// </summary>
		MITEBEX_IDAL Source
		{
			get;
			set;
		}
		/// <summary>
		/// Marked as an output data field so that it appears as a column when descriptors are
		/// turned into tables.
		/// </summary>
		[DesignPatterns.Adapter.MITEBEX_DataInterfaceField(MetaData.MITEBEX_Direction.Output, MetaData.MITEBEX_KeyType.DataField)]
		System.DateTime LastSaveDate
		{
			get;
			set;
		}
		/// <summary>
		/// Size of the backup content; read-only, so it comes from the stored data rather than from
		/// callers.
		/// </summary>
		[DesignPatterns.Adapter.MITEBEX_DataInterfaceField(MetaData.MITEBEX_Direction.Output, MetaData.MITEBEX_KeyType.DataField)]
		long Size
		{
			get;
		}
	}
	/// <summary>
	/// Backup side of a data source; backups are listed per backupable item code and addressed one
	/// by one by backup code.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataBackupManager
	{
		/// <summary>
		/// Checks existence of some backup data defined by a given key
		/// </summary>
		/// <param name="backupKey"></param>
		/// <returns></returns>
		bool CheckBackupDataExistence(Codes.MITEBEX_IBackupCode backupKey);
		/// <summary>
		/// Gets all backup codes of the given backupableCode
		/// </summary>
		/// <param name="itemKey"></param>
		/// <returns></returns>
		Codes.MITEBEX_IBackupCode[] GetAllBackupCodes(Codes.MITEBEX_IBackupableCode itemKey);
		/// <summary>
		/// Gets a descriptor of a backup operation corresponding to the given key
		/// </summary>
		/// <param name="backupKey"></param>
		/// <returns></returns>
		MITEBEX_IBackupDescriptor GetBackupDescriptor(Codes.MITEBEX_IBackupCode backupKey);
		/// <summary>
		/// Gets all backup descriptors of a backupable code together with descriptive information
		/// of backup operations
		/// </summary>
		/// <param name="itemKey"></param>
		/// <returns></returns>
		MITEBEX_IBackupDescriptor[] GetAllBackupDescriptors(Codes.MITEBEX_IBackupableCode itemKey);
		/// <summary>
		/// Same descriptors as GetAllBackupDescriptors, returned as a DataSet for binding to grids.
		/// </summary>
		System.Data.DataSet GetAllBackupDescriptorsDataSet(Codes.MITEBEX_IBackupableCode itemKey);
		/// <summary>
		/// Gets all backup containers of a backupable code
		/// </summary>
		/// <param name="itemKey"></param>
		/// <returns></returns>
		MITEBEX_IBackupContainer[] GetAllBackupContainers(Codes.MITEBEX_IBackupableCode itemKey);
		/// <summary>
		/// Gets a backup container corresponding to the given key
		/// </summary>
		/// <param name="backupKey"></param>
		/// <returns></returns>
		MITEBEX_IBackupContainer GetBackupContainer(Codes.MITEBEX_IBackupCode backupKey);
		/// <summary>
		/// Loads data of a specific backup operation without restoring
		/// </summary>
		/// <param name="backupKey"></param>
		/// <returns></returns>
		System.Xml.XmlNode LoadBackupData(Codes.MITEBEX_IBackupCode backupKey);
		/// <summary>
		/// Deletes a specified backup operation
		/// </summary>
		void DeleteBackupData(Codes.MITEBEX_IBackupCode backupKey);
		/// <summary>
		/// Deletes all backup operations associated to a backupable code
		/// </summary>
		/// <param name="itemKey"></param>
		void DeleteAllBackups(Codes.MITEBEX_IBackupableCode itemKey);
	}

}
