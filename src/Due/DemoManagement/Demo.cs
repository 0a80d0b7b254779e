/*
 * Pairs a demo installation package with a display name taken from its file name, and detects
 * installation by a folder of that file name under the product executable path from the manager
 * pool.
 */
using System;
using Due.ApplicationInfo;
using System.IO;
using Due.Sys;

namespace Due.DemoManagement
{
    public class Demo
    {
        /// <summary>
        /// Reads through InstallationPackage, so the package must be set first when the
        /// parameterless constructor is used.
        /// </summary>
        public int ProductId { get { return InstallationPackage.ProductId; } }
        public string Name { get; set; }
        public DemoInstallationPackage InstallationPackage { get; set; }
        public Demo()
        {

        }

        public Demo(DemoInstallationPackage installationPackage)
        {
            Name = GetDemoNameFromInstallerPackageFileName(installationPackage.Name);
            InstallationPackage = installationPackage;
        }

        public bool IsInstalled()
        {
            // For example, Demo_Pack.zip counts as installed if a Demo_Pack folder exists there;
            // underscores stay here, unlike in Name.
            return Directory.Exists(Path.Combine(Due_ManagersPool.GetManager<AutoDiscoveringSoftwareInfoManager>().ProductExecutableFolderPath, Path.GetFileNameWithoutExtension(InstallationPackage.Name)));
        }
        protected string GetDemoNameFromInstallerPackageFileName(string installerPackageFileName)
        {
            return System.IO.Path.GetFileNameWithoutExtension(installerPackageFileName).Replace('_', ' ');
        }
    }
}
