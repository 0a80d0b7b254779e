/*
 * Runs one update installer silently, once per installed company, passing the product argument and
 * the company name. The installer path comes from the upgrade handler, with a fallback to the same
 * name plus .exe. A nonzero exit code from any run sets Outcome to false, but later companies
 * still run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InstallMultiCompanyBinUpdate : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_InstallMultiCompanyBinUpdate));

        public override string Name { get { return "Allineamento multiazienda"; } }
        
        public Due_AI_InstallMultiCompanyBinUpdate(Due_AI_IContext context) : base(context)
        {            
        }

        protected override void InternalExecute()
        {
            try
            {
                IList<Due.ApplicationInfo.InstalledCompanyInfo> installedCompanies = _context.DueInfoManager.GetInstalledCompanies();

                // With no companies there is nothing to update, so the step succeeds without
                // looking for an installer.
                if (installedCompanies.Count == 0)
                {
                    Outcome = true;
                    return;
                }

                // ***** Retrieve the installer path *****
                string installerPath = _context.UpgradeHandler.GetActualUpdateInstallerPath();

                // A missing path or file sets Outcome to false with an error log but no
                // ErrorDescriptor.
                if (!Due_StringUtils.HasContent(installerPath))
                {
                    _log.Error("Installer file path is null or empty");
                    this.Outcome = false;
                    return;
                }
                else if (!File.Exists(installerPath))
                {
                    // Fallback: for example, a missing "pkg.update" leads to checking
                    // "pkg.update.exe", which is used if it exists; any other extension fails
                    // straight away.
                    if (Path.GetExtension(installerPath) == ".update")
                    {
                        installerPath = installerPath + ".exe";
                        if (!File.Exists(installerPath))
                        {
                            _log.ErrorFormat("Installer does not exists in the specified path '{0}'", installerPath);
                            this.Outcome = false;
                            return;
                        }
                    }
                    else
                    {
                        _log.ErrorFormat("Installer does not exists in the specified path '{0}'", installerPath);
                        this.Outcome = false;
                        return;
                    }
                }

                // The same file runs for every company; unlike the other install steps, it is
                // neither renamed nor deleted here.
                foreach (var company in installedCompanies)
                {
                    _log.InfoFormat("Installing update for '{0}' company from '{1}'", company.CompanyName, installerPath);

                    using (Process installerProcess = new Process())
                    {
                        installerProcess.StartInfo.FileName = installerPath;              
                        // For example, product argument "X" and company "Alfa" give "/S /PRODUCT=X
                        // /COMPANY=Alfa"; the values are not quoted.
                        installerProcess.StartInfo.Arguments = String.Format("/S /PRODUCT={0} /COMPANY={1}", _context.DueInfoManager.ArgumentValueForUpdateSetupPackages, company.CompanyName);
                        
                        installerProcess.Start();
                        
                        // Synchronous waiting of the installer end
                        installerProcess.WaitForExit();

                        // This loop only ever sets Outcome to false; it never sets it to true when
                        // every exit code is zero.
                        if (installerProcess.ExitCode != 0)
                        {
                            _log.ErrorFormat("Installer for '{0}' company exited with code {1}", company.CompanyName, installerProcess.ExitCode);
                            this.Outcome = false;
                        }
                    }
                }               
                
                // Logged once after all companies, whether or not some runs failed.
                _log.InfoFormat(String.Format("Installer launched from path {0}", installerPath));
            }
            catch (System.Exception ex)
            {
                // Also catches a failure to start the process; the remaining companies are then
                // skipped.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Installazione dell'aggiornamento fallita",
                                                    "Si è verificato un problema durante l'installazione dell'aggiornamento.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
