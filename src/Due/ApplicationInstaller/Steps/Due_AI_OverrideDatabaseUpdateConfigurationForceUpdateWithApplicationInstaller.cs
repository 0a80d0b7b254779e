/*
 * Adds a setting named Forza_Avvio_AppInst_Automatico with value '1' to the tabImpostazioni table
 * of each matching company database on the configured server. It first checks that the server
 * parameters exist and that a connection works. It then lists the matching databases from master
 * and runs the same guarded script against each one. Outcome is set to true only after every
 * listed database has been processed, and any exception becomes an error descriptor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using Due.Utils;
using Due.ApplicationInstaller;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_OverrideDatabaseUpdateConfigurationForceUpdateWithApplicationInstaller : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_OverrideDatabaseUpdateConfigurationForceUpdateWithApplicationInstaller));

        public override string Name { get { return "Configurazione dei database"; } }

        public Due_AI_OverrideDatabaseUpdateConfigurationForceUpdateWithApplicationInstaller(Due_AI_IContext context) : base (context)
        {
            if (context.UpgradeHandler == null)
            {
                throw new ArgumentException("context.UpgradeHandler can not be null");
            }

            if (context.SqlScriptManager == null)
            {
                throw new ArgumentException("context.SqlScriptManager can not be null");
            }
        }

        protected override void InternalExecute()
        {            
            try
            {
                _log.Info("Configuring databases for update with Application Installer...");
                
                // Configuration is checked before connectivity; either failure sets an
                // ErrorDescriptor without an exception and returns before any database is touched.
                if(!_context.IsCompanyDbServerConfigured())
                {
                    this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Configurazione dei database fallita",
                                                    "I parametri per la connessione al server non sono configurati.",
                                                     null,
                                                    null,
                                                    _log);
                    return;
                }

                if (!_context.CanConnectToCompanyDbServer())
                {
                    this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Configurazione dei database fallita",
                                                    "Impossibile collegarsi al database.",
                                                     null,
                                                    null,
                                                    _log);
                    return;
                }

                // {0} appears three times and is filled with the bracket-quoted database name. The
                // IF NOT EXISTS guard means a rerun leaves an existing row unchanged. The new id
                // is MAX(idImpostazione)+1, for example 41 when the highest is 40; on an empty
                // table MAX is NULL, so the id becomes NULL.
                string script = @" IF NOT EXISTS (SELECT 1 FROM {0}.dbo.tabImpostazioni WHERE descrizione = 'Forza_Avvio_AppInst_Automatico') BEGIN " +
                                @"      INSERT INTO {0}.dbo.tabImpostazioni (idImpostazione, descrizione, Valore) " +
                                @"          SELECT MAX(idImpostazione) + 1 AS idImpostazione " +
                                @"               ,'Forza_Avvio_AppInst_Automatico' AS descrizione " +
                                @"                ,'1' AS Valore " +
                                @"          FROM {0}.dbo.tabImpostazioni " +
                                @"  END ";

                _context.ConnectToCompanyDbServer();
                using (SqlConnection connection = _context.ConnectionManager.GetNewSqlConnection())
                {
                    // Opening an already open SqlConnection throws InvalidOperationException, so
                    // Open runs only when the connection is not open.
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }

                    using (System.Data.DataTable dbTable = new DataTable())
                    {
                        using (SqlCommand dbSelectCmd = connection.CreateCommand())
                        {
                            // Lists databases whose names match CompanyDatabaseNamePattern,
                            // excluding the four system databases and names ending in
                            // SIMULAZIONE_AGGIORNAMENTO; in LIKE, the underscore before that
                            // suffix matches any single character.
                            dbSelectCmd.CommandText = " SELECT name" +
                                                        " FROM master.dbo.sysdatabases" +
                                                        " WHERE name LIKE @dbNamePattern " +
                                                        "   AND name NOT IN ('master','model','msdb','tempdb') " +
                                                        "   AND name NOT LIKE '%_SIMULAZIONE_AGGIORNAMENTO'";

                            // The pattern is bound as a parameter, so its % and _ characters act
                            // as LIKE wildcards, not as SQL text.
                            dbSelectCmd.Parameters.AddWithValue("@dbNamePattern", _context.CompanyDatabaseNamePattern);

                            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(dbSelectCmd))
                            {
                                sqlDataAdapter.Fill(dbTable);
                            }
                        }

                        int iCounter = 0;

                        // One command runs per database on the same connection, without a
                        // transaction: if one fails, earlier databases keep the new row and the
                        // rest are skipped.
                        for (iCounter = 0; iCounter < dbTable.Rows.Count; iCounter++)
                        {
                            using (SqlCommand cmd = connection.CreateCommand())
                            {
                                cmd.CommandText = String.Format(script, QuoteIdentifier(dbTable.Rows[iCounter]["name"] as string));
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                                
                // Also reached when no database matches, since the loop body then never runs.
                this.Outcome = true;
            }
            catch (System.Exception ex)
            {
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Configurazione dei database fallita",
                                                    "Si è verificato un problema durante la configurazione dell'aggiornamento dei database.",
                                                    null,
                                                    ex,
                                                    _log);
                return;
            }
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket; for example, "Db]X" becomes
        /// "[Db]]X]", and null gives "[]".
        /// </summary>
        private static string QuoteIdentifier(string identifier)
        {
            return "[" + (identifier ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
