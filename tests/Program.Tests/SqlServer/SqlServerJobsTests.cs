/*
 * Runs the SQL Server jobs against the SqlServerStandIn fixture, which all tests in the class
 * share. The tests cover the connection checks, idempotent database creation, backup, restore and
 * drop, and tracked script runs split on GO. Each test uses its own database names because the
 * server and its databases last for the whole class.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Due.Data;
using Xunit;

namespace Program.Tests.SqlServer
{
    public class SqlServerJobsTests : IClassFixture<SqlServerStandIn>
    {
        private readonly SqlServerStandIn _sql;
        public SqlServerJobsTests(SqlServerStandIn sql) { _sql = sql; }

        /// <summary>
        /// Creates the database with the fixture's login; later tests call it again on purpose to
        /// check that a second call does not fail.
        /// </summary>
        private void Create(string db) => new Due_CreateNewDatabaseIfNeededCommand().Execute(_sql.Server, db, SqlServerStandIn.User, SqlServerStandIn.Password);

        [Fact]
        public void ConnectionCheckAcceptsTheLoginAndRefusesAWrongPassword()
        {
            Assert.True(Due_DbUtils.CheckConnectionSafe(new SqlConnection(_sql.ConnectionString("master"))));
            // A wrong password makes the check return false rather than throw.
            Assert.False(Due_DbUtils.CheckConnectionSafe(_sql.Server, SqlServerStandIn.User, "wrong"));
        }

        [Fact]
        public void CreateNewDatabaseIfNeededCreatesItOnce()
        {
            // False before creation, so the final true comes from Create and not from an earlier
            // test.
            Assert.False(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "POS_NEW"));
            Create("POS_NEW");
            // The second call must succeed on an existing database.
            Create("POS_NEW");
            Assert.True(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "POS_NEW"));
        }

        [Fact]
        public void BackupOfCompanyDatabasesRestoreUnderANewNameAndDrop()
        {
            // Company also adds tabImpostazioni, which the insert below needs.
            _sql.Company("DD_ALFA");
            // DD_DEMO_X matches DD_% as a LIKE pattern, yet the expected backup list leaves it
            // out; ALTRO does not match at all.
            foreach (var db in new[] { "DD_BETA", "DD_DEMO_X", "ALTRO" }) Create(db);
            _sql.Exec("DD_ALFA", "INSERT INTO tabImpostazioni (idImpostazione, Descrizione, Valore) VALUES (1, 'chiave', 'valore')");
            // The folder lies under the fixture's Data folder, so the server process writes its
            // backups there.
            var dir = Path.Combine(_sql.Data, Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var mgr = new Due_SqlServerBackupRestoreManager();
            using (var master = new SqlConnection(_sql.ConnectionString("master")))
            {
                master.Open();
                var backups = mgr.ExecuteFullBackupDatabases(master, "DD_%", dir);
                // Only two names come back, in name order, so demo databases are skipped.
                Assert.Equal(new[] { "DD_ALFA", "DD_BETA" }, backups.Select(b => b.DbName).ToArray());
                Assert.True(File.Exists(Path.Combine(dir, "DD_ALFA.BAK")));

                // Restores DD_ALFA's backup under a new name; the row inserted above proves the
                // data came along.
                mgr.ExecuteRestore(_sql.ConnectionString("master"), "DD_ALFA_SIMULAZIONE_AGGIORNAMENTO", backups[0].BackupFileName);
                Assert.Equal("valore", _sql.Scalar<string>("DD_ALFA_SIMULAZIONE_AGGIORNAMENTO", "SELECT Valore FROM tabImpostazioni WHERE Descrizione = 'chiave'"));
                // The restored copy also matches DD_% but the count stays 2.
                Assert.Equal(2, mgr.ExecuteFullBackupDatabases(master, "DD_%", dir).Count);

                mgr.Drop(new SqlConnection(_sql.ConnectionString("master")), "DD_ALFA_SIMULAZIONE_AGGIORNAMENTO");
                Assert.False(Due_DbUtils.CheckConnectionToDatabaseSafe(_sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "DD_ALFA_SIMULAZIONE_AGGIORNAMENTO"));
                // A backup file that does not exist makes the restore throw SqlException.
                Assert.Throws<SqlException>(() => mgr.ExecuteRestore(_sql.ConnectionString("master"), "DD_X", Path.Combine(dir, "missing.BAK")));
            }
        }

        [Fact]
        public void ScriptsRunSplitOnGoAndAreTrackedFailedOnesStayOpen()
        {
            _sql.Company("SCRIPTS_DB");
            // Puts the database's connection manager in the pool; ExecuteWithTracking is given
            // only a folder, so this is how it reaches SCRIPTS_DB.
            _sql.UseDatabase("SCRIPTS_DB");
            var scripts = new Due_SqlScriptsManager();
            var dir = Directory.CreateDirectory(Path.Combine(_sql.Data, Path.GetRandomFileName()));
            // Two batches separated by GO, run in turn.
            File.WriteAllText(Path.Combine(dir.FullName, "01_ok.sql"), "CREATE TABLE t1 (id int)\r\nGO\r\nINSERT INTO t1 (id) VALUES (1)\r\nGO\r\n");
            // Its second batch raises a severity 16 error, which stops the run.
            File.WriteAllText(Path.Combine(dir.FullName, "02_ko.sql"), "PRINT 'inizio'\r\nGO\r\nRAISERROR('Aggiornamento fallito', 16, 1)");

            // The server's message sits two exceptions deep inside the InvalidOperationException.
            var ex = Assert.Throws<InvalidOperationException>(() => scripts.ExecuteWithTracking(dir));
            Assert.Contains("Aggiornamento fallito", ex.InnerException.InnerException.Message);
            // One row shows that 01_ok.sql was committed before 02_ko.sql failed.
            Assert.Equal(1, _sql.Scalar<int>("SCRIPTS_DB", "SELECT count(*) FROM t1"));
            // A tracking row gets its end time on success and keeps it null on failure.
            Assert.Equal(1, _sql.Scalar<int>("SCRIPTS_DB", "SELECT count(*) FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript = '01_ok.sql' AND DataFineEsecuzione IS NOT NULL"));
            Assert.Equal(1, _sql.Scalar<int>("SCRIPTS_DB", "SELECT count(*) FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript = '02_ko.sql' AND DataFineEsecuzione IS NULL"));
            // the failed script runs again once it is mended
            File.WriteAllText(Path.Combine(dir.FullName, "02_ko.sql"), "INSERT INTO t1 (id) VALUES (2)");
            // Two rows afterwards show that 01_ok.sql was skipped; running it again would fail on
            // CREATE TABLE or add a third row.
            scripts.ExecuteWithTracking(dir);
            Assert.Equal(2, _sql.Scalar<int>("SCRIPTS_DB", "SELECT count(*) FROM t1"));
        }
    }
}
