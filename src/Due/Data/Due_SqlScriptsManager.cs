/*
 * Runs SQL text against SQL Server in three ways: a single script whose result sets come back as
 * DataTables, a .sql file split into fragments on GO lines, and a folder of .sql files run in name
 * order. Every operation, including each tracking step, opens its own connection from the
 * connection manager held in the managers pool and disposes it when done. The tracked folder run
 * keeps a row per file in a results table: inserted at start, given an end time on success,
 * flagged on failure. It skips names already recorded, so a re-run executes only new files, files
 * that failed before, and the two names the query leaves out. Failures are logged and rethrown
 * wrapped in InvalidOperationException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using log4net;
using System.Collections.Generic;
using Due.Events;
using Due.Sys;
using Due.Utils;

namespace Due.Data
{
    /// <summary>
    /// Serves as the command for both a single file and a folder, through the matching Execute
    /// overloads below.
    /// </summary>
    public class Due_SqlScriptsManager : Due_BaseManager, Due_ICommand<FileInfo>, Due_ICommand<DirectoryInfo>
    {
        private static ILog _log = LogManager.GetLogger(typeof(Due_SqlScriptsManager));

        /// <summary>
        /// Fetched from the managers pool on every access rather than cached, so each call sees
        /// whatever manager the pool holds at that moment; the execute methods check it for null
        /// before use.
        /// </summary>
        public Due_ConnectionManager ConnectionManager
        {
            get
            {
                return Due_ManagersPool.GetManager<Due_ConnectionManager>();
            }
        }

        public override string Key
        {
            get { return "SqlScriptsManager"; }
        }
    
        /// <summary>
        /// Shortcut with no transaction name and no handler, so progress messages go to the info
        /// log instead.
        /// </summary>
        public List<DataTable> Execute(string cmdText)
        {
            return Execute(cmdText, null, null);
        }

        /// <summary>
        /// Executes the script.
        /// </summary>
        /// <param name="scriptContent">Content of the script.</param>
        /// <param name="messageHandler">The handler receiving progress messages.</param>
        public List<DataTable> Execute(string scriptContent, string transactionName, EventHandler<Due_EventArgs> messageHandler)
        {
            // Text rejected by HasContent returns null rather than an empty list, so callers must
            // handle both a null and a list.
            if (!Due_StringUtils.HasContent(scriptContent)) 
                return null;
            
            if (_log.IsDebugEnabled)
                _log.Debug("Execute: " + scriptContent);

            SqlConnection conn = null;

            try
            {
                if (ConnectionManager == null)
                    throw new InvalidOperationException("Cannot execute the script without a valid connection manager");

                // A new connection is taken for every call and it is disposed when this method ends.
                conn = Due_DbUtils.GetNewSqlConnection(ConnectionManager.GetNewConnection());
                // A null here means the manager's connection could not be turned into a
                // SqlConnection; this is reported before any SQL is sent.
                if (conn == null)
                    throw new InvalidOperationException("Cannot execute the script since the current connection is not availabel or not of type " + typeof(SqlConnection));

                List<DataTable> tables = new List<DataTable>();
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = scriptContent;
                    command.CommandType = CommandType.Text;
                    // The whole text runs as one batch and each result set it produces becomes one
                    // DataTable, in order; for example a script with two SELECTs yields a list of
                    // two tables. The first table is added before NextResult is ever called, so a
                    // successful call always returns at least one entry.
                    using (var reader = command.ExecuteReader())
                    {
                        LogOnHandler(messageHandler, "Script executed, adding first resultset");
                        DataTable dtbl = Due_DataSetUtils.ToDataTable(reader);
                        tables.Add(dtbl);
                        while (reader.NextResult())
                        {
                            LogOnHandler(messageHandler, "Adding another resultset");
                            dtbl = Due_DataSetUtils.ToDataTable(reader);
                            tables.Add(dtbl);
                        }
                    }
                }
                LogOnHandler(messageHandler, "Completed script execution");
                return tables;

            }
            catch (Exception ex)
            {
                // conn is still null here when the failure happened before a connection was
                // obtained, and it is passed to DescribeConnection as it is; the message carries
                // the full script text, and the original exception is kept as the inner one.
                String errorMsg = String.Format("Error during script execution on DB '{0}' with the following content:\r\n{1}", Due_DbUtils.DescribeConnection(conn), scriptContent);
                _log.Error(errorMsg, ex);
                throw new InvalidOperationException(errorMsg, ex);
            }
            finally
            {
                if (conn != null)
                    conn.Dispose();
            }

        }

        /// <summary>
        /// Each progress message goes either to the caller's handler or to the info log, never to
        /// both.
        /// </summary>
        private void LogOnHandler(EventHandler<Due_EventArgs> messageHandler, string msg)
        {
            if (messageHandler != null)
            {
                messageHandler(this, new Due_EventArgs(msg));
            }
            else
            {
                _log.Info(msg);
            }
        }

        /// <summary>
        /// Executes the file containing one or more SQL commands; each SQL command must be followed by GO command to signal command termination.
        /// </summary>
        /// <param name="parameters">The script file.</param>
        public void Execute(FileInfo parameters)
        {
            //argument checking
            if (parameters == null)
                throw new ArgumentNullException("parameters", "Cannot execute a null file name");

            if (!parameters.Exists)
                throw new ArgumentException("The given script file doesn't exists: " + parameters);

            string content = File.ReadAllText(parameters.FullName);

            // An empty file is only logged at debug level and counts as success, so a folder run
            // goes on to the next file.
            if (!Due_StringUtils.HasContent(content))
            {
                _log.Debug(string.Format("{0} is empty", parameters.FullName));
                return;
            }
            
            SqlConnection conn = null;

            int scriptFragment = 0;
            bool alreadyTracked = false;
            try
            {
                if (ConnectionManager == null)
                    throw new InvalidOperationException("Cannot execute the file " + parameters + " without a valid connection manager");

                // execute fragment by fragment (splitting by GO statement)
                string[] scriptFragments = content.Split(
                    new String[] { Environment.NewLine + "GO" },
                    StringSplitOptions.None
                );
                scriptFragment = 0;

                // The separator is a line break followed by GO, matched case-sensitively. With
                // Windows line breaks, "CREATE TABLE T(...)\r\nGO\r\nINSERT ..." gives "CREATE
                // TABLE T(...)" and "\r\nINSERT ...". A lowercase go, or a GO on the file's first
                // line, is not a separator and stays in the SQL. All fragments share this one
                // connection and no transaction wraps them, so session settings carry over and
                // earlier fragments stay applied if a later one fails.
                using (conn = ConnectionManager.GetNewSqlConnection())
                {

                    if (conn.State != ConnectionState.Open)
                        conn.Open();

                    foreach (string fragment in scriptFragments)
                    {
                        // The counter goes up before the empty check, so the number reported in
                        // errors is the 1-based position in the split array, counting empty pieces
                        // too.
                        scriptFragment++;
                        
                        if (!Due_StringUtils.HasContent(fragment))
                        {
                            continue;
                        }
                        using (SqlCommand command = conn.CreateCommand())
                        {
                            // 1200 seconds, that is twenty minutes allowed for each fragment.
                            command.CommandTimeout = 1200;
                            command.CommandType = CommandType.Text;
                            command.CommandText = fragment;
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch(Exception exc)
                            {
                                // Records that this error was already logged with the failing
                                // fragment's number, so the outer catch does not log it a second
                                // time; the exception still goes up and is wrapped there.
                                alreadyTracked = true;
                                // logging the error here allows to have the exact content of the failed fragment
                                String exceptionMsg = String.Format("Error during the execution of script file '{0}' on DB '{1}' at the fragment number {2}",
                                    parameters.FullName, Due_DbUtils.DescribeConnection(conn), scriptFragment);
                                _log.Error(exceptionMsg, exc);
                                throw;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Wraps both preparation errors and fragment errors; scriptFragment is 0 when the
                // failure came before the loop started.
                String exceptionMsg = String.Format("Error during the preparation for execution of script file '{0}' on DB '{1}' at the fragment number {2}",
                    parameters.FullName, Due_DbUtils.DescribeConnection(conn), scriptFragment);
                if (!alreadyTracked)
                {
                    _log.Error(exceptionMsg, ex);
                }
                throw new InvalidOperationException(exceptionMsg, ex);
            }
            finally
            {
                // conn stays assigned after the using block ends, so this cleanup runs on every
                // path, including one where the using has already disposed it.
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                    conn.Dispose();
                }
            }

        }


        /// <summary>
        /// Executes the script files contained in the given folder.
        /// </summary>
        /// <param name="parameters">The folder to be scanned for .sql file to be executed.</param>
        public void Execute(DirectoryInfo parameters)
        {
            //argument checking
            if (parameters == null)
                throw new ArgumentNullException("parameters", "Cannot execute a null folder name");

            if (!parameters.Exists)
                throw new ArgumentException("The given script folder doesn't exists: " + parameters);

            try
            {
                _log.Debug("Preparing processing sql folder " + parameters.FullName);
                if (!parameters.Exists)
                {
                    _log.Debug("No scripting folder found at location " + parameters);
                    return;
                }

                //ordino alfabeticamente gli script
                FileInfo[] scriptFiles = parameters.GetFiles("*.sql");
                // Ordering by file name fixes the execution order; for example "001_tables.sql"
                // runs before "002_data.sql". GetFiles with only a pattern looks at the top folder
                // alone, and string CompareTo is culture-sensitive.
                Array.Sort(scriptFiles, delegate(FileInfo f1, FileInfo f2) { return f1.Name.CompareTo(f2.Name); });
                

                if (scriptFiles.Length == 0)
                {
                    _log.Debug("No scripts file found at location " + parameters);
                    return;

                }

                // execute the files in correct order
                foreach (FileInfo file in scriptFiles)
                {
                    // The first failing file stops the loop; files already run stay applied and
                    // later ones are not run.
                    Execute(file);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error during execution of script files contained in folder " + parameters.FullName, ex);
                throw new InvalidOperationException("Error during execution of script files contained in folder " + parameters.FullName, ex);
            }
        }

        /// <summary>
        /// Executes the script files contained in the given folder.
        /// </summary>
        /// <param name="parameters">The folder to be scanned for .sql file to be executed.</param>
        public void ExecuteWithTracking(DirectoryInfo parameters)
        {
            //argument checking
            if (parameters == null)
                throw new ArgumentNullException("parameters", "Cannot execute a null folder name");

            if (!parameters.Exists)
                throw new ArgumentException("The given script folder doesn't exists: " + parameters);

            try
            {
                _log.Debug("Preparing processing sql folder " + parameters.FullName);
                if (!parameters.Exists)
                {
                    _log.Debug("No scripting folder found at location " + parameters);
                    return;
                }

                //ordino alfabeticamente gli script
                FileInfo[] scriptFiles = parameters.GetFiles("*.sql");
                Array.Sort(scriptFiles, delegate(FileInfo f1, FileInfo f2) { return f1.Name.CompareTo(f2.Name); });


                if (scriptFiles.Length == 0)
                {
                    _log.Debug("No scripts file found at location " + parameters);
                    return;

                }

                // Read once before the loop. Reading also deletes rows flagged as failed, so
                // scripts that failed in an earlier run count as not executed and run again.
                List<String> scriptAlreadyExecutedList = GetScriptAlreadyExecuted();

                // execute the files in correct order
                foreach (FileInfo file in scriptFiles)
                {
                    // The match is exact and case-sensitive on the bare file name, without the
                    // folder path.
                    if (scriptAlreadyExecutedList == null || !scriptAlreadyExecutedList.Contains(file.Name))
                    {
                        // The start row is written before running and the end time after it; when
                        // the script fails the row is flagged as failed and stays with no end time.
                        StartDatabaseUpdateScriptExecution(file);
                        try
                        {
                            Execute(file);
                        }
                        catch (Exception)
                        {
                            // The row is flagged before rethrowing, and the outer catch then wraps
                            // the error, so the remaining files are skipped. If flagging itself
                            // throws, that exception replaces the script's error.
                            FailDatabaseUpdateScriptExecution(file);
                            throw;
                        }
                        EndDatabaseUpdateScriptExecution(file);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error during execution of script files contained in folder " + parameters.FullName, ex);
                throw new InvalidOperationException("Error during execution of script files contained in folder " + parameters.FullName, ex);
            }
        }

        /// <summary>
        /// Uses two commands on one connection: the first purges failed rows, the second reads the
        /// remaining file names.
        /// </summary>
        private List<String> GetScriptAlreadyExecuted()
        {
            List<String> scriptAlreadyExecutedList = new List<string>();

            using (SqlConnection conn = ConnectionManager.GetNewSqlConnection())
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    // When the tracking table does not exist, this and every other tracking
                    // statement do nothing: the list comes back empty, every file runs, and no
                    // rows are written.
                    String sqlStatement = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                          "BEGIN " +
                                          "     DELETE FROM tabEsitiScriptsAggiornamentiDatabase WHERE InErrore = 1 " +
                                          "END"; 
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlStatement;
                    command.ExecuteNonQuery();
                }

                using (SqlCommand command = conn.CreateCommand())
                {
                    // The two named scripts are left out of the list, so they run again on every
                    // tracked pass.
                    String sqlStatement1 = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                           "BEGIN " + 
                                           "   SELECT NomeFileScript FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript NOT IN ('00000000_CommonUtils_CMP__POS_.sql', '99000001_SyncToolCheck_CMP_.sql') " +
                                           "END";
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlStatement1;
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // A NULL file name in the table becomes a null entry, which matches no
                            // file.
                            string nomeFileScript = dataReader["NomeFileScript"] as string;
                            scriptAlreadyExecutedList.Add(nomeFileScript);
                        }
                    }
                }
            }

            return scriptAlreadyExecutedList;
        }

        /// <summary>
        /// Sets the end time on every row for this name that has none yet; right after Start, that
        /// includes the row just inserted.
        /// </summary>
        private void EndDatabaseUpdateScriptExecution(FileInfo file)
        {
            string nomeFileScript = file.Name;
            using (SqlConnection conn = ConnectionManager.GetNewSqlConnection())
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    String sqlStatement = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                          "BEGIN " +
                                          "     UPDATE tabEsitiScriptsAggiornamentiDatabase " +
                                          "        SET DataFineEsecuzione = GETDATE() " +
                                          "     WHERE NomeFileScript = @NomeFileScript " + 
                                          "       AND DataFineEsecuzione IS NULL " +
                                          "END";
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlStatement;
                    command.Parameters.AddWithValue("@NomeFileScript", nomeFileScript);

                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Flags the rows still open for this file name as failed, so they are removed on the
        /// next read and the script runs again.
        /// </summary>
        private void FailDatabaseUpdateScriptExecution(FileInfo file)
        {
            using (SqlConnection conn = ConnectionManager.GetNewSqlConnection())
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    String sqlStatement = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                          "BEGIN " +
                                          "     UPDATE tabEsitiScriptsAggiornamentiDatabase " +
                                          "        SET InErrore = 1 " +
                                          "     WHERE NomeFileScript = @NomeFileScript " +
                                          "       AND DataFineEsecuzione IS NULL " +
                                          "END";
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlStatement;
                    command.Parameters.AddWithValue("@NomeFileScript", file.Name);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Inserts the row for a file about to run, with its name, full path and start time, no end
        /// time and an error flag of 0. It is public, so callers outside the tracked folder run can
        /// also use it.
        /// </summary>
        public void StartDatabaseUpdateScriptExecution(FileInfo file)
        {
            string percorsoFileScript = file.FullName;
            string nomeFileScript = file.Name;
            using (SqlConnection conn = ConnectionManager.GetNewSqlConnection())
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    String sqlStatement = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                          "BEGIN " +
                                          "     INSERT INTO tabEsitiScriptsAggiornamentiDatabase (NomeFileScript, PercorsoFileScript, DataInizioEsecuzione, DataFineEsecuzione, InErrore, DescrizioneErrore) " + 
                                          "         VALUES (@NomeFileScript, @PercorsoFileScript, GETDATE(), NULL, 0, NULL) " +
                                          "END";
                    command.CommandType = CommandType.Text;
                    command.CommandText = sqlStatement;
                    command.Parameters.AddWithValue("@PercorsoFileScript", percorsoFileScript);
                    command.Parameters.AddWithValue("@NomeFileScript", nomeFileScript);
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
