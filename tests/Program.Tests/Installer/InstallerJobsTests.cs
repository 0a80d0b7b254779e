using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Due.ApplicationInstaller.Steps;
using Due.Data;
using Due.Utils;
using Microsoft.Win32;
using Program.Tests.SqlServer;
using Xunit;
using InstallerProgram = Due.ApplicationInstaller.Program;

namespace Program.Tests.Installer
{
    /// <summary>The installer's jobs, started as Program starts them, against the SQL Server stand-in.</summary>
    public class InstallerJobsTests : IClassFixture<SqlServerStandIn>
    {
        /// <summary>
        /// Static, so every instance in the process shares one random folder, and the
        /// Directory.Exists check in the constructor writes the product and scripts only on the
        /// first construction.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Its 'script' row tells whether the company script ran on a database: the simulate test
        /// expects none in DD_ALFA, and the dbupdate test expects one in DD_UPD.
        /// </summary>
        private const string Script = "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (100, 'script', 'A')";
        private readonly SqlServerStandIn _sql;

        public InstallerJobsTests(SqlServerStandIn sql)
        {
            _sql = sql;
            var app = Path.Combine(Root, "App");
            if (!Directory.Exists(app))
            {
                InstallerRun.Product(app, "15.0.0.0");
                var scripts = Directory.CreateDirectory(Path.Combine(Root, "App_Upgrades", "15.0.0.0", "update", "scripts")).FullName;
                // The _CMP_ script is the one the company-database tests count. The _POS_ script
                // creates t_pos, which PosDbIsCreatedThenUpdated queries in POS_1.
                File.WriteAllText(Path.Combine(scripts, "00000001_A_CMP_.sql"), Script);
                File.WriteAllText(Path.Combine(scripts, "00000001_A_POS_.sql"), "CREATE TABLE t_pos (id int)");
            }
            // This is written on every construction, not only the first, because
            // UpdateAndSetupJobsTests writes the same value with its own folder.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\SELVARIO\DUE\NSIS", "Install_Directory", app);
            // DD_ALFA is created only when no connection succeeds, so a database left by an
            // earlier test or class is reused.
            if (!Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "DD_ALFA")) _sql.Company("DD_ALFA");
            // This runs after DD_ALFA surely exists. Jobs and steps given no connection string,
            // such as /simulate=1 and the force-update step, are checked against DD_ALFA.
            _sql.PointRegistry("DD_ALFA");
        }

        /// <summary>
        /// Three bad command lines: an unknown switch, a known switch with no value, and a bare
        /// word before an empty switch. Each must exit with 2 and print the table that contains the
        /// /dbupdate row.
        /// </summary>
        [Theory]
        [InlineData("/nonesiste=1")]
        [InlineData("/simulate=")]
        [InlineData("oops", "/b=")]
        public void UnknownOrEmptyArgumentPrintsTheTable(params string[] args)
        {
            string output;
            Assert.Equal(2, InstallerRun.Run(out output, args));
            Assert.Contains("/dbupdate=CONNECTIONSTRING", output);
        }

        [Fact]
        public void ConnectToAMissingDatabaseDoesNotShowThePassword()
        {
            // The connection string names a database that does not exist, and it carries the
            // fixture password. The thrown message must not repeat that password.
            var e = Assert.Throws<InvalidOperationException>(() => InstallerProgram.CreateContext().ConnectTo(_sql.ConnectionString("NON_ESISTE")));
            Assert.DoesNotContain(SqlServerStandIn.Password, e.Message);
        }

        [Fact]
        public void SimulateRunsTheScriptsOnClonesAndDropsThem()
        {
            string output;
            // Passing the output as the assert message shows the installer's text whenever the
            // exit code is not 0.
            Assert.True(InstallerRun.Run(out output, "/simulate=1") == 0, output);
            Assert.Contains("00000001_A_CMP_.sql: Esecuzione completata", output);
            // The output says the script completed, yet DD_ALFA has no 'script' row, so the script
            // ran on a copy.
            Assert.Equal(0, _sql.Scalar<int>("DD_ALFA", "SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'script'"));
            // The copy is DD_ALFA with _SIMULAZIONE_AGGIORNAMENTO appended. A failed connection
            // proves it was dropped.
            Assert.False(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "DD_ALFA_SIMULAZIONE_AGGIORNAMENTO"));
        }

        [Fact]
        public void DbUpdateRunsAndRecordsTheScripts()
        {
            // This uses its own database, so the 'script' row it gets does not land in DD_ALFA,
            // which the simulate test expects to stay without one.
            _sql.Company("DD_UPD");
            // Answer is static, so every test that depends on a dialog sets it before Run.
            InstallerProgram.ApplicationContext.Answer = DialogResult.No;
            string output;
            Assert.Equal(0, InstallerRun.Run(out output, "/dbupdate=" + _sql.ConnectionString("DD_UPD"), "/dbtype=Company"));
            Assert.Equal(1, _sql.Scalar<int>("DD_UPD", "SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'script'"));
            // Running is not enough: the script must also be recorded with an end time.
            Assert.Equal(1, _sql.Scalar<int>("DD_UPD", "SELECT count(*) FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript = '00000001_A_CMP_.sql' AND DataFineEsecuzione IS NOT NULL"));
        }

        [Fact]
        public void PosDbIsCreatedThenUpdated()
        {
            string output;
            // The job creates POS_1 from instance and credentials and then updates it. Counting
            // t_pos can only return 0 if the _POS_ script created that table there.
            Assert.Equal(0, InstallerRun.Run(out output, "/posdb=POS_1", "/instance=" + _sql.Server, "/user=" + SqlServerStandIn.User, "/password=" + SqlServerStandIn.Password));
            Assert.Equal(0, _sql.Scalar<int>("POS_1", "SELECT count(*) FROM t_pos"));
        }

        [Fact]
        public void SqlServerUninstallWarnsAboutTheNextStart()
        {
            string output;
            Assert.Equal(0, InstallerRun.Run(out output, "/sqlserveruninstall=1"));
            // Exit code 0 together with this message: the job warns and still succeeds.
            Assert.Contains("6574167 Versione di SQL Server non supportata.", output);
        }

        [Fact]
        public void ForceUpdateStepSetsTheSettingInCompanyDatabases()
        {
            // The step is built and run directly, not through Run, and its Outcome is read after
            // Execute.
            var force = new Due_AI_OverrideDatabaseUpdateConfigurationForceUpdateWithApplicationInstaller(InstallerProgram.CreateContext());
            force.Execute();
            Assert.True(force.Outcome);
            // The setting is read in DD_ALFA, the database the constructor pointed the registry
            // at.
            Assert.Equal("1", _sql.Scalar<string>("DD_ALFA", "SELECT Valore FROM tabImpostazioni WHERE Descrizione = 'Forza_Avvio_AppInst_Automatico'"));
        }

        [Fact]
        public void UninstallWizardStepShowsTheWizardAndTheRegistryStepRecordsIt()
        {
            var context = InstallerProgram.CreateContext();
            // OK is the reply the wizard's dialog gets, and Outcome true is expected from it.
            InstallerProgram.ApplicationContext.Answer = DialogResult.OK;
            var wizard = new Due_AI_SqlServerUninstallWizard(context);
            wizard.Execute();
            Assert.True(wizard.Outcome);
            // This runs on the same context and records SqlServerUninstalled as the text True
            // under ApplicationInstaller.
            new Due_AI_SetRegistrySqlServerUninstalled(context).Execute();
            Assert.Equal("True", Due_SettingsUtils.GetConfigurationValueFromRegistry("ApplicationInstaller", "SqlServerUninstalled"));
        }

        [Fact]
        public void AlertDBOutOfSpaceListsFilesNearTheirMaximumSize()
        {
            new Due_CreateNewDatabaseIfNeededCommand().Execute(_sql.Server, "PIENO", SqlServerStandIn.User, SqlServerStandIn.Password);
            // This caps the data file of PIENO at 4 MB.
            _sql.Exec("master", "ALTER DATABASE PIENO MODIFY FILE (NAME = PIENO, MAXSIZE = 4MB)");
            // Single requires PIENO to be the only database reported, so no other database on the
            // fixture server may be near its cap.
            var full = InstallerProgram.CreateContext().AlertDBOutOfSpace().Single();
            Assert.Equal("PIENO", full.DatabaseName);
            Assert.Equal(0, full.SpaceLeftMB);
        }

        [Fact]
        public void TabImpostazioniSettingsAreInsertedUpdatedAndRead()
        {
            var context = InstallerProgram.CreateContext();
            context.InserisciNomeSoftwareAssistenza("assistenza.exe");
            context.InserisciFilesFE("fe.zip");
            context.InserisciFile2bitNews("news.zip");
            context.InserisciFile2bitNews("news2.zip");
            // news2.zip replaces news.zip, so a second insert of a setting overwrites its value.
            // Each getter reads back only its own setting.
            Assert.Equal(new[] { "assistenza.exe", "fe.zip", "news2.zip" }, new[] { context.GetNomeSoftwareAssistenza(), context.GetNomeFilesFE(), context.GetNomeFiles2bitNews() });
        }
    }
}
