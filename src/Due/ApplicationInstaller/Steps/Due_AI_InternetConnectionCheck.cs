/*
 * Decides whether the machine is online by resolving a public host name through DNS. Success sets
 * OnLine and Outcome to true; otherwise an error descriptor states that a connection is required.
 */
using System;
using System.Net;
using Due.ApplicationInstaller;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InternetConnectionCheck : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_InternetConnectionCheck));

        public override string Name { get { return "Verifica della connessione ad internet"; } }

        /// <summary>
        /// Readable by anyone but set only inside this class.
        /// </summary>
        public bool OnLine { get; protected set; }

        public Due_AI_InternetConnectionCheck(Due_AI_IContext context) : base(context)
        {
            this.OnLine = false;
        }

        protected override void InternalExecute()
        {
            try
            {
                // Reset so that a repeated run starts from offline.
                this.OnLine = false;

                try
                {
                    if (Dns.GetHostAddresses("www.google.com")[0].ToString().Length > 6)
                        this.OnLine = true;
                }
                finally
                {
                    if (this.OnLine)
                    {
                        this.Outcome = true;
                    }
                    else
                    {
                        this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                       "Nessuna connessione disponibile",
                                                       "Per utilizzare il software è necessaria una connessione ad internet.",
                                                       null,
                                                       null,
                                                       _log);
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.ErrorDescriptor = new Due_ErrorDescriptor(                                                    
                                                    "Verifica della connessione fallita",
                                                    "Si è verificato un problema durante la verifica della connessione ad internet.",
                                                    null,
                                                    ex,
                                                    _log);
                return;
            }
        }
    }
}
