/*
 * Asks the user for an installation package file by raising the context's file-selection request
 * with a zip/exe filter, then records the chosen path and whether it points to an existing file.
 * Derived steps and the workflow read UserChooseAFile and ChoosenFilePath after execution.
 */
using Due.Events;
using Due.Utils;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Base dei passi che chiedono all'utente, tramite <see cref="Due_AI_IContext.FileSelectionRequested"/>,
    /// un pacchetto di installazione scaricato in precedenza.
    /// </summary>
    public abstract class Due_AI_ASelezioneManualePacchettoInstallazione : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_ASelezioneManualePacchettoInstallazione));
        private string _softwareName;

        public bool UserChooseAFile { get; private set; }

        public string ChoosenFilePath { get; private set; }

        public override string Name
        {
            get { return string.Format("Selezione manuale del pacchetto di installazione di {0}", _softwareName); }
        }

        protected Due_AI_ASelezioneManualePacchettoInstallazione(Due_AI_IContext context, string softwareName)
            : base(context)
        {
            _softwareName = softwareName;
        }

        protected override void InternalExecute()
        {
            try
            {
                var eventArgs = new Due_FileSelectionRequestedEventArgs(Name, "Pacchetti di installazione (*.zip;*.exe)|*.zip;*.exe|Tutti i file (*.*)|*.*");
                // Without a subscriber nothing is shown and the event arguments are read back
                // exactly as they were built.
                if (_context.FileSelectionRequested != null)
                {
                    _context.FileSelectionRequested(this, eventArgs);
                }

                ChoosenFilePath = eventArgs.SelectedFilePath;
                // A cancelled dialog or a path to a deleted file is not an error: ErrorDescriptor
                // stays unset and only UserChooseAFile turns false.
                UserChooseAFile = Due_StringUtils.HasContent(ChoosenFilePath) && File.Exists(ChoosenFilePath);
                _log.InfoFormat("Chosen setup package: '{0}'", ChoosenFilePath);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor(Name,
                                              "Si è verificato un problema durante la selezione del pacchetto di installazione.",
                                              null, ex, _log);
            }
        }
    }
}
