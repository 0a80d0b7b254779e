/*
 * Exercises the Due data layer against the SQL Server instance that the SqlServerStandIn fixture
 * supplies. It covers instance discovery, connection managers fed from a provider, settings or the
 * registry, connection-string helpers, multi-batch script execution, and conversion from a reader
 * to a DataTable and from a DataSet to XML. One fixture instance is shared by all facts in the
 * class. The class joins the "Due process-wide state" collection, so it runs without parallelism
 * alongside the other tests that change global settings or the managers pool.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Due.Data;
using Due.Sys;
using Program.Tests.SqlServer;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>
    /// Against the SQL Server stand-in. Backup/restore/drop, database creation, connection checks
    /// and tracked script folders are in SqlServer/SqlServerJobsTests; these cover the rest.
    /// </summary>
    [Collection("Due process-wide state")]
    public class DataTests : IClassFixture<SqlServerStandIn>
    {
        /// <summary>
        /// Created once for the class by xUnit and injected through the constructor; every fact
        /// takes its connection strings, server name and data folder from it.
        /// </summary>
        private readonly SqlServerStandIn _sql;

        public DataTests(SqlServerStandIn sql) { _sql = sql; }

        [Fact]
        public void SqlServerInstanceIsDescribed()
        {
            // The manager reads its instance metadata through a connection to master on the
            // fixture's server.
            var info = new Due_SqlServerInfoManager(new Due_SqlConnectionProvider(_sql.ConnectionString("master")), null);
            Assert.Contains(info.ServerInstance, info.AvailableInstances); // plus localhost\examplesql when a stand-in answers as it
            // The version prefix and the R2 check are asserted together, so the two must agree for
            // the fixture's server.
            Assert.StartsWith("10.50.", info.ServerInstance.GetVersion());
            Assert.Contains("Express", info.ServerInstance.GetEdition());
            Assert.True(info.ServerInstance.IsAtLeastSqlServer2008R2());
            Assert.True(info.IsAnyAvailableInstanceHostedOnThisPc());
            Assert.Same(info.ServerInstance, info.GetInstanceForDemoInstallation());

            // A port freshly released by FreePort has no listener, so connecting through it fails;
            // the manager is expected to return null rather than throw.
            Assert.Null(info.LoadInstanceFromConnectionProvider(new Due_SqlConnectionProvider(Due_DbUtils.GetNewSqlConnectionString("127.0.0.1," + LocalHttp.FreePort(), "master", "sa", "x"))));
        }

        [Fact]
        public void ConnectionsComeFromProviderSettingsAndRegistry()
        {
            // Initializes the process-wide settings handler, once per process, so the copy below
            // has somewhere to write.
            DueTestSettings.EnsureInitialized();
            var cs = _sql.ConnectionString("master");
            // A manager wrapping a provider reports that provider's string, and for SqlConnection
            // the assembly-qualified type name.
            var delegating = new Due_ConnectionManager(new Due_SqlConnectionProvider(cs));
            Assert.Equal(cs, delegating.ConnectionString);
            Assert.Equal(typeof(SqlConnection).AssemblyQualifiedName, delegating.ConnectionType);

            // The copy goes into process-wide settings, and a manager built with no provider reads
            // it back, so the parameterless manager opens the same master database.
            delegating.CopyConnectionSettingsToConfiguration();
            var fromSettings = new Due_ConnectionManager();
            try
            {
                using (var c = fromSettings.GetNewSqlConnection())
                {
                    c.Open();
                    Assert.Equal(1, Due_DbUtils.ExecuteScalar("SELECT 1", c, 0));
                }
            }
            finally { fromSettings.ClearGlobalConnectionString(); }
            // This relies on the finally above having cleared the global string: with nothing to
            // connect with, a parameterless manager returns null.
            Assert.Null(new Due_ConnectionManager().GetNewConnection());

            // The registry provider for DUE is expected to yield an openable SqlConnection once
            // the fixture has pointed the registry at DD_ALFA.
            _sql.PointRegistry("DD_ALFA");
            using (var c = (SqlConnection)new Due_SqlRegistryCurrentApplicationInstanceConnectionProvider("DUE").GetNewConnection())
            {
                c.Open();
                Assert.Equal(ConnectionState.Open, c.State);
            }
        }

        [Fact]
        public void ConnectionStringsAndFiltersAreBuilt()
        {
            // Trace: server s, database d, user u, password p and timeout 3 become key=value pairs
            // joined by semicolons, in that order; parsing gives back the first four.
            var cs = Due_DbUtils.GetNewSqlConnectionString("s", "d", "u", "p", 3);
            Assert.Equal("Data Source=s;Initial Catalog=d;User Id=u;Password=p;Connection Timeout=3", cs);
            string server, db, user, pwd;
            Assert.True(Due_DbUtils.TryParseSqlConnectionString(cs, out server, out db, out user, out pwd));
            Assert.Equal(new[] { "s", "d", "u", "p" }, new[] { server, db, user, pwd });
            // Sales becomes DD_Sales: the name gets a DD_ prefix.
            Assert.Equal("DD_Sales", Due_DbUtils.GetVelroVelDbName("Sales"));
            // One column a with parameter @p gives a case-insensitive contains test: lower() on
            // both sides, with % wildcards around the parameter.
            Assert.Equal("lower(a) like '%'+lower(@p)+'%'", Due_DbUtils.GetFuzzyLikeFilter(new[] { "a" }, "@p"));
        }

        [Fact]
        public void ScriptsReturnEveryResultSetAndNameTheFailingFragment()
        {
            // The script database is created if needed and selected with UseDatabase before
            // Due_SqlScriptsManager, built without arguments, runs against it.
            new Due_CreateNewDatabaseIfNeededCommand().Execute(_sql.Server, "DUE_SCRIPTS", SqlServerStandIn.User, SqlServerStandIn.Password);
            _sql.UseDatabase("DUE_SCRIPTS");
            var scripts = new Due_SqlScriptsManager();
            var tables = scripts.Execute("SELECT 2");
            // Execute returns one DataTable per result set; SELECT 2 gives a single table holding
            // one cell.
            Assert.Equal(2, Convert.ToInt32(tables.Single().Rows[0][0]));

            var file = new FileInfo(Path.Combine(_sql.Data, "a.sql"));
            // The text splits on GO lines into three batches: create t, insert one row, then
            // RAISERROR at severity 16, which fails the third batch.
            File.WriteAllText(file.FullName, "CREATE TABLE t (i int)\r\nGO\r\nINSERT INTO t (i) VALUES (1)\r\nGO\r\nRAISERROR('no', 16, 1)");
            var ex = Assert.Throws<InvalidOperationException>(() => scripts.Execute(file));
            // The message must name fragment 3, the failing batch, counting from 1.
            Assert.Contains("3", ex.Message);
            using (var c = new SqlConnection(_sql.ConnectionString("DUE_SCRIPTS")))
            {
                c.Open();
                // The first two batches stay applied after the third fails, so t holds exactly one
                // row.
                Assert.Equal(1, Due_DbUtils.ExecuteScalar("SELECT count(*) FROM t", c, 0));
            }
        }

        [Fact] // the arguments are checked before connecting
        public void CreateDatabaseRefusesAnEmptyName()
        {
            // The credentials u and p never matter; the empty name alone must raise
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new Due_CreateNewDatabaseIfNeededCommand().Execute(_sql.Server, "", "u", "p"));
        }

        [Fact]
        public void ReaderBecomesTableAndDataSetBecomesXml()
        {
            var source = new DataTable("T");
            source.Columns.Add("Id", typeof(int));
            source.Columns.Add("Name", typeof(string));
            source.Rows.Add(1, "a");
            source.Rows.Add(2, "b");
            // The reader is read into a new table; the rows keep their order, so row 1 holds b.
            var table = Due_DataSetUtils.ToDataTable(source.CreateDataReader());
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("b", table.Rows[1]["Name"]);

            var ds = new DataSet("D");
            ds.Tables.Add(source);
            // Each row of table T becomes one element named T, so two rows give two T elements.
            var xml = new Due_DataSetToXmlConverter().ToXmlDocument(ds);
            Assert.Equal(2, xml.GetElementsByTagName("T").Count);
        }
    }
}
