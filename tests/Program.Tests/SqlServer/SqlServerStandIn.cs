using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Due.Data;
using Due.Sys;
using Due.Utils;

namespace Program.Tests.SqlServer
{
    /// <summary>
    /// Starts stubs/SqlServer on a free port over a temporary data folder; points the code at it. It also
    /// answers the code's fixed default instance (localhost\examplesql, login sa) through UDP 1434.
    /// What its test classes change in the registry and the downloads folder is put back when it ends.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        private readonly MachineState _machine = new MachineState();
        public const string User = "due", Password = "standin";
        public readonly string Data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly string Server;
        private readonly Process _process;

        public SqlServerStandIn()
        {
            var exe = Path.Combine(Stubs.Folder, "SqlServer/bin/Debug/net48/SqlServerStandIn.exe");
            _process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" 0 \"{Data}\" -login {User}:{Password} -instance examplesql -login sa:<sa-password>") { UseShellExecute = false, RedirectStandardOutput = true });
            var line = _process.StandardOutput.ReadLine() ?? throw new InvalidOperationException("SQL Server stand-in did not start");
            Server = line.Substring(line.LastIndexOf(' ') + 1);
        }

        public string ConnectionString(string db) => Due_DbUtils.GetNewSqlConnectionString(Server, db, User, Password);

        public void Exec(string db, string sql)
        {
            using (var c = new SqlConnection(ConnectionString(db))) { c.Open(); Due_DbUtils.ExecuteNonQuery(sql, c); }
        }

        public T Scalar<T>(string db, string sql)
        {
            using (var c = new SqlConnection(ConnectionString(db))) { c.Open(); return Due_DbUtils.ExecuteScalar(sql, c, default(T)); }
        }

        /// <summary>A company database with the product tables that the scripts, their tracking and the version check use.</summary>
        public void Company(string db)
        {
            new Due_CreateNewDatabaseIfNeededCommand().Execute(Server, db, User, Password);
            Exec(db, "CREATE TABLE tabImpostazioni (idImpostazione int, Descrizione nvarchar(100), Valore nvarchar(max))");
            Exec(db, "CREATE TABLE tabEsitiScriptsAggiornamentiDatabase (NomeFileScript nvarchar(255), PercorsoFileScript nvarchar(max), DataInizioEsecuzione datetime, DataFineEsecuzione datetime, InErrore bit, DescrizioneErrore nvarchar(max))");
            Exec(db, "CREATE TABLE due_utils.ComponentsVersions (ComponentName nvarchar(255), Version nvarchar(50))");
        }

        /// <summary>Puts a connection manager for the database in the pool, as the start does.</summary>
        public Due_ConnectionManager UseDatabase(string db)
        {
            var cm = new Due_ConnectionManager(new Due_SqlConnectionProvider(ConnectionString(db)));
            return Due_ManagersPool.AddManager(cm, Due_ManagersPoolBehaviourOnInsert.Overwrite);
        }

        /// <summary>Registry values DUE\Options that the code reads for its servers (password XOR-ed as the code expects).</summary>
        public void PointRegistry(string companyDb)
        {
            var pwd = Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(Password, "<XOR_KEY>");
            foreach (var p in new[] { "", "Pos_" })
            {
                Due_SettingsUtils.SetConfigurationValueFromRegistry("DUE", p + "server", Server);
                Due_SettingsUtils.SetConfigurationValueFromRegistry("DUE", p + "username", User);
                Due_SettingsUtils.SetConfigurationValueFromRegistry("DUE", p + "password", pwd);
            }
            Due_SettingsUtils.SetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa", companyDb);
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            Directory.Delete(Data, true);
            _machine.Dispose();
        }
    }
}
