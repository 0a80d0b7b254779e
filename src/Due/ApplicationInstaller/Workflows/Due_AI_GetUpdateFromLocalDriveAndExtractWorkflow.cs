/*
 * Analyses an update package at a local path, then prepares it for installation, running both
 * steps on the shared context. Each step's failure is reported through OnError and stops the
 * workflow. Outcome is set to true only after both steps succeed, and callers read it after
 * Execute to decide whether to continue.
 */
using System;

using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Utils;
using Due.ApplicationInstaller.Steps;

using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow));
        
        /// <summary>
        /// Stays false, the bool default, unless both the analysis and the preparation succeed;
        /// callers check it after Execute.
        /// </summary>
        public bool Outcome { get; protected set; }

        /// <summary>
        /// Path of the local package, passed unchanged to the analysis step.
        /// </summary>
        private string _localUpdatePackagePath;

        public Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow(Due_AI_IContext context, string localUpdatePackagePath)
            : base(context)
        {
            this._localUpdatePackagePath = localUpdatePackagePath;            
        }

        public override void Execute()
        {
            _log.Info("Started");

            this.OnInfo(20001, "Analisi del pacchetto di aggiornamento", "Analisi in corso...");
            
            // The analysis step receives the package path directly; the later preparation step
            // gets only the context, so it relies on whatever the analysis stored there.
            Due_AI_AnalyzeManualUpdatePackage wfAnalyzeManualUpdatePackage = new Due_AI_AnalyzeManualUpdatePackage(this._context, this._localUpdatePackagePath);
            wfAnalyzeManualUpdatePackage.Execute();
            
            if (!wfAnalyzeManualUpdatePackage.Outcome)
            {
                this.Outcome = false;
                string message = wfAnalyzeManualUpdatePackage.ErrorDescriptor?.Message;
                Exception ex = wfAnalyzeManualUpdatePackage.ErrorDescriptor?.Error;
                this.OnError(20002, "Analisi del pacchetto di aggiornamento", $"{message}\nImpossibile continuare.", ex);
                return;
            }
            
            this.OnInfo(20003, "Analisi del pacchetto di aggiornamento", "Verifica completata.");
            this.OnInfo(20005, "Preparazione aggiornamento", "Preparazione in corso...");
                                                
            Due_AI_PrepareManualUpdatePackage ai_prepareManualUpdatePackage
                = new Due_AI_PrepareManualUpdatePackage(this._context);
                                
            ai_prepareManualUpdatePackage.Execute();
            // A failed preparation reports error code 20007, unlike the analysis failure's 20002,
            // and leaves Outcome false.
            if (!ai_prepareManualUpdatePackage.Outcome)
            {
                this.Outcome = false;
                string message = ai_prepareManualUpdatePackage.ErrorDescriptor?.Message;
                Exception ex = ai_prepareManualUpdatePackage.ErrorDescriptor?.Error;
                this.OnError(20007, "Preparazione aggiornamento", $"{message}\nImpossibile continuare.", ex);
                return;
            }
            
            this.OnInfo(20008, "Preparazione aggiornamento", "Preparazione completata.\nL'aggiornamento è disponibile per l'installazione.");
            // Outcome is set only on this path, after both steps have reported success.
            this.Outcome = true;
        }

    }
}
