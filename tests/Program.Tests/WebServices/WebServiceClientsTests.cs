/*
 * Calls the program's web service clients against the WebServicesStandIn fixture: the demo list
 * and package download, the prerequisites URL, error reports with documents, the download service
 * and the licence fault. Download fetches a URL into a temporary file and returns its text, so the
 * tests compare served content with what the fixture wrote.
 */
using System.IO;
using System.Linq;
using System.Web.Services.Protocols;
using Due.ApplicationInfo;
using Due.DemoManagement;
using Due.Errors;
using Due.Net;
using Due.Sys;
using Due.UpgradeServer.Proxy;
using Xunit;

namespace Program.Tests.WebServices
{
    public class WebServiceClientsTests : IClassFixture<WebServicesStandIn>
    {
        private readonly WebServicesStandIn _ws;

        public WebServiceClientsTests(WebServicesStandIn ws)
        {
            _ws = ws;
            ws.Configure();
        }

        private static string Download(string url)
        {
            // GetTempFileName creates an empty file, which the download then overwrites.
            var file = Path.GetTempFileName();
            new Due_Downloader().Download(url, file);
            return File.ReadAllText(file);
        }

        [Fact]
        public void DemoListIsServedAndItsPackageDownloaded()
        {
            using (var repository = new RemoteDemoRepository())
            {
                // Single requires exactly one demo for version 5 and "R", the only one the fixture
                // writes.
                var demo = repository.GetAvailableDemos(5, "R").Single().InstallationPackage;
                Assert.Equal("DD_DEMO_A.zip", demo.Name);
                // 6 is the byte length of "demo A".
                Assert.Equal(6, demo.Size);
                Assert.Equal("demo A", Download(repository.GetDemoInstallationPackageDownloadUrl(5, "R", demo.Name)));
            }
        }

        [Fact]
        public void PrerequisitesUrlMatchesThePlatformAndDownloads()
        {
            // Only the CPU architecture is set, and it alone picks prereq_x64.zip over
            // prereq_x86.zip.
            var info = new Due_SoftwareInstanceInfo { PlatformInfo = new Due_PlatformInfo { CPUArchitecture = "x64" } };
            var prerequisites = new Due_UpgradeServerProxyManager().GetPrerequisitesDownloadUrl(5, info);
            Assert.EndsWith("prereq_x64.zip", prerequisites.DownloadUri);
            Assert.Equal("x64", Download(prerequisites.DownloadUri));
        }

        [Fact]
        public void ErrorReportIsWrittenWithItsDocuments()
        {
            var errors = new Due_ErrorsManager();
            errors.ReportErrorAsync(new Due_ErrorReport
            {
                Id = 40000, Description = "update failed", Instance = new Due_SoftwareInstanceInfo { LicenseKey = "K1" },
                Documents = new[] { new Due_ErrorDocument { Name = "001.sql", Content = "SELECT 1" } }
            });
            // ReportErrorAsync returns before the report is sent; without this wait the files may
            // not exist yet.
            errors.WaitForPendingReports();
            // The folder name 1 assumes this is the first report the fixture's server has
            // received.
            Assert.Equal("SELECT 1", File.ReadAllText(Path.Combine(_ws.Data, "reports", "1", "001.sql")));
            Assert.Contains("<LicenseKey>K1</LicenseKey>", File.ReadAllText(Path.Combine(_ws.Data, "reports", "1", "report.xml")));
        }

        [Fact]
        public void DownloadServiceAnswersThePackage()
        {
            Directory.CreateDirectory(Path.Combine(_ws.Data, "packages", "upgrades"));
            // The only upgrade package present, so the request for major version 15 gets it.
            File.WriteAllText(Path.Combine(_ws.Data, "packages", "upgrades", "16.0.0.0.zip"), "pkg");
            // The service URL is set from the proxy manager's lookup URL, which follows the
            // configured server and port.
            var service = new Due_UpgradeServerProxy.Due_UpgradeServer_Download.Due_DownloadService { Url = new Due_UpgradeServerProxyManager().LookupServiceUrl };
            Assert.True(service.IsWorking());
            // This SoftwareInstanceInfo is the download proxy's own type, not
            // Due_SoftwareInstanceInfo.
            var package = service.Execute(new Due_UpgradeServerProxy.Due_UpgradeServer_Download.Due_SoftwareInstanceInfo { VersionMajor = 15 });
            Assert.Equal("pkg", System.Text.Encoding.ASCII.GetString(package.Content));
        }

        [Fact]
        public void SearchUpgradeIsRefusedWithTheLicenceFault()
        {
            var fault = Assert.Throws<SoapException>(() => new Due_UpgradeServerProxyManager().GetUpgradeInfoForInstance(new Due_SoftwareInstanceInfo { LicenseKey = "ABC-123" }));
            // The fault message carries the licence key that was sent.
            Assert.Contains("Licensed customer not found using -License Key = ABC-123", fault.Message);
        }
    }
}
