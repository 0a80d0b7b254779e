/*
 * Installs demos end to end. It first makes sure a database instance is hosted on this PC, then
 * checks the internet connection and service compatibility. It then fetches the available demos,
 * lets the user choose, downloads the chosen demos on worker threads, and installs each successful
 * download. Steps share state through the context. AvailableDemos and SelectedDemos are cleared
 * before the steps that fill them, so lists left from an earlier run cannot pass the empty checks.
 * The launching loop waits whenever the running-download counter reaches the limit. The main
 * thread then polls the counter down to zero before installing the demos one after another. Any
 * failed step or empty list ends Execute early with a message.
 */
using System;
using Due.ApplicationInstaller.Steps;
using Due.DemoManagement;
using System.Windows.Forms;
using log4net;
using Due.Data;
using Due.Sys;
using System.Threading;
using System.Collections.Generic;

namespace Due.ApplicationInstaller.Workflows
{
	public class Due_AI_DemoManagementWorkflow : Due_AI_AWokflow
	{
		/// <summary>
		/// The software name passed to the demo selection step; it is empty when the one-argument
		/// constructor is used.
		/// </summary>
		private string nameOfSoftwareToShowDemo;

        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DemoManagementWorkflow));

		public Due_AI_DemoManagementWorkflow(Due_AI_IContext context) : base(context) 
		{
			nameOfSoftwareToShowDemo = string.Empty;
		}
		public Due_AI_DemoManagementWorkflow(Due_AI_IContext context, string nameOfSoftwareToShowDemo) : base(context)
		{
			this.nameOfSoftwareToShowDemo = nameOfSoftwareToShowDemo;
		}

		public override void Execute()
		{
            _log.Info("Started");

            //verifico che ci sia installato un'istanza del database
			if (!Due_ManagersPool.GetManager<Due.Sys.Due_SqlServerInfoManager>().IsAnyAvailableInstanceHostedOnThisPc())
			{
				if (Program.ApplicationContext.AskQuestion("Installazione demo", "Per poter installare le demo, è necessario che il database sia installato in questo computer.\nSe si sceglierà di non installare il database, l'installazione delle demo verrà interrotta.\n\nVuoi procedere con l'installazione del database?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					Program.ApplicationContext.ShowMessageBox("Installazione demo", "Si è scelto di non installare il database, l'installazione non verrà completata.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				Program.ApplicationContext.ShowMessageBox("Installazione demo", "Al termine dell'installazione del database il computer verrà riavviato.\n\nPer riprendere l'installazione delle demo avviare la \"Gestione demo\" dal collegamento nel desktop.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                new Due_AI_SqlServerDownloadInstallWorkflow(_context, SqlServerOperation.Install).Execute();
				return;
			}
            OnInfo(20001, "Gestione delle demo", "Verifica della disponibilità della connessione ad internet in corso...");
			Due_AI_InternetConnectionCheck internetConnectionCheck = new Due_AI_InternetConnectionCheck(_context);
			internetConnectionCheck.Execute();
			if (!internetConnectionCheck.Outcome)
			{
				string msgForUser = internetConnectionCheck.ErrorDescriptor?.Message;
				Exception error = internetConnectionCheck.ErrorDescriptor?.Error;
				OnError(20002, "Gestione delle demo", $"{msgForUser}\nImpossibile continuare.", error);
				return;
			}
            OnInfo(20001, "Gestione delle demo", "Verifica della disponibilità della connessione ad internet completata.");
            OnInfo(20001, "Gestione delle demo", $"Verifica della versione di {Program.UpdaterName} in corso...");
			Due_AI_WebServiceCompatibilityCheck compatibilityCheck = new Due_AI_WebServiceCompatibilityCheck(_context);
			compatibilityCheck.Execute();
			if (!compatibilityCheck.Outcome)
			{
				string msgForUser = compatibilityCheck.ErrorDescriptor?.Message;
				Exception error = compatibilityCheck.ErrorDescriptor?.Error;
				OnError(20002, "Gestione delle demo", $"{msgForUser}\nImpossibile continuare.", error);
				return;
			}
			// A check that succeeds can still report that the versions are incompatible. In that
			// case the latest bootstrapper is downloaded and the demo flow ends there.
			if (!compatibilityCheck.IsCompatible)
			{
				new Due_AI_DownloadLastBootstrapper(_context).Execute();
				return;
			}
            OnInfo(20001, "Gestione delle demo", $"Verifica della versione di {Program.UpdaterName} completata.");
			
			// Cleared so the null and empty test below sees only what this step sets.
			_context.AvailableDemos = null;
			Due_AI_GetAvailableDemos getAvailableDemosOperation = new Due_AI_GetAvailableDemos(_context);
			getAvailableDemosOperation.Execute();
			if (!getAvailableDemosOperation.Outcome)
			{
				string msgForUser = getAvailableDemosOperation.ErrorDescriptor?.Message;
				Exception error = getAvailableDemosOperation.ErrorDescriptor?.Error;
				OnError(30002, "Gestione delle demo", $"{msgForUser}\nImpossibile continuare.", error);
				return;
			}

			if (_context.AvailableDemos == null || _context.AvailableDemos.Count == 0)
			{
				OnInfo(3413, "Gestione delle demo", "Nessuna demo disponibile.");
				return;
			}

			// Cleared for the same reason, before the selection step fills it.
			_context.SelectedDemos = null;
			Due_AI_GestioneDemo gestioneDemoOperation = new Due_AI_GestioneDemo(_context, nameOfSoftwareToShowDemo);
			gestioneDemoOperation.Execute();
			if (!gestioneDemoOperation.Outcome)
			{
				string msgForUser = gestioneDemoOperation.ErrorDescriptor?.Message;
				Exception error = gestioneDemoOperation.ErrorDescriptor?.Error;
				OnError(30002, "Gestione delle demo", $"{msgForUser}\nImpossibile continuare.", error);
				return;
			}

			if (_context.SelectedDemos == null || _context.SelectedDemos.Count == 0)
			{
				OnInfo(350354, "Gestione delle demo", "Nessuna demo selezionata.");
				return;
			}

			// Multi-company management is switched on once, before any download, and only when it
			// is not already enabled.
			if (!_context.DueInfoManager.IsMultipleCompaniesManagementEnabled)//se la gestione multidatabase non è abilitata la attivo
			{
                OnInfo(350354, "Gestione delle demo", "Configurazione demo in corso...");
				_context.DueInfoManager.EnableMultipleCompaniesManagement();
                OnInfo(350354, "Gestione delle demo", "Configurazione demo completata.");
			}

            OnInfo(350354, "Gestione delle demo", "Download delle demo in corso...");
			
			ManualResetEvent resetEvent = new ManualResetEvent(false);
			// The limit is two, or the number of selected demos if that is smaller. For example,
			// with three demos and a limit of 2: A starts (count 1), then B starts (count 2, which
			// equals the limit, so the loop waits). When A finishes, its decrement gives 1, which
			// is below 2, so it sets the event, the loop wakes, and C starts.
			int maxContemporaryDownload = Math.Min(2, _context.SelectedDemos.Count);
			int currentDownloadCount = 0;
			List<Due_AI_DownloadDemo> demoDownloadOperations = new List<Due_AI_DownloadDemo>();
			// Worker threads add to demoDownloadOperations concurrently, so every Add goes through
			// this lock.
			object addDownloadOperationToListLock = new object();
			foreach (Demo selectedDemo in _context.SelectedDemos)
			{
                new Thread(new ParameterizedThreadStart((demo) =>
                {
                    // Each thread registers its operation in the shared list before running it.
                    // This way the install loop sees every attempt, including failed ones.
                    Due_AI_DownloadDemo demoDownloadOperation = new Due_AI_DownloadDemo(_context, demo as Demo);
                    lock (addDownloadOperationToListLock)
                    {
                        demoDownloadOperations.Add(demoDownloadOperation);
                    }
                    try
                    {
                        demoDownloadOperation.Execute();
                    }
                    catch (Exception)
                    {
                        demoDownloadOperation.Outcome = false;
                        // The retry prompt is raised from the worker thread. A retry is a fresh
                        // operation added to the list, so one demo can appear twice, with the
                        // first entry marked failed.
                        if (OnUserActionRequested(87469, $"Errore durante il download della demo {(demo as Demo).Name}", $"Si è verificato un errore durante il download della demo {(demo as Demo).Name}.\n\nSi vuole ritentare?"))
                        {
                            Due_AI_DownloadDemo demoDownloadOperation2 = new Due_AI_DownloadDemo(_context, demo as Demo);
                            lock (addDownloadOperationToListLock)
                            {
                                demoDownloadOperations.Add(demoDownloadOperation2);
                            }
                            try
                            {
                                demoDownloadOperation2.Execute();
                            }
                            catch (Exception)
                            {
                                // Marked failed, so the install loop skips it.
                                demoDownloadOperation2.Outcome = false;
                            }
                        }
                    }
                    // The decrement happens once, after the download and any retry. The lambda
                    // captures the resetEvent variable rather than one object, so it sets
                    // whichever event is current at that moment.
                    if (Interlocked.Decrement(ref currentDownloadCount) < maxContemporaryDownload)
                    {
                        resetEvent.Set();
                    }
                })).Start(selectedDemo);
                Interlocked.Add(ref currentDownloadCount, 1);
                // When the count reaches the limit, the loop blocks until a thread signals. It
                // then swaps in an unsignalled event so that the next wait blocks again.
                if (Equals(currentDownloadCount, maxContemporaryDownload))
                {
                    resetEvent.WaitOne();
                    resetEvent = new ManualResetEvent(false);
                }
            }
			
			// Every thread lowers the count once when it finishes, so zero means all downloads are done.
			while (Interlocked.CompareExchange(ref currentDownloadCount, 0, 0) != 0)
				Thread.Sleep(100);
			OnInfo(350354, "Gestione delle demo", "Download delle demo completato.");
			Thread.Sleep(3000);
			OnInfo(34174, "Gestione delle demo", "Installazione demo in corso...");
			// Installs run one at a time on this thread, in the order the threads added their
			// operations rather than the selection order, and only for operations whose Outcome is
			// true.
			foreach (Due_AI_DownloadDemo demoDownloadOperation in demoDownloadOperations)//installo le demo scaricate
			{
				if (demoDownloadOperation.Outcome)//se l'operazione di download è andata a buon fine procedo con l'installazione
				{
					Demo demo = demoDownloadOperation.Demo;
                    new Due_AI_DemoDecompressAndInstallOrUpdateWorkflow(_context, demo).Execute();
				}
			}

			// This message is shown after the loop whatever the individual install workflows
			// reported.
			OnInfo(567467, "Gestione delle demo", "Le demo sono state installate.");
		}
	}
}
