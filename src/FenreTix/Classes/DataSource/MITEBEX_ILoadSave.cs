/*
 * Declares small COM-visible contracts for objects that hold one data access layer or a named set
 * of them, and for objects that load or save their own state from an identity, a file name, or an
 * ASP.NET server utility plus a file name.
 */
using System.Collections.Generic;

namespace FenreTix.Classes.DataSource
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasSerializatioDeserializationDataSource
	{
		MITEBEX_IDAL Source
		{
			get;
			set;
		}
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasSerializatioDeserializationDataSourceList
	{
		/// <summary>
		/// Getter only, so callers change the set in place rather than replace it; SortedList keeps
		/// entries ordered by key and rejects a duplicate key on Add with an ArgumentException.
		/// </summary>
		SortedList<string, MITEBEX_IDAL> DataSources
		{
			get;
		}
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ILoad
	{
		void LoadData(Security.MITEBEX_IIdentityProfile identity);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ILoad<T>
	{
		void LoadData(T src, Security.MITEBEX_IIdentityProfile identity);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ILoadFromFile
	{
		void LoadFromFile(string fileName);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ILoadFromUrl
	{
		void LoadFromUrl(System.Web.HttpServerUtility server, string fileName);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ISave
	{
		/// <summary>
		/// The save mode is one of DontAllowOverwrite, AllowOverwrite or AllowOverwriteWithBackup,
		/// as declared in MITEBEX_DataSourceSaveMode.
		/// </summary>
		void SaveData(MITEBEX_DataSourceSaveMode saveMode, Security.MITEBEX_IIdentityProfile identity);
		bool CanSave
		{
			get;
		}
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ISaveToFile
	{
		void SaveToFile(string fileName);
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ISaveToUrl
	{
		void SaveToUrl(System.Web.HttpServerUtility server, string fileName);
	}
}
