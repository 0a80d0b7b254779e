/*
 * Describes an installed instance of the software as a flat set of settable properties: licence
 * and activation data, company and reseller details, machine name, version both as text and as
 * numbers, platform and SQL Server info, and an upgrade command with two flags. Most licence
 * values, counts and dates included, are kept as strings.
 */
using System;
using Due.Sys;

namespace Due.ApplicationInfo
{
	/// <summary>
	/// Descrive un'istanza installata del software e la sua licenza
	/// </summary>
	public class Due_SoftwareInstanceInfo
	{
		public string ActivationsCount { get; set; }
		public string AddressCity { get; set; }
		public string AddressProvince { get; set; }
		public string AddressStreet { get; set; }
		public string AddressZip { get; set; }
		public string ClientMachineName { get; set; }
		public string CompanyBusinessCode { get; set; }
		public string CompanyContactEmail { get; set; }
		public string CompanyContactPhone { get; set; }
		public string CompanyName { get; set; }
		public string DemoDays { get; set; }
		public string Description { get; set; }
		public string LicenseActivationDate { get; set; }
		public string LicenseKey { get; set; }
		public string MaintenanceExpiryDate { get; set; }
		public string Name { get; set; }
		public string ResellerCompanyName { get; set; }
		public string ResellerInfo { get; set; }
		public string TerminalLicensesCount { get; set; }
		public string TimeBombExpiryDate { get; set; }
		public string VersionString { get; set; }
		public int VersionMajor { get; set; }
		public int VersionMinor { get; set; }
		public int VersionBuild { get; set; }
		public int VersionRevision { get; set; }
		public Version Version { get; set; }
		public Due_PlatformInfo PlatformInfo { get; set; }
		public Due_SqlServerInfo SqlServerInfo { get; set; }
		public UpgradeCommand FixUpgradeCommand { get; set; }
		public bool IsStartFixSqlCommand { get; set; }
		public bool IsStopFixSqlCommand { get; set; }

		public override string ToString()
		{
			// The version shown is VersionString when set, otherwise Version formatted, otherwise
			// null; a missing PlatformInfo yields a null CPU rather than an exception.
			return string.Format("Name={0}, Version={1}, LicenseKey={2}, Company={3}, Machine={4}, Reseller={5}, Cpu={6}",
				Name, VersionString ?? (Version == null ? null : Version.ToString()), LicenseKey, CompanyName, ClientMachineName,
				ResellerCompanyName, PlatformInfo == null ? null : PlatformInfo.CPUArchitecture);
		}
	}
}
