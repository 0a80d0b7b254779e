/*
 * Exercises the database-backed data access layers end to end against a real SQL Server. Each test
 * creates a fresh, uniquely named database with an items table and five stored procedures, and
 * points a DAL at them through reflection. It then saves, loads, checks, lists and deletes XML
 * items by string code. The combined database-and-filesystem DALs are run in both file and folder
 * form. Their behaviour switches are toggled so that each store gets a different copy, and the
 * test checks which copy the loading precedence returns and that deletion clears both. Configure
 * must run before any data call, because until then the DAL has no connection string or commands.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using Program.Tests.SqlServer;
using Xunit;

namespace Program.Tests.FenreTix
{
    /// <summary>The database-backed DALs against the SQL Server stand-in (stored procedures using @PK, an xml column).</summary>
    public class DbDataAccessTests : IClassFixture<SqlServerStandIn>
    {
        /// <summary>
        /// One identity, created once, is passed to every data call in this class.
        /// </summary>
        static readonly MITEBEX_IdentityProfile SA = MITEBEX_IdentityProfile.CreateSuperAdministrator();
        readonly SqlServerStandIn _sql;
        /// <summary>
        /// xUnit builds the class fixture once and hands the same instance to every test here, so
        /// all the databases created below live on one server.
        /// </summary>
        public DbDataAccessTests(SqlServerStandIn sql) { _sql = sql; }

        /// <summary>
        /// Parses the string into a new document and returns its root element, which is the form
        /// SaveData takes. Malformed text makes LoadXml throw an XmlException.
        /// </summary>
        static XmlNode Xml(string s) { var d = new XmlDocument(); d.LoadXml(s); return d.DocumentElement; }

        /// <summary>The caller's schema: a table with an xml column and one procedure per DAL command; sets the commands on the DAL.</summary>
        T Configure<T>(T dal)
        {
            // The suffix is the first 8 of the 32 hex digits of a new GUID, so each call gets its
            // own database and the three test runs never share an items table.
            var db = "ft_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // item_save updates first and inserts only when no row has that code. A second save
            // under the same @PK therefore overwrites the row instead of breaking the primary key.
            var batches = new[]
            {
                "CREATE TABLE dbo.items (code nvarchar(100) NOT NULL PRIMARY KEY, content xml NOT NULL)",
                "CREATE PROCEDURE dbo.item_save @PK nvarchar(100), @Content xml AS UPDATE dbo.items SET content = @Content WHERE code = @PK; IF NOT EXISTS (SELECT 1 FROM dbo.items WHERE code = @PK) INSERT INTO dbo.items (code, content) VALUES (@PK, @Content)",
                "CREATE PROCEDURE dbo.item_load @PK nvarchar(100) AS SELECT content FROM dbo.items WHERE code = @PK",
                "CREATE PROCEDURE dbo.item_exists @PK nvarchar(100) AS SELECT COUNT(*) FROM dbo.items WHERE code = @PK",
                "CREATE PROCEDURE dbo.item_keys AS SELECT code FROM dbo.items",
                "CREATE PROCEDURE dbo.item_delete @PK nvarchar(100) AS DELETE FROM dbo.items WHERE code = @PK",
            };
            // The database must exist before the next connection names it as its catalog, so these
            // two blocks must run in this order.
            using (var c = new SqlConnection(_sql.ConnectionString("master"))) { c.Open(); new SqlCommand("CREATE DATABASE " + db, c).ExecuteNonQuery(); }
            // Each batch runs as its own command because CREATE PROCEDURE has to be the first
            // statement in a batch.
            using (var c = new SqlConnection(_sql.ConnectionString(db))) { c.Open(); foreach (var b in batches) new SqlCommand(b, c).ExecuteNonQuery(); }
            // Name/value pairs are flattened into one array: even indices are property names on
            // the DAL and odd indices are their values.
            var props = new[] { "ConnectionString", _sql.ConnectionString(db), "SaveAllowOverwriteCommand", "dbo.item_save", "LoadCommand", "dbo.item_load",
                "CheckDataExistenceCommand", "dbo.item_exists", "GetAllCodesCommand", "dbo.item_keys", "DeleteCommand", "dbo.item_delete" };
            // Reflection lets one helper set the same six properties on different DAL types. If a
            // type lacks one of the names, GetProperty returns null and this line throws a
            // NullReferenceException.
            for (int i = 0; i < props.Length; i += 2) typeof(T).GetProperty(props[i]).SetValue(dal, props[i + 1]);
            return dal;
        }

        [Fact]
        public void DbXmlDal_SavesLoadsListsAndDeletes()
        {
            var dal = Configure(new MITEBEX_DbXmlDAL(new MITEBEX_RootService()));
            var k = new MITEBEX_StringCode("k1");
            Assert.False(dal.CheckDataExistence(k, SA));
            // Both saves use AllowOverwrite on the same key, so the second goes through the update
            // branch of item_save and the load returns the x="2" element.
            dal.SaveData(Xml("<a x=\"1\">one</a>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            dal.SaveData(Xml("<a x=\"2\">two</a>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            Assert.Equal("<a x=\"2\">two</a>", dal.LoadData(k, SA).OuterXml);
            Assert.True(dal.CheckDataExistence(k, SA));
            Assert.Equal(new[] { "k1" }, dal.GetAllKeys().Select(c => c.Value).ToArray());
            dal.DeleteData(k, SA);
            Assert.False(dal.CheckDataExistence(k, SA));
            // After the delete, item_load returns no row, and the test accepts any exception type
            // from LoadData.
            Assert.ThrowsAny<Exception>(() => dal.LoadData(k, SA));
        }

        // DB+file (and DB+folder): each store written alone, then the loading precedence decides which copy is read.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DbFsDal_LoadsByPrecedenceAndDeletesFromBoth(bool folder)
        {
            // A unique temporary directory keeps the item files of the two theory cases apart.
            var dir = Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            MITEBEX_FSDAL dal; MITEBEX_DbFsDALBehaviour b;
            // Both branches leave the same filesystem base-typed dal, plus the behaviour object of
            // whichever subclass was built, so the rest of the test is shared.
            if (folder) { var d = Configure(new MITEBEX_DBFolderDAL(new MITEBEX_RootService(), dir, MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath)); dal = d; b = d.Behaviour; }
            else { var d = Configure(new MITEBEX_DBFileDAL(new MITEBEX_RootService(), dir, MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath)); dal = d; b = d.Behaviour; }
            // These are set before any save or path lookup, so every call below uses the same item
            // file naming.
            dal.ItemFileExtension = ".xml";
            dal.CodeType = typeof(MITEBEX_StringCode);
            var k = new MITEBEX_StringCode("k1");

            // With filesystem saving off, this first copy goes to the database only, which the
            // next assertion confirms by the missing file.
            b.IsDataSavingToFsEnabled = false;
            dal.SaveData(Xml("<a>db</a>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            Assert.False(File.Exists(dal.GetFileFullPathForItemKey(k)));
            // Reset comes before the next switch is turned off, so exactly one store is disabled
            // for each save.
            b.Reset(); b.IsDataSavingToDbEnabled = false;
            dal.SaveData(Xml("<a>fs</a>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            b.Reset();

            // With default switches the database copy is read. Changing the precedence makes the
            // same key load from the file instead.
            Assert.Equal("<a>db</a>", dal.LoadData(k, SA).OuterXml);
            b.DataLoadingPrecedence = MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb;
            Assert.Equal("<a>fs</a>", dal.LoadData(k, SA).OuterXml);
            // The key is held in both stores but is listed only once.
            Assert.Equal(new[] { "k1" }, dal.GetAllKeys().Select(c => c.Value).ToArray());

            // One delete removes both the item file and the database row, which the next two
            // assertions confirm.
            dal.DeleteData(k, SA);
            Assert.False(File.Exists(dal.GetFileFullPathForItemKey(k)));
            Assert.False(dal.CheckDataExistence(k, SA));

            // a key kept only in the files is deleted there even when loading from the files is off
            b.IsDataSavingToDbEnabled = false;
            // This copy goes only to the file. After Reset, loading from files is turned off, and
            // the delete must still reach the file.
            dal.SaveData(Xml("<a>fs</a>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            b.Reset(); b.IsDataLoadingFromFsEnabled = false;
            dal.DeleteData(k, SA);
            Assert.False(File.Exists(dal.GetFileFullPathForItemKey(k)));
        }
    }
}
