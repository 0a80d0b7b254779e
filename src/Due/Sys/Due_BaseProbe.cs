/*
 * Runs a probe's work on its own thread and reports it through two events. Execute starts a
 * below-normal-priority thread named after the concrete type. That thread raises Executing, calls
 * the subclass's OnExecute, then raises Executed with its result. IsWorking allows one run at a
 * time: calls made while it is set return without doing anything.
 */
using System;
using System.Threading;
using System.Timers;
using log4net;
using System.Collections;
using Due.Events;
using Due.Data;
using Due.Utils;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Due_BaseProbe : Due_IProbe, Due_ICommand<Hashtable>, Due_IHasId<string>
    {
        #region Log4Net

        static readonly ILog _log = LogManager.GetLogger(typeof(Due_BaseProbe));

        #endregion

        #region Events

        public event EventHandler<Due_EventArgs> Executing;
        public event EventHandler<Due_ProbeResult> Executed;

        #endregion

        private string _id;

        public Due_BaseProbe(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Runs on the probe's worker thread. If it throws, the error is logged and Executed is not
        /// raised for that run.
        /// </summary>
        protected abstract Due_ProbeResult OnExecute(Hashtable parameters);

        #region Due_IProbe Members

        public bool IsWorking { get; private set; }

        public void Execute(Hashtable parameters)
        {
            try
            {
                // A call arriving during a run is dropped, not queued. The thread checks the flag
                // again before setting it.
                if (this.IsWorking)
                    return;

                Thread thNewThread = new Thread((ThreadStart) delegate
                {
                    try
                    {
                        if (this.IsWorking)
                            return;

                        IsWorking = true;

                        this.OnExecuting(parameters);
                        Due_ProbeResult exceptions = this.OnExecute(parameters);
                        this.OnExecuted(exceptions);
                        IsWorking = false;
                    }
                    catch (Exception error)
                    {
                        IsWorking = false;
                        _log.Error("Execute (internal)", error);
                    }
                    finally
                    {
                        // Cleared here as well, so the flag drops whichever path the run takes and
                        // the next Execute can proceed.
                        IsWorking = false;
                    }
                });

                thNewThread.Name = this.GetType().Name;
                thNewThread.Priority = ThreadPriority.BelowNormal;
                thNewThread.Start();
            }
            catch (Exception error)
            {
                IsWorking = false;
                _log.Error("Execute (external)", error);
            }
        }

        private void OnExecuted(Due_ProbeResult result)
        {
            try
            {
                // Handler exceptions are logged and swallowed, so a failing subscriber does not
                // stop the run or leave IsWorking set.
                if (this.Executed != null)
                    this.Executed(this, result);
            }
            catch (Exception error)
            {
                _log.Error("OnExecuted", error);
            }
        }

        private void OnExecuting(Hashtable parameters)
        {
            try
            {
                if (this.Executing != null)
                    this.Executing(this, new Due_EventArgs(parameters));
            }
            catch (Exception error)
            {
                _log.Error("OnExecuting", error);
            }
        }

        #endregion

        #region Due_IHasId<string> Members

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                // The constructor assigns through this check, so a probe cannot be created with an
                // id that fails HasContent.
                if (!value.HasContent())
                {
                    throw new ArgumentException("Cannot set a probe with a null or empty Id");
                }
                _id = value;
            }
        }

        #endregion

        public override string ToString()
        {
            return Id;
        }
    }
}
