/*
 * Tests FenreTix data access through small caller-side types. Note, NoteFactory, PriceList and
 * PriceWriter fill in the library's abstract business object, factory, list and buffered writer,
 * while ProcConnection and ProcCommand form an in-memory ADO.NET provider that answers two stored
 * procedures. The facts drive the file and folder DALs through save modes, backups, resources and
 * keys, and run the database proxy over the ProcConnection type. They also load and cache notes
 * through a provider backed by a file DAL, and flush prices to disk. Each fact works in its own
 * temp folder under the one super-administrator identity, SA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DB;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.Economy;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.FenreTix
{
    /// <summary>The caller's business object, factory, list and writer (the library's are abstract).</summary>
    public class Note : MITEBEX_FactoryGeneratedObject
    {
        public Note() { }
        /// <summary>
        /// GetNewItemInstanceFromType creates notes through this constructor, tying each note to
        /// its factory.
        /// </summary>
        public Note(MITEBEX_IAbstractFactory f) : base(f) { }
        public string Text;
        /// <summary>
        /// Notes are keyed by string codes, matching the CodeType that NewDal sets.
        /// </summary>
        protected override MITEBEX_ICode GetNewCodeInstance() { return new MITEBEX_StringCode(); }
        public override string XmlNodeTagName { get { return "note"; } }
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            // Base fields are written first, then Text as a child element named text;
            // DontSerialize is passed as it stands.
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Text, "text", MITEBEX_TypeSerializationMode.DontSerialize);
        }
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            // Reads the text child back, with null as the fallback.
            Text = SerializationProcessor.FromParentXmlNode_String(nodo, "text", null);
        }
    }

    public class NoteFactory : MITEBEX_AbstractFactory
    {
        public NoteFactory(MITEBEX_IDAL ds) : base(ds) { }
        /// <summary>
        /// Note is the only type this factory produces.
        /// </summary>
        public override void InitializeSupportedBasicTypesArray() { SupportedBasicTypes = new[] { typeof(Note) }; }
        /// <summary>
        /// Each created note is initialized with its key, the factory's Source and the requesting
        /// identity.
        /// </summary>
        protected override void InitializeItem(MITEBEX_ICode key, MITEBEX_IFactoryGeneratedObject o, MITEBEX_IIdentityProfile identity) { ((Note)o).Initialize(key, Source, identity); }
        public override MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromType(Type t, MITEBEX_IIdentityProfile identity) { return new Note(this); }
        /// <summary>
        /// Every key maps to Note, whatever its value.
        /// </summary>
        public override Type GetRequestedObjectTypeFromKey(MITEBEX_ICode key) { return typeof(Note); }
    }

    public class PriceList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_Price>
    {
        /// <summary>
        /// A new empty price is created for each element read.
        /// </summary>
        protected override MITEBEX_Price GetNewItemInstance(XmlNode n) { return new MITEBEX_Price(); }
        public override bool AllowDuplicatedItems() { return true; }
        public override bool AllowNullItems() { return false; }
        public override bool CheckItemsValidityByReflectionInspection() { return false; }
        /// <summary>
        /// Items are written as price elements, which BufferedWriter_FlushesItemsToFile counts.
        /// </summary>
        public override string GetInnerElementTagName() { return "price"; }
    }

    public class PriceWriter : MITEBEX_FileSystemBufferedWriter<MITEBEX_Price>
    {
        /// <summary>
        /// The format {0}.xml is filled with x by GetFileName, so every flush targets the same
        /// x.xml.
        /// </summary>
        public PriceWriter(DirectoryInfo d) : base(d, "{0}.xml") { }
        protected override string GetFileName() { return Path.Combine(TargetFolder.FullName, string.Format(FileNameFormat, "x")); }
        /// <summary>
        /// Buffered items are gathered into a PriceList for writing.
        /// </summary>
        protected override object GetNewItemsList() { return new PriceList(); }
    }

    /// <summary>The caller's ADO.NET provider: two stored procedures answered in memory.</summary>
    public class ProcConnection : System.Data.Common.DbConnection
    {
        /// <summary>
        /// Changed only by Open and Close; no real connection exists.
        /// </summary>
        ConnectionState _state;
        public override string ConnectionString { get; set; }
        public override string Database { get { return "test"; } }
        public override string DataSource { get { return "memory"; } }
        public override string ServerVersion { get { return "1"; } }
        public override ConnectionState State { get { return _state; } }
        public override void ChangeDatabase(string databaseName) { }
        public override void Close() { _state = ConnectionState.Closed; }
        public override void Open() { _state = ConnectionState.Open; }
        protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel l) { throw new NotSupportedException(); }
        /// <summary>
        /// Each command carries this connection so Run can check its state.
        /// </summary>
        protected override System.Data.Common.DbCommand CreateDbCommand() { return new ProcCommand { Connection = this }; }
    }

    public class ProcCommand : System.Data.Common.DbCommand
    {
        /// <summary>
        /// A SqlCommand used only for its parameter collection, so parameters added through
        /// DbCommand are SqlParameters kept here.
        /// </summary>
        readonly System.Data.SqlClient.SqlCommand _holder = new System.Data.SqlClient.SqlCommand();
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override System.Data.Common.DbConnection DbConnection { get; set; }
        protected override System.Data.Common.DbParameterCollection DbParameterCollection { get { return _holder.Parameters; } }
        protected override System.Data.Common.DbTransaction DbTransaction { get; set; }
        public override void Cancel() { }
        public override void Prepare() { }
        protected override System.Data.Common.DbParameter CreateDbParameter() { return new System.Data.SqlClient.SqlParameter(); }
        DataTable Run()
        {
            // Run needs both an open connection and a stored-procedure command; otherwise it
            // throws.
            if (Connection.State != ConnectionState.Open || CommandType != CommandType.StoredProcedure) throw new InvalidOperationException("closed or not a procedure");
            var t = new DataTable(); t.Columns.Add("v", typeof(int));
            // add2 looks up the parameter named @n and adds 2, so 20 gives 22; rows returns 1, 2,
            // 3.
            if (CommandText == "add2") t.Rows.Add((int)Parameters["@n"].Value + 2);
            else if (CommandText == "rows") { t.Rows.Add(1); t.Rows.Add(2); t.Rows.Add(3); }
            else throw new InvalidOperationException("no procedure " + CommandText);
            return t;
        }
        /// <summary>
        /// Reports the result row count: 1 for add2, 3 for rows.
        /// </summary>
        public override int ExecuteNonQuery() { return Run().Rows.Count; }
        /// <summary>
        /// Scalar is the first cell of the first row.
        /// </summary>
        public override object ExecuteScalar() { return Run().Rows[0][0]; }
        /// <summary>
        /// The behaviour flags are ignored; the reader walks the in-memory table.
        /// </summary>
        protected override System.Data.Common.DbDataReader ExecuteDbDataReader(CommandBehavior b) { return Run().CreateDataReader(); }
    }

    public class DataAccessTests
    {
        /// <summary>
        /// One super-administrator identity, shared by every DAL and provider call.
        /// </summary>
        static readonly MITEBEX_IdentityProfile SA = MITEBEX_IdentityProfile.CreateSuperAdministrator();
        static string TempDir()
        {
            // A GUID-named folder keeps each fact's files apart.
            var d = Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
        /// <summary>
        /// Parses the text and returns its root element, the form SaveData and FromXmlNode take.
        /// </summary>
        static XmlNode Xml(string s) { var d = new XmlDocument(); d.LoadXml(s); return d.DocumentElement; }

        static MITEBEX_FSDAL NewDal(bool folder, string dir)
        {
            // folder picks MITEBEX_FolderDAL, otherwise MITEBEX_FileDAL; dir is absolute here, so
            // the bin-path mode has nothing to resolve.
            MITEBEX_FSDAL dal = folder
                ? (MITEBEX_FSDAL)new MITEBEX_FolderDAL(new MITEBEX_RootService(), dir, MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath)
                : new MITEBEX_FileDAL(new MITEBEX_RootService(), dir, MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath);
            // The item and backup extensions and the key type are set before any save, so file
            // names and the keys listed come out as the facts expect.
            dal.ItemFileExtension = ".xml";
            dal.BackupFileExtension = ".bak";
            dal.CodeType = typeof(MITEBEX_StringCode);
            return dal;
        }

        // file and folder DALs: save modes, load, keys, backups
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FsDal_SavesLoadsAndBacksUp(bool folder)
        {
            var dir = TempDir();
            var dal = NewDal(folder, dir);
            var k1 = new MITEBEX_StringCode("k1");
            // The first save creates the item file at the path the DAL computes for k1.
            dal.SaveData(Xml("<a>1</a>"), k1, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            Assert.True(File.Exists(dal.GetFileFullPathForItemKey(k1)));
            Assert.Equal("<a>1</a>", dal.LoadData(k1, SA).OuterXml);
            Assert.Contains("k1", dal.GetAllKeys().Select(k => k.Value));
            Assert.True(dal.CheckDataExistence(k1, SA));

            // The overwrite keeps the old content as a backup: the item reads <a>2</a>, and one
            // backup holds <a>1</a>.
            dal.SaveData(Xml("<a>2</a>"), k1, MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup, SA);
            Assert.Equal("<a>2</a>", dal.LoadData(k1, SA).OuterXml);
            var backups = dal.GetAllBackupCodes(k1);
            Assert.Single(backups);
            Assert.Equal("<a>1</a>", dal.LoadBackupData(backups[0]).OuterXml);
            // Backup files are not listed as keys; k1 stays the only key.
            Assert.Equal(new[] { "k1" }, dal.GetAllKeys().Select(k => k.Value));
            // The named handler CountBySearchString with Criteria k1 finds one match.
            Assert.Equal(1, dal.CountBySearchHandler("CountBySearchString", new Dictionary<string, object> { { "Criteria", "k1" } }, SA));
            // With code d, the DAL survives an XML round trip through a DAL provider as its single
            // key.
            dal.CodeString = "d";
            var dp = new MITEBEX_DALProvider(new MITEBEX_RootService());
            dp.AddItem(dal);
            var dp2 = new MITEBEX_DALProvider(new MITEBEX_RootService());
            dp2.FromXmlNode(dp.ToXmlNode());
            Assert.Equal(new[] { "d" }, dp2.GetKeys());

            // DontAllowOverwrite on an existing key throws.
            Assert.ThrowsAny<Exception>(() => dal.SaveData(Xml("<a>3</a>"), k1, MITEBEX_DataSourceSaveMode.DontAllowOverwrite, SA));
            dal.DeleteData(k1, SA);
            Assert.False(dal.CheckDataExistence(k1, SA));
        }

        [Fact]
        public void FileDal_StoresResourcesPerItem()
        {
            var dal = NewDal(false, TempDir());
            var k = new MITEBEX_StringCode("doc");
            dal.SaveData(Xml("<d/>"), k, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            // The resource is saved under the item key with its own code, img.
            dal.SaveResource(k, new MITEBEX_StringCode("img"), new MemoryStream(new byte[] { 1, 2, 3 }));
            Assert.NotNull(dal.FindResourceByCode(k, new MITEBEX_StringCode("img"), false));
            // The resource file holds exactly the stream's bytes; its path comes from the file
            // DAL, hence the cast.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(((MITEBEX_FileDAL)dal).GetResourceFileFullPathForItemKey(k, new MITEBEX_StringCode("img"))));
            // An unknown resource code gives null rather than throwing.
            Assert.Null(dal.FindResourceByCode(k, new MITEBEX_StringCode("none"), false));
            // Resources add no keys, so doc stays the only one.
            Assert.Equal(new[] { "doc" }, dal.GetAllKeys().Select(c => c.Value));
        }

        // database proxy over a connection type chosen at run time; the proxy sends
        // stored-procedure calls, so the caller's provider here answers two procedures.
        [Fact]
        public void DatabaseProxy_RunsProceduresThroughAnyConnectionType()
        {
            // ConnectionType names ProcConnection, so every call below ends in ProcCommand.Run.
            var p = new MITEBEX_DatabaseProxy { ConnectionType = typeof(ProcConnection), ConnectionString = "db=test" };
            Assert.True(p.TestConnection());
            // n is passed without @, yet add2 still finds @n: 20 + 2 = 22.
            Assert.Equal(22, p.ExecuteScalarCommand("add2", new Dictionary<string, object> { { "n", 20 } }));
            // add2 returns one row, so the non-query count is 1.
            Assert.Equal(1, p.ExecuteNonQueryCommand("add2", new Dictionary<string, object> { { "@n", 1 } }));
            IDbCommand cmd; IDbConnection conn;
            // The out parameters return the command and connection behind the reader, and cmd is
            // inspected after the reader is disposed.
            using (var r = p.ExecuteReaderCommand("rows", null, out cmd, out conn))
                Assert.Equal(3, MITEBEX_UtilsDB.ToDataSet(r).Tables[0].Rows.Count);
            // Each call goes out as a stored procedure, which Run insists on.
            Assert.Equal(CommandType.StoredProcedure, cmd.CommandType);
            Assert.Equal(DbType.Int32, MITEBEX_UtilsDB.GetDbType(5));
            // An empty connection string is reported as a failed test, even though
            // ProcConnection.Open never fails.
            Assert.False(MITEBEX_UtilsDB.TestConnection(typeof(ProcConnection), ""));
            // An unknown procedure name makes Run throw.
            Assert.ThrowsAny<Exception>(() => p.ExecuteScalarCommand("nope", null));
            // The connection type set here must survive the service's XML round trip.
            var svc = new MITEBEX_DbProxyFactoryService(new MITEBEX_RootService()) { ConnectionType = typeof(System.Data.SqlClient.SqlConnection), ConnectionString = "db=test" };
            var svc2 = new MITEBEX_DbProxyFactoryService(new MITEBEX_RootService());
            svc2.FromXmlNode(svc.ToXmlNode());
            Assert.Equal(typeof(System.Data.SqlClient.SqlConnection), svc2.ConnectionType);
        }

        // cached provider over a caller's factory and a file DAL
        [Fact]
        public void Provider_LoadsCachesAndClears()
        {
            var dal = NewDal(false, TempDir());
            var factory = new NoteFactory(dal);
            var n = new Note(factory) { Text = "hello" };
            // The code becomes the key under which the DAL stores the note.
            n.Code = new MITEBEX_StringCode("n1");
            n.SaveToDataSource(dal, MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);

            var p = new MITEBEX_Provider(factory);
            // GetItem returns a handle whose DynamicReference is the loaded note.
            var h = p.GetItem(new MITEBEX_StringCode("n1"), SA);
            Assert.Equal("hello", ((Note)h.DynamicReference).Text);
            h.Flush();
            // After Flush, the handle still yields a note with the same text.
            Assert.Equal("hello", ((Note)h.DynamicReference).Text);
            Assert.True(p.IsItemInCache(new MITEBEX_StringCode("n1")));
            // ClearCache returns how many items it removed, one here.
            Assert.Equal(1, p.ClearCache());
            Assert.False(p.IsItemInCache(new MITEBEX_StringCode("n1")));
            // A key with no stored data throws rather than returning null.
            Assert.ThrowsAny<Exception>(() => p.GetItem(new MITEBEX_StringCode("missing"), SA));
            var n2 = new Note(factory) { Text = "new" };
            n2.Code = new MITEBEX_StringCode("n2");
            // The note is created from its own XML, returned, and written through the factory's
            // DAL, so n2 exists afterwards.
            Assert.Equal("new", ((Note)p.CreateOrUpdateByXmlDocument(n2.ToXmlDom(), null, SA, MITEBEX_DataSourceSaveMode.AllowOverwrite)).Text);
            Assert.True(dal.CheckDataExistence(new MITEBEX_StringCode("n2"), SA));
        }

        // buffered writer
        [Fact]
        public void BufferedWriter_FlushesItemsToFile()
        {
            var dir = TempDir();
            var w = new PriceWriter(new DirectoryInfo(dir));
            w.Add(new MITEBEX_Price(1, "EUR"));
            w.Add(new MITEBEX_Price(2, "EUR"));
            w.Add(new MITEBEX_Price(3, "EUR"));
            // Items stay in memory until Flush, which writes all three to x.xml and empties the
            // buffer.
            w.Flush();
            var d = new XmlDocument();
            d.Load(Path.Combine(dir, "x.xml"));
            Assert.Equal(3, d.DocumentElement.SelectNodes("price").Count);
            Assert.Equal(0, w.Count);
            w.Add(new MITEBEX_Price(4, "EUR"));
            w.Flush();
            d.Load(Path.Combine(dir, "x.xml"));
            // The second flush replaces x.xml instead of appending, so it holds only the fourth
            // price.
            Assert.Equal(1, d.DocumentElement.SelectNodes("price").Count);
            // abc has no {0} placeholder and is rejected.
            Assert.ThrowsAny<ArgumentException>(() => w.FileNameFormat = "abc");
            // CleanUp deletes files matching the pattern, returns true, and leaves x.xml gone.
            Assert.True(w.CleanUp("*.xml"));
            Assert.False(File.Exists(Path.Combine(dir, "x.xml")));
        }
    }
}
