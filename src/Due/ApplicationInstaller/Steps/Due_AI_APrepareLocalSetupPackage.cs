using Due.Utils;
using Ionic.Zip;
using System;
using System.IO;
using System.Linq;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Base dei passi che preparano un pacchetto di installazione locale: lo copiano in una cartella
    /// temporanea (il passo di installazione cancella il file che esegue), lo decomprimono se è uno zip
    /// e restituiscono in <see cref="TempSetupPackageLocation"/> il programma di installazione da eseguire;
    /// a installazione terminata il flusso ne cancella la cartella con <see cref="DeleteTempFolder"/>.
    /// </summary>
    public abstract class Due_AI_APrepareLocalSetupPackage : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_APrepareLocalSetupPackage));
        private string _localPackagePath;
        private string _softwareName;
        private string _setupExtension;
        private string _tempFolder;

        public string TempSetupPackageLocation { get; private set; }

        public override string Name
        {
            get { return string.Format("Preparazione del pacchetto di installazione di {0}", _softwareName); }
        }

        /// <param name="setupExtension">Estensione del programma di installazione principale nel pacchetto (es. ".sqlserver").</param>
        protected Due_AI_APrepareLocalSetupPackage(Due_AI_IContext context, string localPackagePath, string softwareName, string setupExtension)
            : base(context)
        {
            _localPackagePath = localPackagePath;
            _softwareName = softwareName;
            _setupExtension = setupExtension;
        }

        protected override void InternalExecute()
        {
            try
            {
                string tempFolder = _tempFolder = _context.DueInfoManager.GetNewTempFolderPath();
                Directory.CreateDirectory(tempFolder);
                string tempPackagePath = Path.Combine(tempFolder, Path.GetFileName(_localPackagePath));
                File.Copy(_localPackagePath, tempPackagePath);

                if (ZipFile.IsZipFile(tempPackagePath))
                {
                    using (ZipFile zip = ZipFile.Read(tempPackagePath))
                    {
                        zip.ExtractAll(tempFolder, ExtractExistingFileAction.OverwriteSilently);
                    }
                    File.Delete(tempPackagePath);

                    var setups = Directory.GetFiles(tempFolder, "*", SearchOption.AllDirectories);
                    tempPackagePath = setups.FirstOrDefault(f => Path.GetExtension(f).Equals(_setupExtension, StringComparison.OrdinalIgnoreCase))
                                   ?? setups.First(f => Path.GetExtension(f).Equals(".exe", StringComparison.OrdinalIgnoreCase));
                }

                TempSetupPackageLocation = tempPackagePath;
                _log.InfoFormat("Local setup package prepared: {0}", TempSetupPackageLocation);
            }
            catch (Exception ex)
            {
                DeleteTempFolder();
                ErrorDescriptor = new Due_ErrorDescriptor(Name,
                                              string.Format("Si è verificato un problema durante la preparazione del pacchetto di installazione di {0}.", _softwareName),
                                              null, ex, _log);
            }
        }

        /// <summary>
        /// Cancella la cartella temporanea con la copia del pacchetto
        /// </summary>
        public void DeleteTempFolder()
        {
            try
            {
                Directory.Delete(_tempFolder, true);
            }
            catch (Exception ex)
            {
                _log.Warn(string.Format("Temp folder {0} not deleted", _tempFolder), ex);
            }
        }
    }
}
