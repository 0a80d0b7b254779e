/*
 * Installs the newest downloaded update over the current software installation, as one linear run
 * that stops at the first failure. Execute first compares the update's version with the installed
 * one. It then deals with a fixed list of known processes, one at a time: each is killed, waited
 * for until the user closes it, or waited for until it ends by itself. Next come an optional
 * backup of the bin folder and the company databases, the install step, the SyncTool script
 * update, the multi-company alignment and the shortcut repair. Each stage is a step object that
 * gets the shared context, runs Execute, and reports through Outcome and ErrorDescriptor.
 * IsInstallationOk on that context turns true only when every stage has succeeded.
 */
using System;
using log4net;

using Due.Utils;
using Due.ApplicationInstaller.Utils;
using Due.ApplicationInstaller.Steps;

namespace Due.ApplicationInstaller.Workflows
{
    #region Classe Due_AI_UpdateInstallWorkflow

    /// <summary>
    /// Workflow di installazione aggiornamento.
    /// </summary>
    public class Due_AI_UpdateInstallWorkflow : Due_AI_AWokflow
    {
        #region Attributi di classe

        /// <summary>
        /// Logger di classe.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_UpdateInstallWorkflow));

        #endregion Attributi di classe

        #region Costruttori

        /// <summary>
        /// The class adds no state of its own. Every setting, handler and flag that Execute reads
        /// comes through the context passed to the base class and reached as the inherited _context
        /// member.
        /// </summary>
        public Due_AI_UpdateInstallWorkflow(Due_AI_IContext context) : base(context)
        {
        }
        #endregion Costruttori

        #region Metodi

        /// <summary>
        /// Esegue le installazione dell'ultima versione presente nella cartella degli aggiornamenti.
        /// </summary>
        public override void Execute()
        {
            _log.Info("Started");
            // The flag is cleared before any check, and only the last line of Execute sets it
            // again. Every return in between therefore leaves it false, including the harmless
            // ones such as "no update found" or "already installed". Callers can't use the flag
            // alone to tell a failure from having nothing to do.
            _context.IsInstallationOk = false;

            // Leggo la versione dell'ultimo aggiornamento disponibile
            string actualUpdateVersion = _context.UpgradeHandler.GetActualUpdateVersion();

            if (Due_StringUtils.HasContent(actualUpdateVersion) == false)
            {
                // This is an informational message, not an error, and the method returns before
                // any version is parsed or any process is touched.
                _log.Info(string.Format("No update found in {0}", _context.UpgradeHandler.DueInfoManager.ProductUpgradesRootFolderPath));
                OnInfo(10000, "Nessun aggiornamento trovato.", "Non è stato trovato alcun aggiornamento pronto per l'installazione.");
                return;
            }
            // The Version(string) constructor throws on text it can't parse, such as "abc" or a
            // single number like "5". No exception is caught here, so it reaches the caller of
            // Execute with IsInstallationOk already false. The installed version below is parsed
            // the same way.
            Version actualUpdateVersionObj = new Version(actualUpdateVersion);
            _log.Info(string.Format("actualUpdateVersion {0}", actualUpdateVersion));

            // Leggo la versione del software già installato
            Version currentlyInstalledVersionObj = new Version(_context.GetCurrentSoftwareVersion());
            // GetCurrentSoftwareVersion is called a second time just for this log line. If it
            // could return different text between calls, the log might not match the value parsed
            // above.
            _log.Info(string.Format("currentlyInstalledVersion {0}", _context.GetCurrentSoftwareVersion()));

            // Verifico se l'ultimo aggiornamento scaricato è già stato installato
            if (actualUpdateVersionObj == currentlyInstalledVersionObj)
            {
                _log.Info(string.Format("Last downloaded update ({0}) is already installed ({1})", actualUpdateVersionObj.ToString(), currentlyInstalledVersionObj.ToString()));
                OnInfo(1000, "Nessun aggiornamento da applicare", "L'ultimo aggiornamento scaricato è già stato installato.");
                return;
            }

            // Version ordering goes through Major, Minor, Build and Revision in turn. An update at
            // 13.1.9 against an installed 13.2.0 ends here, and so does "13.2" against "13.2.0",
            // because -1 sorts below 0. Only an update strictly above the installed version goes
            // on to the process checks.
            if (actualUpdateVersionObj < currentlyInstalledVersionObj)
            {
                _log.Info(string.Format("Last downloaded update ({0}) is earlier than the currently installed version ({1})", actualUpdateVersionObj.ToString(), currentlyInstalledVersionObj.ToString()));
                OnInfo(1000, "Nessun aggiornamento da applicare", "È installata una versione più recente rispetto all'ultimo aggiornamento scaricato.");
                return;
            }

            // Vedo se è in esecuzione dueCore e in caso lo chiudo
            if (Due_ProcessUtils.IsRunning(_context.DueProcessName))
            {
                // In automatic mode the main program is killed. Otherwise the run blocks in a wait
                // step until the program is gone. Either way, a failed step ends the whole method.
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    // Termino il processo per l'aggiornamento
                    OnInfo(30011, "Installazione aggiornamento", "DUE è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    // The same string is passed for both constructor arguments here. The later
                    // blocks pass the executable name first, and some pass a different second
                    // string.
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, _context.DueProcessName, _context.DueProcessName);
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        // ErrorDescriptor is read with the null-conditional operator, so a step
                        // that fails without a descriptor yields a null message and a null
                        // exception. string.Format renders the null message as empty text, so the
                        // error then reads only "\nImpossibile continuare.". The same pattern is
                        // used after every step below.
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    // Attendo la chiusura del processo da parte dell'utente
                    OnInfo(30011, "Installazione aggiornamento", string.Format("{0} è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.", _context.DueInfoManager.PublicName));
                    // Unlike the generic wait step used for the other processes, this one is built
                    // from the context alone, so it works out for itself which process to wait
                    // for.
                    Due_AI_WaitForDueProcessTerminationIfNeeded stepWaitDueProcess = new Due_AI_WaitForDueProcessTerminationIfNeeded(_context);
                    stepWaitDueProcess.Execute();
                    if (stepWaitDueProcess.Outcome == false)
                    {
                        string message = stepWaitDueProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitDueProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // Each IsRunning check is a snapshot taken when the check runs. A process that starts
            // again after its own block has passed is not checked again later in this method. The
            // blocks run in a fixed order, and a failure in any of them stops the sequence before
            // the later processes are looked at.
            if (Due_ProcessUtils.IsRunning("AttivazioneLicenza.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "AttivazioneLicenza.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "AttivazioneLicenza.exe", "AttivazioneLicenza.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    OnInfo(30011, "Installazione aggiornamento", "AttivazioneLicenza è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.");
                    // In manual mode this step gets the executable name to watch and a shorter
                    // name for the user. It returns only when the process has ended or the step
                    // reports failure.
                    Due_AI_WaitForProcessTerminationByUserIfNeeded stepWaitProcess = new Due_AI_WaitForProcessTerminationByUserIfNeeded(_context, "AttivazioneLicenza.exe", "AttivazioneLicenza");
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // The running check and the kill step use the literal executable name. The manual-mode
            // message and wait step instead take the name to show from
            // DueInfoManager.ProductExecutableNameWithoutExtension.
            if (Due_ProcessUtils.IsRunning("easyPOS_PuntoTavoli10.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "easyPOS_PuntoTavoli10.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "easyPOS_PuntoTavoli10.exe", "easyPOS_PuntoTavoli10.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    OnInfo(30011, "Installazione aggiornamento", string.Format("{0} è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.", _context.DueInfoManager.ProductExecutableNameWithoutExtension));
                    Due_AI_WaitForProcessTerminationByUserIfNeeded stepWaitProcess = new Due_AI_WaitForProcessTerminationByUserIfNeeded(_context, "easyPOS_PuntoTavoli10.exe", _context.DueInfoManager.ProductExecutableNameWithoutExtension);
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // This follows the same kill-or-wait choice as the blocks above, with its own
            // executable name and its own name shown to the user.
            if (Due_ProcessUtils.IsRunning("DueCoreWpf.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "DueCoreWpf.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "DueCoreWpf.exe", "DueCoreWpf.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    OnInfo(30011, "Installazione aggiornamento", "DUE.CORE è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.");
                    Due_AI_WaitForProcessTerminationByUserIfNeeded stepWaitProcess = new Due_AI_WaitForProcessTerminationByUserIfNeeded(_context, "DueCoreWpf.exe", "DUE.CORE");
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // This block has the same structure again. Only a failed step stops the run; a process
            // that isn't running skips the block without any message.
            if (Due_ProcessUtils.IsRunning("DuePaint.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "DuePaint.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "DuePaint.exe", "DuePaint.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    OnInfo(30011, "Installazione aggiornamento", "DuePaint è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.");
                    Due_AI_WaitForProcessTerminationByUserIfNeeded stepWaitProcess = new Due_AI_WaitForProcessTerminationByUserIfNeeded(_context, "DuePaint.exe", "DuePaint");
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // This is the last process that follows the kill-or-wait choice. The blocks after it
            // either always kill or always wait, whatever IsCloseAllProcessAutomatic says.
            if (Due_ProcessUtils.IsRunning("EasyposPrinterServer.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "EasyposPrinterServer.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "EasyposPrinterServer.exe", "EasyposPrinterServer.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    OnInfo(30011, "Installazione aggiornamento", "PrinterServer è in esecuzione, per continuare l'installazione dell'aggiornamento è necessario chiuderlo.");
                    Due_AI_WaitForProcessTerminationByUserIfNeeded stepWaitProcess = new Due_AI_WaitForProcessTerminationByUserIfNeeded(_context, "EasyposPrinterServer.exe", "PrinterServer");
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
            }

            // Se c'è attivazioneLicenzaPDA lo chiudo in automatico
            if (Due_ProcessUtils.IsRunning("AttivazionePDA.exe"))
            {
                // This one is killed even when IsCloseAllProcessAutomatic is false. The user gets
                // no chance to close it first.
                OnInfo(30011, "Installazione aggiornamento", "AttivazionePDA è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "AttivazionePDA.exe", "AttivazionePDA");
                stepKillProcess.Execute();
                if (stepKillProcess.Outcome == false)
                {
                    string message = stepKillProcess.ErrorDescriptor?.Message;
                    Exception error = stepKillProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
                OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
            }

            // Controlla se è in esecuzione un'istanza di DueReportViewer e se c'è la termina
            if (Due_ProcessUtils.IsRunning("DueReportViewer.exe"))
            {
                // This is killed unconditionally as well. A failure to terminate it stops the
                // update before any backup or install has happened.
                OnInfo(30011, "Installazione aggiornamento", "DueReportViewer è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "DueReportViewer.exe", "DueReportViewer");
                stepKillProcess.Execute();
                if (stepKillProcess.Outcome == false)
                {
                    string message = stepKillProcess.ErrorDescriptor?.Message;
                    Exception error = stepKillProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
                OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
            }

            // This is also killed whatever the automatic-close setting is.
            if (Due_ProcessUtils.IsRunning("showReport90.exe"))
            {
                OnInfo(30011, "Installazione aggiornamento", "showReport90 è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "showReport90.exe", "showReport90");
                stepKillProcess.Execute();
                if (stepKillProcess.Outcome == false)
                {
                    string message = stepKillProcess.ErrorDescriptor?.Message;
                    Exception error = stepKillProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
                OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
            }

            // This is killed unconditionally, like the three blocks before it, which makes it the
            // last of the always-killed processes.
            if (Due_ProcessUtils.IsRunning("avvioAutomaticoEasyPOS.exe"))
            {
                OnInfo(30011, "Installazione aggiornamento", "avvioAutomaticoEasyPOS è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "avvioAutomaticoEasyPOS.exe", "avvioAutomaticoEasyPOS");
                stepKillProcess.Execute();
                if (stepKillProcess.Outcome == false)
                {
                    string message = stepKillProcess.ErrorDescriptor?.Message;
                    Exception error = stepKillProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
                OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
            }

            // DueBitExport is waited for in either mode, until its current run ends by itself.
            if (Due_ProcessUtils.IsRunning("DueBitExport.exe"))
            {
                // This step waits for the process to end on its own instead of killing it or
                // asking the user. Unlike the kill and user-wait branches, a successful wait here
                // is followed by no "Chiusura software completata." message.
                OnInfo(30011, "Installazione aggiornamento", "DueBitExport è in esecuzione, per continuare l'installazione dell'aggiornamento verrà atteso il termine dell'elaborazione.");
                Due_AI_WaitForSpontaneousProcessTerminationIfNeeded stepWaitProcess = new Due_AI_WaitForSpontaneousProcessTerminationIfNeeded(_context, "DueBitExport.exe", "DueBitExport");
                stepWaitProcess.Execute();
                if (stepWaitProcess.Outcome == false)
                {
                    string message = stepWaitProcess.ErrorDescriptor?.Message;
                    Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
            }

            // This process mixes the two approaches. Automatic mode kills it, while manual mode
            // waits for it to finish by itself rather than asking the user to close it.
            if (Due_ProcessUtils.IsRunning("SincroMag.exe"))
            {
                if (_context.IsCloseAllProcessAutomatic == true)
                {
                    OnInfo(30011, "Installazione aggiornamento", "SincroMag.exe è in esecuzione, per continuare l'installazione dell'aggiornamento verrà chiuso automaticamente.");
                    Due_AI_KillProcessIfNeeded stepKillProcess = new Due_AI_KillProcessIfNeeded(_context, "SincroMag.exe", "SincroMag.exe");
                    stepKillProcess.Execute();
                    if (stepKillProcess.Outcome == false)
                    {
                        string message = stepKillProcess.ErrorDescriptor?.Message;
                        Exception error = stepKillProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30013, "Installazione aggiornamento", "Chiusura software completata.");
                }
                else
                {
                    // The wait branch sends no completion message after success, the same as the
                    // other spontaneous waits.
                    OnInfo(30011, "Installazione aggiornamento", "SincroMag è in esecuzione, per continuare l'installazione dell'aggiornamento verrà atteso il termine dell'elaborazione.");
                    Due_AI_WaitForSpontaneousProcessTerminationIfNeeded stepWaitProcess = new Due_AI_WaitForSpontaneousProcessTerminationIfNeeded(_context, "SincroMag.exe", "SincroMag");
                    stepWaitProcess.Execute();
                    if (stepWaitProcess.Outcome == false)
                    {
                        string message = stepWaitProcess.ErrorDescriptor?.Message;
                        Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                        OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                }
            }

            // Controlla se è in esecuzione SmsSender
            if (Due_ProcessUtils.IsRunning("SmsSender.exe"))
            {
                // This is always waited for until it ends by itself, in either mode, and is never
                // killed.
                OnInfo(30011, "Installazione aggiornamento", "SmsSender è in esecuzione, per continuare l'installazione dell'aggiornamento verrà atteso il termine dell'elaborazione.");
                Due_AI_WaitForSpontaneousProcessTerminationIfNeeded stepWaitProcess = new Due_AI_WaitForSpontaneousProcessTerminationIfNeeded(_context, "SmsSender.exe", "SmsSender");
                stepWaitProcess.Execute();
                if (stepWaitProcess.Outcome == false)
                {
                    string message = stepWaitProcess.ErrorDescriptor?.Message;
                    Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
            }

            // Controlla se è in esecuzione DuePrestashopUploader
            if (Due_ProcessUtils.IsRunning("DuePrestashopUploader.exe"))
            {
                // This is also waited for in either mode. The name passed to the step for display
                // differs from the executable name being watched.
                OnInfo(30011, "Installazione aggiornamento", "DuePrestashopUploader è in esecuzione, per continuare l'installazione dell'aggiornamento verrà atteso il termine dell'elaborazione.");
                Due_AI_WaitForSpontaneousProcessTerminationIfNeeded stepWaitProcess = new Due_AI_WaitForSpontaneousProcessTerminationIfNeeded(_context, "DuePrestashopUploader.exe", "PrestashopUploader");
                stepWaitProcess.Execute();
                if (stepWaitProcess.Outcome == false)
                {
                    string message = stepWaitProcess.ErrorDescriptor?.Message;
                    Exception error = stepWaitProcess.ErrorDescriptor?.Error;
                    OnError(30012, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
            }

            // Effettuo il backup, se previsto o richiesto dall'utente
            if (_context.IsAlwaysBackup == true)
            {
                // When backup is configured as always on, it runs without asking. This is the only
                // path where the user is not prompted at all.
                OnInfo(30015, "Installazione aggiornamento", "Backup in corso...");
                Due_AI_BackupBinFolder stepBackupBinFolder = new Due_AI_BackupBinFolder(_context);
                stepBackupBinFolder.Execute();
                if (stepBackupBinFolder.Outcome == false)
                {
                    string message = stepBackupBinFolder.ErrorDescriptor?.Message;
                    Exception error = stepBackupBinFolder.ErrorDescriptor?.Error;
                    OnError(30016, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
                // The database backup runs only on the PC marked as the company database server,
                // and only after the bin backup has succeeded. If it fails, the bin backup has
                // already been written but the install never starts.
                if (_context.IsCurrentPcTheCompanyDatabasesServer == true)
                {
                    Due_AI_BackupCompanyDatabases stepBackupDatabases = new Due_AI_BackupCompanyDatabases(_context);
                    stepBackupDatabases.Execute();
                    if (stepBackupDatabases.Outcome == false)
                    {
                        string message = stepBackupDatabases.ErrorDescriptor?.Message;
                        Exception error = stepBackupDatabases.ErrorDescriptor?.Error;
                        OnError(30017, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                }
                // The backup-complete message is sent only after both the bin step and, where it
                // applies, the database step have succeeded.
                OnInfo(30018, "Installazione aggiornamento", "Backup completato.");
            }
            else
            {
                // OnUserActionRequested returning true means the user wants a backup. On false the
                // whole backup is skipped and the install goes ahead with no copy of the current
                // version.
                if (OnUserActionRequested(30014, "Installazione aggiornamento", "Prima di procedere all'installazione dell'aggiornamento, è possibile effettuare una copia di backup della versione attuale del software.\n\nSi desidera effettuare il backup?"))
                {
                    OnInfo(30015, "Installazione aggiornamento", "Backup in corso...");
                    Due_AI_BackupBinFolder stepBackupBinFolder = new Due_AI_BackupBinFolder(_context);
                    stepBackupBinFolder.Execute();
                    if (stepBackupBinFolder.Outcome == false)
                    {
                        string message = stepBackupBinFolder.ErrorDescriptor?.Message;
                        Exception error = stepBackupBinFolder.ErrorDescriptor?.Error;
                        OnError(30016, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }

                    // This is the same server-only database backup as in the automatic branch,
                    // with the same error codes.
                    if (_context.IsCurrentPcTheCompanyDatabasesServer == true)
                    {
                        Due_AI_BackupCompanyDatabases stepBackupDatabases = new Due_AI_BackupCompanyDatabases(_context);
                        stepBackupDatabases.Execute();
                        if (stepBackupDatabases.Outcome == false)
                        {
                            string message = stepBackupDatabases.ErrorDescriptor?.Message;
                            Exception error = stepBackupDatabases.ErrorDescriptor?.Error;
                            OnError(30017, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                            return;
                        }
                    }
                    // The branches differ only in whether the user is asked. Both run the same
                    // backup steps with the same failure handling.
                    OnInfo(30018, "Installazione aggiornamento", "Backup completato.");
                }
            }

            // Effettuo l'installazione degli aggiornamenti
            OnInfo(30019, "Installazione aggiornamento", "Installazione aggiornamento in corso...");
            // The install starts only after every process check and the chosen backup have
            // succeeded. If it fails, the method returns with the processes already closed and any
            // backup already made, and the flag stays false.
            Due_AI_InstallBinUpdate stepInstallUpdate = new Due_AI_InstallBinUpdate(_context);
            stepInstallUpdate.Execute();
            if (stepInstallUpdate.Outcome == false)
            {
                string message = stepInstallUpdate.ErrorDescriptor?.Message;
                Exception error = stepInstallUpdate.ErrorDescriptor?.Error;
                OnError(30020, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                return;
            }
            OnInfo(30021, "Installazione aggiornamento", "Installazione aggiornamento completata.");

            // Aggiorno anche lo SyncTool se la versione del software installata lo prevede e se DUE.CORE è installato

            Version pVersion = new Version(_context.DueInfoManager.GetProductVersion());

            // These STEP markers record in the log how far the SyncTool branch got: #1 is always
            // written, #2 when the version gate passes, and #3 when the product is also installed.
            _log.Info(string.Format("AGGIORNAMENTO SCRIPT DUE.CORE STEP#1"));

            // The product version is read after the install step, and the SyncTool update runs
            // only from 13.2 upward. For example, 13.1.x skips it, while 13.2.0 and 14.0 both run
            // it.
            if ((pVersion.Major > 13)
            || (pVersion.Major == 13 && pVersion.Minor >= 2))
            {
                _log.Info(string.Format("AGGIORNAMENTO SCRIPT DUE.CORE STEP#2"));
                // The version gate alone is not enough. The SyncTool scripts are updated only when
                // IsDueCoreInstalled also returns true; otherwise the run goes straight to the
                // multi-company alignment.
                if (_context.DueInfoManager.IsDueCoreInstalled() == true) 
                {
                    _log.Info(string.Format("AGGIORNAMENTO SCRIPT DUE.CORE STEP#3"));

                    OnInfo(30021, "Aggiornamento SyncTool", "Aggiornamento SyncTool in corso...");

                    // A failure here stops the run before the multi-company alignment and the
                    // shortcut repair, even though the main install has already completed.
                    Due_AI_UpdateSyncToolScripts stepUpdateSyncToolScripts = new Due_AI_UpdateSyncToolScripts(_context);
                    stepUpdateSyncToolScripts.Execute();
                    if (stepUpdateSyncToolScripts.Outcome == false)
                    {
                        string message = stepUpdateSyncToolScripts.ErrorDescriptor?.Message;
                        Exception error = stepUpdateSyncToolScripts.ErrorDescriptor?.Error;
                        OnError(30020, "Aggiornamento SyncTool", string.Format("{0}\nImpossibile continuare.", message), error);
                        return;
                    }
                    OnInfo(30021, "Aggiornamento SyncTool", "Aggiornamento SyncTool completato.");
                }
            }

            // Installo gli aggiornamenti anche nelle eventuali multiaziende
            OnInfo(3646547, "Installazione aggiornamento", "Allineamento multiazienda in corso...");
            // This runs on every successful path, whether or not the SyncTool branch was taken. A
            // failure here leaves the main installation in place but IsInstallationOk false.
            Due_AI_InstallMultiCompanyBinUpdate stepInstallMultiCompanyUpdate = new Due_AI_InstallMultiCompanyBinUpdate(_context);
            stepInstallMultiCompanyUpdate.Execute();
            if (stepInstallMultiCompanyUpdate.Outcome == false)
            {
                string message = stepInstallMultiCompanyUpdate.ErrorDescriptor?.Message;
                Exception error = stepInstallMultiCompanyUpdate.ErrorDescriptor?.Error;
                OnError(9646, "Installazione aggiornamento", string.Format("{0}\nImpossibile continuare.", message), error);
                return;
            }
            OnInfo(3646547, "Installazione aggiornamento", "Allineamento multiazienda completato.");

            // Shortcuts are checked only when the context reports that the executable name has
            // changed. When it hasn't, this stage is skipped and success is set straight away.
            if (_context.HasChangedExeName())
            {
                Due_AI_FixShortcutsTargetingOldExe stepFixShortcuts = new Due_AI_FixShortcutsTargetingOldExe(_context);
                stepFixShortcuts.Execute();
                if (stepFixShortcuts.Outcome == false)
                {
                    string message = stepFixShortcuts.ErrorDescriptor?.Message;
                    Exception error = stepFixShortcuts.ErrorDescriptor?.Error;
                    OnError(30012, "Verifica dei collegamenti", string.Format("{0}\nImpossibile continuare.", message), error);
                    return;
                }
            }

            // This is the only place IsInstallationOk becomes true. Reaching it means the version
            // check passed, every listed process was dealt with, and all the required steps
            // reported Outcome true.
            _context.IsInstallationOk = true;
        }
        #endregion Metodi
    }
    #endregion Classe Due_AI_UpdateInstallWorkflow
}
