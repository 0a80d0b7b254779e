/*
 * Command-line entry point of the installer. Arguments parsed into a key/value table select one
 * workflow factory by fixed precedence, then a context wired to pooled managers is built and the
 * workflow runs on it. Context messages go to the console and the log, and questions and file
 * choices go to dialogs through InstallerApplicationContext. The exit code is 2 when the arguments
 * select no workflow, 1 if the workflow raised any error, and 0 otherwise.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Due.ApplicationInfo;
using Due.ApplicationInstaller.Workflows;
using Due.BootStrapper;
using Due.Compression;
using Due.Crypto;
using Due.Data;
using Due.Events;
using Due.Net;
using Due.Sys;
using Due.UpgradeServer.Proxy;
using Due.Utils;
using Due.Windows.Forms;
using log4net;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Avvio dell'installer: sceglie dagli argomenti /chiave=valore il workflow da eseguire.
    /// </summary>
    public static class Program
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Program));

        public static readonly string UpdaterName = "Application Installer";

        /// <summary>
        /// One shared instance, used by the question handler that CreateContext wires in. Setting
        /// its Answer makes the run non-interactive.
        /// </summary>
        public static InstallerApplicationContext ApplicationContext { get; private set; } = new InstallerApplicationContext();

        public const string Usage =
            "Argomenti:\n" +
            "  (nessuno)                                  ricerca, download, simulazione e installazione dell'aggiornamento\n" +
            "  /discover=1                                ricerca, download ed estrazione dell'aggiornamento\n" +
            "  /extract=PATH                              estrazione di un pacchetto locale\n" +
            "  /package=PATH                              estrazione e installazione di un pacchetto locale\n" +
            "  /package=PATH /simulate=1                  estrazione, simulazione e installazione di un pacchetto locale\n" +
            "  /simulate=1                                simulazione degli script sui cloni dei database aziendali\n" +
            "  /install=1                                 installazione dell'aggiornamento\n" +
            "  /dbupdate=CONNECTIONSTRING /dbtype=Company|POS   aggiornamento di un database\n" +
            "  /posdb=NAME /instance=SERVER /user=USER /password=PASSWORD   verifica del database POS\n" +
            "  /sqlserver=Install|Update [/package=PATH]  download e installazione di SQL Server\n" +
            "  /sqlserveruninstall=1                      disinstallazione di SQL Server\n" +
            "  /demo=1                                    gestione delle demo\n" +
            "  /prerequisites=1 [/package=PATH]           installazione dei prerequisiti\n" +
            "  /fullsetup=1 [/package=PATH]               installazione completa del prodotto";

        /// <summary>
        /// Every accepted argument name. dbtype, instance, user and password only complete other
        /// branches and select nothing alone.
        /// </summary>
        private static readonly string[] Keys = { "discover", "extract", "package", "simulate", "install", "dbupdate", "dbtype", "posdb", "instance", "user", "password", "sqlserver", "sqlserveruninstall", "demo", "prerequisites", "fullsetup" };

        /// <summary>
        /// The dialogs used here, such as OpenFileDialog, need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Logging is configured from the application configuration before anything logs.
            log4net.Config.XmlConfigurator.Configure();
            return Run(args);
        }

        /// <summary>
        /// Esegue il workflow scelto dagli argomenti; 0 se non ha segnalato errori.
        /// </summary>
        public static int Run(string[] args)
        {
            // i passi scaricano in modo sincrono: i completamenti di WebClient non vanno accodati
            // al ciclo di messaggi di una finestra già chiusa
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Hashtable a = Due_ApplicationArgumentsUtils.Parse(args);
            // Out targets for the TryParse calls below. The lambdas capture them after they are
            // set.
            Due_UpgradeHandler.DbType dbType;
            SqlServerOperation operation;
            // Null when absent. Read once here and reused by the sqlserver, prerequisites,
            // fullsetup and local-package branches.
            string package = a["package"] as string;
            // Branch order is the precedence: "/package=P /simulate=1" simulates the local
            // package, while "/simulate=1" alone runs script simulation. "/sqlserver=Update
            // /package=P" takes the sqlserver branch with P.
            Func<Due_AI_Context, Due_AI_AWokflow> workflow = null;

            // A single unknown key rejects the whole command line, even next to valid keys.
            if (a.Keys.Cast<string>().Any(k => !Keys.Contains(k)))
                workflow = null;
            else if (a.Count == 0)
                workflow = c => new Due_AI_DiscoverDownloadExtractSimulateAndInstallWorkflow(c);
            else if (a.ContainsKey("dbupdate") && Enum.TryParse(a["dbtype"] as string, true, out dbType))
                workflow = c =>
                {
                    // A dbtype that does not parse skips this branch entirely. "/dbupdate=X
                    // /dbtype=Bad" then matches nothing else and ends with the usage text.
                    c.DatabaseToUpdateConnStr = (string)a["dbupdate"];
                    c.TypeOfDatabaseToUpdate = dbType;
                    return new Due_AI_DatabaseUpdateWorkflow(c);
                };
            else if (a.ContainsKey("posdb"))
                workflow = c =>
                {
                    c.DbNameToCreate = (string)a["posdb"];
                    // Optional values: a missing key gives null through the as cast.
                    c.TargetInstanceName = a["instance"] as string;
                    c.UserNameToCreateDb = a["user"] as string;
                    c.PasswordToCreateDb = a["password"] as string;
                    // The POS type is set regardless of any /dbtype argument.
                    c.TypeOfDatabaseToUpdate = Due_UpgradeHandler.DbType.POS;
                    return new Due_AI_CheckPosDb(c);
                };
            else if (a.ContainsKey("sqlserver") && Enum.TryParse(a["sqlserver"] as string, true, out operation))
                workflow = c => new Due_AI_SqlServerDownloadInstallWorkflow(c, operation, package);
            else if (a.ContainsKey("sqlserveruninstall"))
                workflow = c => new Due_AI_SqlServerUninstallWizardWorkflow(c);
            else if (a.ContainsKey("demo"))
                workflow = c => new Due_AI_DemoManagementWorkflow(c);
            else if (a.ContainsKey("prerequisites"))
                workflow = c => new Peldelin_AI_PrerequisitesDownloadInstallWorkflow(c, package);
            else if (a.ContainsKey("fullsetup"))
                workflow = c => new Peldelin_AI_ProductFullSetupDownloadInstallWorkflow(c, package);
            else if (a.ContainsKey("extract"))
                workflow = c => new Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow(c, (string)a["extract"]);
            else if (package != null && a.ContainsKey("simulate"))
                workflow = c => new Due_AI_GetUpdateFromLocalDriveExtractSimulateAndInstallWorkflow(c, package);
            else if (package != null)
                workflow = c => new Due_AI_GetUpdateFromLocalDriveExtractAndInstallWorkflow(c, package);
            else if (a.ContainsKey("simulate"))
                workflow = c => new Due_AI_ScriptSimulationWorkflow(c);
            else if (a.ContainsKey("install"))
                workflow = c => new Due_AI_UpdateInstallWorkflow(c);
            else if (a.ContainsKey("discover"))
                workflow = c => new Due_AI_DiscoverDownloadAndExtractWorkflow(c, true);

            // Returns before CreateContext, so no settings are initialized and no managers are
            // registered.
            if (workflow == null)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // CreateContext runs before Execute's body, so its Error handler exists before Execute
            // adds the counter.
            return Execute(CreateContext(), workflow);
        }

        private static int Execute(Due_AI_Context context, Func<Due_AI_Context, Due_AI_AWokflow> workflow)
        {
            int errors = 0;
            // Added with +=, so each error is both logged by CreateContext's handler and counted
            // here.
            context.Error += (s, e) => errors++;
            // The workflow object is built only now, from the finished context.
            workflow(context).Execute();
            // Pending error reports are awaited before the exit code is returned.
            Due_ManagersPool.GetManager<Due.Errors.Due_ErrorsManager>().WaitForPendingReports();
            return errors == 0 ? 0 : 1;
        }

        /// <summary>
        /// Inizializza i settings, registra i manager nel pool e crea il contesto con le stesse istanze.
        /// </summary>
        public static Due_AI_Context CreateContext()
        {
            // Settings are initialized before any manager is created.
            var settings = ZennoFen.Properties.Settings.Default;
            Due_SettingsHandler.Initialize(settings);

            var connectionManager = Add(new Due_ConnectionManager());
            Add(new Due_CryptographyManager());
            // The string "DUE" passed to both connection providers is the same one used for the
            // registry lookup below.
            var sqlServerInfoManager = Add(new Due_SqlServerInfoManager(new Due_SqlRegistryCurrentApplicationInstanceConnectionProvider("DUE"), new Due_SqlRegistryCurrentApplicationInstancePOSConnectionProvider("DUE")));
            var dueInfoManager = Add(new AutoDiscoveringSoftwareInfoManager());
            // The upgrade proxy manager goes into the pool, but the handler built on it is only
            // passed to the context.
            var upgradeHandler = new Due_UpgradeHandler(Add(new Due_UpgradeServerProxyManager()), dueInfoManager);
            var scriptsManager = Add(new Due_SqlScriptsManager());
            var backupRestoreManager = Add(new Due_SqlServerBackupRestoreManager());
            var compressionManager = Add(new Due_ZipCompressionManager());
            // Execute later fetches this manager back from the pool by its type.
            Add(new Due.Errors.Due_ErrorsManager());

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            // Only the host part before the first '\' or ',' is compared, so "PC01\SQL" and
            // "PC01,1433" both test "PC01".
            bool isCurrentPcTheServer = server.HasContent() && server.Split('\\', ',')[0].IsCurrentPc();

            // The same dueInfoManager instance fills two constructor parameters.
            var context = new Due_AI_Context(upgradeHandler, connectionManager, backupRestoreManager, scriptsManager, compressionManager,
                dueInfoManager, dueInfoManager, isCurrentPcTheServer,
                ToRegexes(settings.Due_BootStrapper_Due_BootStrapperWorkFlow_DirectoriesNotBackupedRegexCsv),
                ToRegexes(settings.Due_BootStrapper_Due_BootStrapperWorkFlow_FilesNotBackupedRegexCsv),
                settings.Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesPattern,
                null, null, sqlServerInfoManager);

            // Info and progress are written at info level. Warnings and errors are written at warn
            // level.
            context.Info = (s, e) => Write(false, e);
            context.Warning = (s, e) => Write(true, e);
            // Errors are also logged with their exception, so each error gives two log entries.
            context.Error = (s, e) => { Write(true, e); _log.Error(e.Description, e.Exception); };
            context.ReportProgress = (s, e) => Write(false, e);
            // Only Yes counts as true. With Answer preset, every request gets that answer, so
            // Answer = No makes all of them false.
            context.UserActionRequested = (s, e) => e.UserFeedback =
                ApplicationContext.AskQuestion(e.Title, e.Description, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            // On cancel, SelectedFilePath is left as it was.
            context.FileSelectionRequested = (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Title = e.Title, Filter = e.Filter })
                    if (dialog.ShowDialog() == DialogResult.OK)
                        e.SelectedFilePath = dialog.FileName;
            };
            return context;
        }

        private static T Add<T>(T manager) where T : Due_IBaseManager
        {
            // Generic, so callers get back the concrete manager type from what the pool returns.
            return Due_ManagersPool.AddManager(manager, Due_ManagersPoolBehaviourOnInsert.Overwrite);
        }

        private static Regex[] ToRegexes(string csv)
        {
            // Patterns are split on ';' with empty entries dropped and matched case-insensitively,
            // so "bin;obj" gives two regexes.
            return csv.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => new Regex(r, RegexOptions.IgnoreCase)).ToArray();
        }

        private static void Write(bool warning, Due_MessageEventArgs e)
        {
            // For example, code 12, title "Db" and description "ok" give "12 Db: ok".
            string text = string.Format("{0} {1}: {2}", e.Code, e.Title, e.Description);
            if (warning) _log.Warn(text); else _log.Info(text);
            Console.WriteLine(text);
        }

        /// <summary>
        /// Finestre di messaggio e dialoghi dell'installer; con Answer impostato non attende l'utente.
        /// </summary>
        public class InstallerApplicationContext : System.Windows.Forms.ApplicationContext
        {
            /// <summary>
            /// Null means the user is asked. A value answers every question and dialog without
            /// waiting.
            /// </summary>
            public DialogResult? Answer { get; set; }

            public DialogResult AskQuestion(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                // The question is logged even when Answer settles it.
                _log.InfoFormat("{0}: {1}", title, text);
                return Answer ?? MessageBox.Show(text, title, buttons, icon);
            }

            /// <summary>
            /// Goes through AskQuestion, so message boxes are logged and pre-answered the same way.
            /// </summary>
            public DialogResult ShowMessageBox(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                return AskQuestion(title, text, buttons, icon);
            }

            public DialogResult ShowDialog(Form form)
            {
                // The form is still shown, but setting DialogResult once it appears closes it, so
                // ShowDialog returns Answer.
                if (Answer.HasValue)
                    form.Shown += (s, e) => form.DialogResult = Answer.Value;
                return form.ShowDialog();
            }
        }
    }
}
