/*
 * Pairs a company's folder name with its full folder path; GetInstalledCompanies creates one for
 * each company folder that exists.
 */
namespace Due.ApplicationInfo
{
	public class InstalledCompanyInfo
	{
		public string CompanyName { get; protected set; }

		public string CompanyInstallationPath { get; protected set; }

		public InstalledCompanyInfo(string companyName, string companyInstallationPath)
		{
			CompanyName = companyName;
			CompanyInstallationPath = companyInstallationPath;
		}
	}
}
