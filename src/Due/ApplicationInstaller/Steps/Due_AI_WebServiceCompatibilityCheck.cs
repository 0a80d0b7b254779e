/*
 * Compares the version reported by the web service with Due_AI_InstallerVersion.Current() and
 * exposes the result as IsCompatible. The step's name is built from Program.UpdaterName at
 * construction.
 */
using System;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_WebServiceCompatibilityCheck : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_WebServiceCompatibilityCheck));
        string name;
        bool isCompatible;

        public override string Name
        {
            get { return name; }
        }

        public bool IsCompatible
        {
            get { return isCompatible; }
        }

        public Due_AI_WebServiceCompatibilityCheck(Due_AI_IContext context)
            : base(context)
        {
            name = String.Format("Verifica della versione di {0}", Program.UpdaterName);
            // Starts false and stays false if the version check throws.
            isCompatible = false;
        }

        protected override void InternalExecute()
        {
            try
            {
                var versionOnWS = _context.UpgradeHandler.GetWebServiceVersion();
                var currentVersion = Due_AI_InstallerVersion.Current();
                // Equality uses the == operator of the returned version type.
                isCompatible = (versionOnWS == currentVersion);
            }
            catch (Exception ex)
            {
                // The error title reuses the step's own name.
                ErrorDescriptor = new Due_ErrorDescriptor(name,
                                              "Si è verificato un problema durante la verifica della versione.",
                                              null, ex, _log);
            }
        }
    }
}
