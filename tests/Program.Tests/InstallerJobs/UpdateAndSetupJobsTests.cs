/*
 * Starts the update, SQL Server, demo, prerequisites and full-setup jobs, mostly through
 * InstallerRun.Run, and a few steps directly. It checks exit codes, console text, the setup stub's
 * log, the version of App/due.exe, registry flags, databases and the files the web-services
 * fixture received. Each test gets its own random root. The constructor loads the installer's
 * settings, configures the web-services fixture and copies the managers' values into them. It also
 * routes setup and shutdown calls to stub programs through PATH and environment variables.
 * UpdatePackage and SetupPackage build the zips the jobs consume.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Due.ApplicationInfo;
using Due.ApplicationInstaller.Steps;
using System.Windows.Forms;
using Due.Data;
using Due.Utils;
using Due.Windows.Forms;
using Ionic.Zip;
using Microsoft.Win32;
using Program.Tests.Installer;
using Program.Tests.SqlServer;
using Program.Tests.WebServices;
using Xunit;
using InstallerProgram = Due.ApplicationInstaller.Program;

namespace Program.Tests.InstallerJobs
{
    /// <summary>
    /// The update, SQL Server, demo, prerequisites and full-setup jobs, started through Program.Run as a
    /// user starts them, against the SQL Server, web services, setup and shutdown stand-ins. Each test
    /// gets a fresh product folder (due.exe 15.0.0.0 with the company folder "alfa").
    /// </summary>
    public class UpdateAndSetupJobsTests : IClassFixture<SqlServerStandIn>, IClassFixture<WebServicesStandIn>
    {
        /// <summary>
        /// This is the version of the due.exe shipped in update packages. InstalledVersion equals
        /// it only after a setup has put that payload into App.
        /// </summary>
        private const string NewVersion = "16.0.0.0";
        /// <summary>
        /// The stub program is copied into each package as setup.update, setup.prerequisites and
        /// similar names. SetupLog reads what it writes to SETUP_STUB_LOG.
        /// </summary>
        private static readonly string Setup = Path.Combine(Stubs.Folder, "Setup/bin/Debug/net48/setup.exe");
        private readonly SqlServerStandIn _sql;
        private readonly WebServicesStandIn _ws;
        /// <summary>
        /// This is an instance field, unlike the static root in InstallerJobsTests, so every test
        /// starts from a fresh App holding 15.0.0.0.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _app, _setupLog, _shutdownLog, _desktop;

        public UpdateAndSetupJobsTests(SqlServerStandIn sql, WebServicesStandIn ws)
        {
            _sql = sql;
            _ws = ws;
            _app = Path.Combine(_root, "App");
            // The package tests expect due.exe in this alfa folder and /COMPANY=alfa in the setup
            // log. The Options\alfa key below goes with it.
            Directory.CreateDirectory(Path.Combine(_app, "alfa"));
            InstallerRun.Product(_app, "15.0.0.0");
            // flushed: Mono writes the registry to disk later, and the setup stand-ins read it from there
            using (var nsis = Registry.CurrentUser.CreateSubKey(@"Software\SELVARIO\DUE\NSIS"))
            {
                nsis.SetValue("Install_Directory", _app);
                nsis.Flush();
            }
            // Only the key's existence is used, so it is closed at once.
            Registry.CurrentUser.CreateSubKey(@"Software\SELVARIO\DUE\Options\alfa").Close();
            // DD_ALFA is created only when unreachable, so all tests on the fixture server share
            // it.
            if (!Due_DbUtils.CheckConnectionToDatabaseSafe(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "DD_ALFA")) _sql.Company("DD_ALFA");
            sql.PointRegistry("DD_ALFA");

            // the settings that the start hands to the managers (ZennoFen.exe.config is not read here)
            Due_SettingsHandler.Initialize((ApplicationSettingsBase)typeof(InstallerProgram).Assembly
                .GetType("ZennoFen.Properties.Settings").GetProperty("Default").GetValue(null));
            // The managers' values are copied into application settings only after Configure.
            // UpgradeServerOfAnotherInstallerVersion repeats the same pair for its second fixture.
            ws.Configure();
            Due_SettingsHandler.CopySettingsFromManagersCollectionToApplicationSettings();

            // setups and reboot are the stand-ins': stubs/bin/shutdown first on PATH, as .ci/run does
            _setupLog = Path.Combine(_root, "setups.log");
            _shutdownLog = Path.Combine(_root, "shutdown.log");
            var path = Environment.GetEnvironmentVariable("PATH");
            // The stub folder is prepended only when it is not already first, so repeated
            // construction does not stack copies. The ':' is the Unix PATH separator.
            if (!path.StartsWith(Path.Combine(Stubs.Folder, "bin") + ":")) Environment.SetEnvironmentVariable("PATH", Path.Combine(Stubs.Folder, "bin") + ":" + path);
            // These are per-test log paths. SetupLog returns an empty string when no setup ran,
            // and tests compare it with an empty string to prove nothing was installed.
            Environment.SetEnvironmentVariable("SETUP_STUB_LOG", _setupLog);
            Environment.SetEnvironmentVariable("SHUTDOWN_LOG", _shutdownLog);
            // a desktop of the test's own for the shortcuts (Mono takes it from XDG_DESKTOP_DIR)
            _desktop = Directory.CreateDirectory(Path.Combine(_root, "Desktop")).FullName;
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", _desktop);
            // Both flags are deleted with throwOnMissingValue false, so a missing value is fine.
            // The flag tests then prove that this run set them.
            using (var flags = Registry.CurrentUser.CreateSubKey(@"Software\SELVARIO\ApplicationInstaller\Options"))
                foreach (var flag in new[] { "SqlServerInstalled", "PrerequisitesInstalled" }) flags.DeleteValue(flag, false);
            // Yes is the default dialog reply. Tests that need No or OK set it before Run.
            InstallerProgram.ApplicationContext.Answer = DialogResult.Yes;
        }

        private string InstalledVersion => FileVersionInfo.GetVersionInfo(Path.Combine(_app, "due.exe")).FileVersion;

        private string SetupLog => File.Exists(_setupLog) ? File.ReadAllText(_setupLog) : "";

        /// <summary>Scripts of the installed version (15.0.0.0), as an earlier extraction leaves them.</summary>
        private void InstalledScripts(params string[] nameAndContent)
        {
            var scripts = Directory.CreateDirectory(Path.Combine(_root, "App_Upgrades", "15.0.0.0", "update", "scripts")).FullName;
            // The arguments are read as pairs, file name then content. For example, ("a.sql", "X",
            // "b.sql", "Y") writes two files, so an even count is required.
            for (int i = 0; i < nameAndContent.Length; i += 2) File.WriteAllText(Path.Combine(scripts, nameAndContent[i]), nameAndContent[i + 1]);
        }

        /// <summary>The document of the error report that the errors service stand-in received with this text by the time the start returned.</summary>
        private string ReportedDocument(string name, string text)
        {
            // Returns null when no report folder exists. Otherwise it returns the first file with
            // the given name anywhere below that contains the text, such as a script name together
            // with the database name or a random marker, so earlier reports are not mistaken for
            // this test's.
            return Directory.Exists(Path.Combine(_ws.Data, "reports"))
                ? Directory.GetFiles(Path.Combine(_ws.Data, "reports"), name, SearchOption.AllDirectories).FirstOrDefault(f => File.ReadAllText(f).Contains(text)) : null;
        }

        /// <summary>
        /// An update package as the vendor makes it: VERSION/update/setup.update (the setup stand-in),
        /// its payload (due.exe of the new version) and a company script.
        /// </summary>
        private string UpdatePackage(string script = "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (100, 'script', 'A')")
        {
            var payload = Path.Combine(_root, "payload");
            // The new-version due.exe is built in payload and shipped in the zip as setup.payload.
            InstallerRun.Product(payload, NewVersion);
            var package = Path.Combine(_root, "update-" + NewVersion + ".zip");
            using (var zip = new ZipFile())
            {
                zip.AddFile(Setup, NewVersion + "/update").FileName = NewVersion + "/update/setup.update";
                zip.AddFile(Path.Combine(payload, "due.exe"), NewVersion + "/update/setup.payload");
                // The default script inserts the 'script' row. FailingSimulation passes a
                // RAISERROR here instead.
                zip.AddEntry(NewVersion + "/update/scripts/00000001_A_CMP_.sql", script);
                zip.Save(package);
            }
            return package;
        }

        /// <summary>A setup package as the upgrade server serves it: NAME.EXTENSION (the setup stand-in) and its payload.</summary>
        private string SetupPackage(string kind, string id, string extension)
        {
            // Packages are laid out by kind and id under the fixture's data, for example
            // packages/prerequisites/-1/prerequisites.zip.
            var package = Path.Combine(_ws.Data, "packages", kind, id, kind + ".zip");
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            using (var zip = new ZipFile())
            {
                // The stub is renamed to setup plus the extension, such as setup.full. Its payload
                // file KIND-installed.txt holds the kind as text.
                zip.AddFile(Setup, "").FileName = "setup" + extension;
                zip.AddEntry("setup.payload/" + kind + "-installed.txt", kind);
                zip.Save(package);
            }
            return package;
        }

        /// <summary>
        /// With no arguments or with /discover=1, the run must reach the licence message. The exit
        /// code is not checked.
        /// </summary>
        [Theory]
        [InlineData]
        [InlineData("/discover=1")]
        public void DiscoverStopsAtTheLicenceRefusal(params string[] args)
        {
            string output;
            InstallerRun.Run(out output, args);
            Assert.Contains("La licenza installata non risulta valida.", output);
        }

        [Fact]
        public void ExtractUnpacksALocalPackage()
        {
            string output;
            // Extraction alone makes the version folder appear but leaves due.exe at 15.0.0.0.
            Assert.True(InstallerRun.Run(out output, "/extract=" + UpdatePackage()) == 0, output);
            Assert.True(File.Exists(Path.Combine(_root, "App_Upgrades", NewVersion, "update", "setup.update")), output);
            Assert.Equal("15.0.0.0", InstalledVersion);
        }

        [Fact]
        public void PackageIsInstalledForTheProductAndEachCompany()
        {
            string output;
            Assert.True(InstallerRun.Run(out output, "/package=" + UpdatePackage()) == 0, output);
            Assert.True(InstalledVersion == NewVersion, output + SetupLog);
            // One run must update both App and the alfa company folder.
            Assert.True(File.Exists(Path.Combine(_app, "alfa", "due.exe")), SetupLog);
        }

        [Fact]
        public void PackageWithSimulateSimulatesBacksUpAndInstalls()
        {
            string output;
            // With /simulate=1, the output must show the script ran, then a zip backup must exist
            // under App_Backups. The setup must also have run for alfa and the version must have
            // moved on.
            Assert.True(InstallerRun.Run(out output, "/package=" + UpdatePackage(), "/simulate=1") == 0, output);
            Assert.Contains("00000001_A_CMP_.sql: Esecuzione completata", output);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_root, "App_Backups"), "*.zip", SearchOption.AllDirectories));
            Assert.Contains("/COMPANY=alfa", SetupLog);
            Assert.True(InstalledVersion == NewVersion, output + SetupLog);
        }

        [Fact]
        public void InstallInstallsTheExtractedUpdate()
        {
            // The package is extracted into App_Upgrades in place of /extract, so /install finds
            // the update.
            using (var zip = ZipFile.Read(UpdatePackage())) zip.ExtractAll(Path.Combine(_root, "App_Upgrades"));
            string output;
            Assert.True(InstallerRun.Run(out output, "/install=1") == 0, output);
            Assert.True(InstalledVersion == NewVersion, output + SetupLog);
        }

        [Fact]
        public void SqlServerIsDownloadedInstalledFlaggedAndRebootRequested()
        {
            // The job is expected to download this package and run it with /ACTION=Install. It
            // must then set the SqlServerInstalled flag and make the shutdown stub log a restart.
            SetupPackage("sqlserver", "-1", ".sqlserver");
            string output;
            Assert.True(InstallerRun.Run(out output, "/sqlserver=Install") == 0, output);
            Assert.Contains("args=[/ACTION=Install]", SetupLog);
            Assert.Equal("True", Due_SettingsUtils.GetConfigurationValueFromRegistry("ApplicationInstaller", "SqlServerInstalled"));
            Assert.Contains("shutdown /r", File.ReadAllText(_shutdownLog));
        }

        [Fact]
        public void DemoIsListedPickedDownloadedAndRestored()
        {
            // a demo package: the .BAK of a database made by the stand-in, named after the demo database
            var name = Path.GetRandomFileName().Substring(0, 8).ToUpper();
            // The random suffix keeps these databases apart from those of earlier runs on the same
            // server.
            string source = "SRC_" + name, demo = "DD_DEMO_" + name;
            new Due_CreateNewDatabaseIfNeededCommand().Execute(_sql.Server, source, SqlServerStandIn.User, SqlServerStandIn.Password);
            using (var c = new SqlConnection(_sql.ConnectionString("master")))
            {
                c.Open();
                // The backup lands in _root as SRC_NAME.BAK, the path the zip below reads.
                new Due_SqlServerBackupRestoreManager().ExecuteFullBackupDatabases(c, source, _root);
            }
            var demos = Directory.CreateDirectory(Path.Combine(_ws.Data, "demos", "-1")).FullName;
            using (var zip = new ZipFile())
            {
                // Inside the zip the backup is renamed DD_DEMO_NAME.bak. Connecting to that name
                // afterwards proves the job restored it.
                zip.AddFile(Path.Combine(_root, source + ".BAK"), "").FileName = demo + ".bak";
                zip.Save(Path.Combine(demos, demo + ".zip"));
            }

            string output;
            Assert.True(InstallerRun.Run(out output, "/demo=1") == 0, output);
            Assert.True(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, demo), output);
        }

        [Fact]
        public void PrerequisitesAreDownloadedRunAndFlagged()
        {
            SetupPackage("prerequisites", "-1", ".prerequisites");
            string output;
            Assert.True(InstallerRun.Run(out output, "/prerequisites=1") == 0, output);
            // The log must show the stub ran as setup.prerequisites, and the flag must be True.
            Assert.Contains("setup.prerequisites", SetupLog);
            Assert.Equal("True", Due_SettingsUtils.GetConfigurationValueFromRegistry("ApplicationInstaller", "PrerequisitesInstalled"));
        }

        [Theory]
        [InlineData(true, 0)] // the setup runs from its temporary copy, which goes after it
        [InlineData(false, 1)] // a package that is not there: nothing to copy
        public void LocalPrerequisitesPackageLeavesNoTemporaryCopy(bool exists, int exitCode)
        {
            // A missing path should end with exit code 1 and no setup entry in the log.
            var package = exists ? SetupPackage("prerequisites", "-1", ".prerequisites") : Path.Combine(_root, "manca.zip");
            // This snapshot of temp folders is compared afterwards, and any folder the run leaves
            // behind fails the test.
            var before = Directory.GetDirectories(Path.GetTempPath());
            string output;
            Assert.True(InstallerRun.Run(out output, "/prerequisites=1", "/package=" + package) == exitCode, output);
            Assert.Equal(exists, SetupLog.Contains("setup.prerequisites"));
            Assert.Empty(Directory.GetDirectories(Path.GetTempPath()).Except(before));
        }

        [Fact]
        public void FullSetupIsDownloadedRunAndGetsItsShortcuts()
        {
            SetupPackage("fullsetup", "1", ".full");
            // OK is the reply for the full setup's dialog.
            InstallerProgram.ApplicationContext.Answer = DialogResult.OK;
            string output;
            Assert.True(InstallerRun.Run(out output, "/fullsetup=1") == 0, output);
            // The setup must get these switches, ZennoFen.exe must appear in _root (the parent of
            // App), and exactly these two shortcuts must be on the private desktop, compared in
            // name order.
            Assert.Contains("/SOFTWARE=GENIO /VERSIONE=FULL", SetupLog);
            Assert.True(File.Exists(Path.Combine(_root, "ZennoFen.exe")), output);
            Assert.Equal(new[] { "Application Installer - Gestione Demo.lnk", "Application Installer.lnk" }, Directory.GetFiles(_desktop).Select(Path.GetFileName).OrderBy(n => n));
        }
        /// <summary>
        /// Appends 8 random upper-case characters, for example UPD_ plus 8, so each test gets its
        /// own database.
        /// </summary>
        private static string NewDb(string prefix) => prefix + Path.GetRandomFileName().Substring(0, 8).ToUpper();

        [Fact]
        public void DbUpdateStopsAtAFailingScriptRecordsItFailedAndReportsIt()
        {
            var db = NewDb("UPD_");
            _sql.Company(db);
            // Script 1 fails with RAISERROR at severity 16, and its message names the database.
            // Script 2 would add a row.
            InstalledScripts("00000001_A_CMP_.sql", "RAISERROR('Indice duplicato in " + db + "', 16, 1)",
                "00000002_B_CMP_.sql", "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (2, 'dopo', 'B')");
            InstallerProgram.ApplicationContext.Answer = DialogResult.No;
            string output;
            // Exit code 1, a record with InErrore 1 and an end time, and an empty tabImpostazioni
            // together show the run stopped before script 2. The report is found by script name
            // and database name.
            Assert.True(InstallerRun.Run(out output, "/dbupdate=" + _sql.ConnectionString(db), "/dbtype=Company") == 1, output);
            Assert.Contains("40013 Aggiornamento del database: L'aggiornamento del database è fallito.", output);
            Assert.Contains("00000001_A_CMP_.sql' on DB", _sql.Scalar<string>(db, "SELECT DescrizioneErrore FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript = '00000001_A_CMP_.sql' AND InErrore = 1 AND DataFineEsecuzione IS NOT NULL"));
            Assert.Equal(0, _sql.Scalar<int>(db, "SELECT count(*) FROM tabImpostazioni"));
            Assert.NotNull(ReportedDocument("00000001_A_CMP_.sql", db));
        }

        [Theory]
        [InlineData("15.0.0.0", 0)] // the installed major version: a script recorded as run is not run again
        [InlineData("14.0.0.0", 1)] // an older major version: the records are cleared and every script runs
        public void DbUpdateRunsRecordedScriptsAgainOnlyForAnotherMajorVersion(string dbVersion, int runs)
        {
            var db = NewDb("UPD_");
            _sql.Company(db);
            // The due.exe version is stored in ComponentsVersions as a parameter. The next line
            // records script 1 as already run without error.
            using (var c = new SqlConnection(_sql.ConnectionString(db))) { c.Open(); Due_DbUtils.ExecuteNonQuery(c, "INSERT INTO due_utils.ComponentsVersions (ComponentName, Version) VALUES ('due.exe', @Version)", new Dictionary<string, object> { { "@Version", dbVersion } }, System.Data.CommandType.Text); }
            _sql.Exec(db, "INSERT INTO tabEsitiScriptsAggiornamentiDatabase (NomeFileScript, PercorsoFileScript, DataInizioEsecuzione, DataFineEsecuzione, InErrore) VALUES ('00000001_A_CMP_.sql', 'x', GETDATE(), GETDATE(), 0)");
            InstalledScripts("00000001_A_CMP_.sql", "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (1, 'script', 'A')");
            InstallerProgram.ApplicationContext.Answer = DialogResult.No;
            string output;
            Assert.True(InstallerRun.Run(out output, "/dbupdate=" + _sql.ConnectionString(db), "/dbtype=Company") == 0, output);
            Assert.Equal(runs, _sql.Scalar<int>(db, "SELECT count(*) FROM tabImpostazioni"));
        }

        [Fact]
        public void FailingSimulationDropsTheCloneTellsTheUserReportsAndInstallsNothing()
        {
            // The random marker makes this run's report findable among earlier ones.
            var marker = "Simulazione KO " + Path.GetRandomFileName();
            string output;
            Assert.True(InstallerRun.Run(out output, "/package=" + UpdatePackage("RAISERROR('" + marker + "', 16, 1)"), "/simulate=1") == 1, output);
            Assert.Contains("30009 Simulazione aggiornamento database: Non sarà installato l'aggiornamento a causa di errori durante la simulazione.", output);
            Assert.False(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "DD_ALFA_SIMULAZIONE_AGGIORNAMENTO"));
            Assert.Equal("", SetupLog);
            Assert.Equal("15.0.0.0", InstalledVersion);
            Assert.NotNull(ReportedDocument("00000001_A_CMP_.sql", marker));
        }

        [Theory]
        [InlineData("leggimi.txt", "20002 ")] // no version folder: not an update package
        [InlineData(NewVersion + "/leggimi.txt", "20007 ")] // a version without its update folder
        public void PackageThatIsNotAnUpdateIsRefusedAndNothingIsInstalled(string entry, string code)
        {
            var package = Path.Combine(_root, "pacchetto.zip");
            using (var zip = new ZipFile()) { zip.AddEntry(entry, "x"); zip.Save(package); }
            string output;
            Assert.True(InstallerRun.Run(out output, "/package=" + package) == 1, output);
            Assert.Contains(code, output);
            Assert.Equal("", SetupLog);
            Assert.Equal("15.0.0.0", InstalledVersion);
        }

        [Fact]
        public void ServerSqlCommandsRunInOrderAreReportedToTheServerAndStopAtAFailure()
        {
            var db = NewDb("CMD_");
            _sql.Company(db);
            var notifications = Directory.CreateDirectory(Path.Combine(_ws.Data, "notifications")).FullName;
            // Earlier notification files are deleted, so only this run's are counted.
            foreach (var f in Directory.GetFiles(notifications, "FixingSqlCommandKnowledge-*")) File.Delete(f);
            var context = InstallerProgram.CreateContext();
            context.DatabaseToUpdateConnStr = _sql.ConnectionString(db);
            // Three commands get ids 1 to 3 and names fix1 to fix3. The DROP comes after the
            // failing one, so it must never run.
            context.SqlCommands = new[] { "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (1, 'fix', '1')", "RAISERROR('fix fallito', 16, 1)", "DROP TABLE tabImpostazioni" }
                .Select((sql, i) => new UpgradeCommand { CommandId = i + 1, SqlScriptName = "fix" + (i + 1), SqlScript = sql }).ToList();
            var events = new List<string>();
            // The handlers log each event in order.
            var step = new Due_AI_UpdateSpecifiedDatabaseSqlCommand(context);
            step.ScriptExecuting += (s, e) => events.Add("executing " + e.ScriptName);
            step.ScriptExecuted += (s, e) => events.Add("executed " + e.ScriptName);
            step.ScriptExecutionError += (s, e) => events.Add("error " + e.ScriptName);
            step.Execute();

            Assert.False(step.Outcome);
            // fix2 raises an error, so there is no executed fix2 and fix3 never starts.
            Assert.Equal(new[] { "executing fix1", "executed fix1", "executing fix2", "error fix2" }, events);
            // One 'fix' row remains: fix1's insert was kept, and the table still exists because
            // the DROP never ran.
            Assert.Equal(1, _sql.Scalar<int>(db, "SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'fix'"));
            // Files are sorted by name. Each file's single element yields CommandId plus start and
            // end flags, so command 1 gives both and command 2 only start.
            Assert.Equal(new[] { "1 start", "1 end", "2 start" }, Directory.GetFiles(notifications, "FixingSqlCommandKnowledge-*").OrderBy(f => f).Select(f =>
            {
                var info = XElement.Load(f).Elements().Single();
                Func<string, XElement> child = n => info.Descendants().First(e => e.Name.LocalName == n);
                return child("CommandId").Value + (child("IsStartFixSqlCommand").Value == "true" ? " start" : "") + (child("IsStopFixSqlCommand").Value == "true" ? " end" : "");
            }));
        }

        [Fact]
        public void UpgradeServerOfAnotherInstallerVersionStopsThePrerequisitesJobBeforeTheDownload()
        {
            // A second fixture created with "48" is configured and copied into settings as in the
            // constructor, and it serves the same prerequisites package.
            using (var other = new WebServicesStandIn("48"))
            {
                other.Configure();
                Due_SettingsHandler.CopySettingsFromManagersCollectionToApplicationSettings();
                var package = Path.Combine(other.Data, "packages", "prerequisites", "-1", "prerequisites.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(package));
                File.Copy(SetupPackage("prerequisites", "-1", ".prerequisites"), package);
                string output;
                InstallerRun.Run(out output, "/prerequisites=1");
                // Without a 20003 message, a setup run or the flag, the job stopped before
                // downloading.
                Assert.DoesNotContain("20003 ", output);
                Assert.Equal("", SetupLog);
                Assert.NotEqual("True", Due_SettingsUtils.GetConfigurationValueFromRegistry("ApplicationInstaller", "PrerequisitesInstalled"));
            }
        }

        [Fact]
        public void PrerequisitesAlreadyDownloadedAreReusedWhenTheUserSaysNo()
        {
            SetupPackage("prerequisites", "-1", ".prerequisites");
            var context = InstallerProgram.CreateContext();
            // A zip is placed in the prerequisites folder with payload text that differs from the
            // served package's.
            var kept = Path.Combine(context.DueInfoManager.PrerequisitesFolderPath, "prerequisites.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(kept));
            using (var zip = new ZipFile())
            {
                zip.AddFile(Setup, "").FileName = "setup.prerequisites";
                zip.AddEntry("setup.payload/prerequisites-installed.txt", "scaricato prima");
                zip.Save(kept);
            }
            InstallerProgram.ApplicationContext.Answer = DialogResult.No;
            string output;
            Assert.True(InstallerRun.Run(out output, "/prerequisites=1") == 0, output);
            // With the reply No, App must receive the kept zip's payload, not the served one.
            Assert.Equal("scaricato prima", File.ReadAllText(Path.Combine(_app, "prerequisites-installed.txt")));
        }
    }
}
