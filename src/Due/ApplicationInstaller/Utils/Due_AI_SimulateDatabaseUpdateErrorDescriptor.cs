/*
 * Error descriptor that also carries the failed script file. ScriptContent reads the whole file
 * from disk on every access, so it reflects the file's current content and throws if the file was
 * removed.
 */
using System;
using System.IO;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Utils
{
    /// <summary>
    /// Errore di esecuzione di uno script di aggiornamento del database.
    /// </summary>
    public class Due_AI_SimulateDatabaseUpdateErrorDescriptor : Due_ErrorDescriptor
    {
        public FileInfo ScriptFile { get; private set; }

        public string ScriptContent
        {
            get { return File.ReadAllText(ScriptFile.FullName); }
        }

        public Due_AI_SimulateDatabaseUpdateErrorDescriptor(string title, string message, string extendedMessage, Exception exc, ILog log, FileInfo scriptFile)
            : base(title, message, extendedMessage, exc, log)
        {
            ScriptFile = scriptFile;
        }
    }
}
