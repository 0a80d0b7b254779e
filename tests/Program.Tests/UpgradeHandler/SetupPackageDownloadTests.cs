/*
 * Downloads a full setup package through the WebServicesStandIn fixture and checks that it is
 * validated, unpacked and refused a second time. Each test puts a software info manager into the
 * shared pool, overwriting any there, and removes it in finally, together with the files it left.
 */
using System.Diagnostics;
using System.IO;
using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Sys;
using Due.UpgradeServer.Proxy;
using Ionic.Zip;
using Program.Tests.WebServices;
using Xunit;

namespace Program.Tests.UpgradeHandler
{
    [Collection("Due process-wide state")]
    public class SetupPackageDownloadTests : IClassFixture<WebServicesStandIn>
    {
        private readonly WebServicesStandIn _ws;

        public SetupPackageDownloadTests(WebServicesStandIn ws)
        {
            _ws = ws;
            // xUnit builds a new instance for each test, so the settings point at the fixture's
            // port before every test.
            ws.Configure();
        }

        [Fact]
        public void FullSetupPackageIsDownloadedValidatedAndUnpacked()
        {
            // A random name lets the test tell its own package from anything else in the folder.
            var packageName = Path.GetRandomFileName() + ".zip";
            // The folder name 5 matches the major version passed to DownloadProductFullSetup.
            Directory.CreateDirectory(Path.Combine(_ws.Data, "packages", "fullsetup", "5"));
            using (var zip = new ZipFile())
            {
                zip.AddEntry("Setup.full", "setup");
                zip.Save(Path.Combine(_ws.Data, "packages", "fullsetup", "5", packageName));
            }
            var productFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "App");
            Directory.CreateDirectory(productFolder);
            // AddManager returns the manager that was added, and the test keeps it for the removal
            // in finally.
            var info = Due_ManagersPool.AddManager(new AutoDiscoveringSoftwareInfoManager("", productFolder), Due_ManagersPoolBehaviourOnInsert.Overwrite);
            var handler = new Due_UpgradeHandler(new Due_UpgradeServerProxyManager(), info);
            try
            {
                handler.DownloadProductFullSetup(5, "R", null);
                Assert.True(handler.HasProductFullSetupPackageBeenDownloaded);
                Assert.Equal(packageName, Path.GetFileName(handler.DownloadedProductFullSetupFilePath));
                Assert.True(handler.IsDownloadedProductFullSetupValidZip());
                // The file from the first download is already present, so a second request is
                // refused.
                Assert.Throws<PackageAlreadyDownloadedException>(() => handler.DownloadProductFullSetup(5, "R", null));

                handler.DecompressProductFullSetup();
                Assert.True(handler.HasProductFullSetupPackageBeenDecompressed);
                Assert.Equal("setup", File.ReadAllText(Path.Combine(handler.ProductFullSetupDecompressedFolder, "Setup.full")));
            }
            finally
            {
                File.Delete(handler.DownloadedProductFullSetupFilePath);
                // The unpack folder is null when the test failed before decompressing.
                if (handler.ProductFullSetupDecompressedFolder != null) Directory.Delete(handler.ProductFullSetupDecompressedFolder, true);
                Due_ManagersPool.RemoveManager(info);
            }
        }

        [Fact]
        public void FailedDownloadLeavesNoFile()
        {
            // listed by the stand-in but not served: a link to nowhere
            var folder = Directory.CreateDirectory(Path.Combine(_ws.Data, "packages", "fullsetup", "6")).FullName;
            // ln -s makes a dangling link: the fixture can list it, but reading it fails.
            Process.Start("ln", "-s nowhere " + Path.Combine(folder, Path.GetRandomFileName() + ".zip")).WaitForExit();
            // The temporary folder serves as the product folder here.
            var info = Due_ManagersPool.AddManager(new AutoDiscoveringSoftwareInfoManager("", Path.GetTempPath()), Due_ManagersPoolBehaviourOnInsert.Overwrite);
            var handler = new Due_UpgradeHandler(new Due_UpgradeServerProxyManager(), info);
            try
            {
                Assert.Throws<System.InvalidOperationException>(() => handler.DownloadProductFullSetup(6, "R", null));
                // The failed download leaves no partial file behind.
                Assert.False(File.Exists(handler.DownloadedProductFullSetupFilePath));
                // The second attempt throws the same InvalidOperationException rather than
                // PackageAlreadyDownloadedException, since no file was kept.
                Assert.Throws<System.InvalidOperationException>(() => handler.DownloadProductFullSetup(6, "R", null));
            }
            finally
            {
                File.Delete(handler.DownloadedProductFullSetupFilePath);
                Due_ManagersPool.RemoveManager(info);
            }
        }
    }
}
