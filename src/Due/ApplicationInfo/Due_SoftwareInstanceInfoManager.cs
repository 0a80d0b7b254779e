using Due.Sys;

namespace Due.ApplicationInfo
{
	/// <summary>
	/// Base dei manager che descrivono un'istanza installata del software
	/// </summary>
	public abstract class Due_SoftwareInstanceInfoManager : Due_BaseManager
	{
		/// <summary>
		/// Nome del database delle licenze cercato nelle cartelle del prodotto
		/// </summary>
		public virtual string LicenseDatabaseFileName
		{
			get { return "manager.rdb"; }
		}
	}
}
