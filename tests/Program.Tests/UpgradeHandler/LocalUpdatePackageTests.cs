/*
 * Builds an update zip at the path where the handler looks for a downloaded update. It then checks
 * that the handler reads the version and package type from the zip, unpacks it, finds the
 * installer and picks the database scripts for each database type in name order.
 */
using System.IO;
using System.Linq;
using Due.ApplicationInfo;
using Due.BootStrapper;
using Ionic.Zip;
using Xunit;

namespace Program.Tests.UpgradeHandler
{
    public class LocalUpdatePackageTests
    {
        [Fact]
        public void LocalUpdatePackageIsUnpackedAndItsInstallerAndScriptsFound()
        {
            var productFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "App");
            Directory.CreateDirectory(productFolder);
            // No upgrade server proxy is given, since everything comes from the local zip; the
            // product folder is new and random.
            var handler = new Due_UpgradeHandler(null, new AutoDiscoveringSoftwareInfoManager("", productFolder));

            // The zip is saved at the handler's own path, and its folder may not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(handler.DownloadedProductUpdateSetupFilePath));
            using (var zip = new ZipFile())
            {
                zip.AddEntry("13.5.0.0/update/Setup.update", "setup");
                // The names are added out of order; _CMP_ marks company scripts, _POS_ POS
                // scripts, and the CommonUtils script carries both tags.
                foreach (var script in new[] { "00000002_B_CMP_.sql", "00000000_CommonUtils_CMP__POS_.sql", "00000001_P_POS_.sql", "00000001_A_CMP_.sql" })
                    zip.AddEntry("13.5.0.0/update/scripts/" + script, "SELECT 1");
                zip.Save(handler.DownloadedProductUpdateSetupFilePath);
            }

            // The version is read from the zip's top folder before anything is unpacked.
            Assert.Equal("13.5.0.0", handler.ManualUpdatePackageDestinationVersion);
            Assert.Equal(Due_UpgradeHandler.UpdatePackageType.ZIP, handler.AvailableUpgradePackageType);
            handler.Decompress();

            Assert.Equal("13.5.0.0", handler.GetActualUpdateVersion());
            Assert.Equal("Setup.update", Path.GetFileName(handler.GetActualUpdateInstallerPath()));
            // The company list is sorted by name and drops 00000001_P_POS_.sql; the POS list drops
            // the A and B company scripts.
            Assert.Equal(new[] { "00000000_CommonUtils_CMP__POS_.sql", "00000001_A_CMP_.sql", "00000002_B_CMP_.sql" },
                handler.GetDbUpdateScriptsForSpecificSoftwareVersion("13.5.0.0", Due_UpgradeHandler.DbType.Company).Select(f => f.Name));
            Assert.Equal(new[] { "00000000_CommonUtils_CMP__POS_.sql", "00000001_P_POS_.sql" },
                handler.GetDbUpdateScriptsForSpecificSoftwareVersion("13.5.0.0", Due_UpgradeHandler.DbType.POS).Select(f => f.Name));
        }
    }
}
