/*
 * Runs a process with parameters in a fixed order. Execute stores the hashtable, then
 * CheckEnvironment confirms the parameters exist and calls the subclass's
 * InternalCheckEnvironment, and only then does the subclass's InternalExecute run. Subclasses
 * report progress and problems through four public delegate fields. The On* helpers build event
 * args with an empty first argument and the given code. They log and swallow handler exceptions,
 * except for user action requests, where the exception is rethrown. The parameters field is shared
 * across calls, so each Execute replaces the previous set.
 */
namespace Due.Sys
{
    using System;
    using System.Collections;
    using Due.Events;
    using log4net;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base implementation for work flow. A work flow is a process which has a defined set of steps to be performed
    /// </summary>
    [ComVisible(true)]
    public abstract class Due_BaseWorkFlow : Due_BaseManager, Due_ICommand<Hashtable>
    {

        /// <summary>
        /// Assigned only by Execute, so Parameters returns null until the first call.
        /// </summary>
        private Hashtable _parameters;
        private static ILog _log = LogManager.GetLogger(typeof(Due_BaseWorkFlow));
        protected abstract void InternalExecute();
        protected abstract void InternalCheckEnvironment();
        
        /// <summary>
        /// These are public delegate fields, not events, so outside code can overwrite or invoke
        /// them directly. A null field means nobody is listening, and the matching On* method skips
        /// the notification.
        /// </summary>
        public EventHandler<Due_MessageEventArgs> Info;
        public EventHandler<Due_ErrorMessageEventArgs> Error;
        public EventHandler<Due_MessageEventArgs> Warning;
        public EventHandler<Due_UserActionEventArgs<bool>> UserActionRequested;


        /// <summary>
        /// List of specific parameters used by this process
        /// </summary>
        protected Hashtable Parameters
        {
            get
            {
                return this._parameters;
            }
        }

        /// <summary>
        /// Executer this work flow
        /// </summary>
        /// <param name="parameters">parameters to use for this workflow. Must not be null</param>
        public void Execute(Hashtable parameters)
        {
            _log.Info("Startup...");
            // The null check runs before the assignment, so a rejected call leaves the previous
            // parameters in place.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters", "Cannot execute without a valid set of parameters");
            }
            this._parameters = parameters;
            // Validation runs before any work step, so an exception from InternalCheckEnvironment
            // stops the workflow before InternalExecute and skips the "Completed" log.
            this.CheckEnvironment();
            this.InternalExecute();
            _log.Info("Completed");
        }

        protected virtual void OnError(int code, string title, string message, Exception exc)
        {
            // Handler exceptions are logged and swallowed, so a failing listener cannot abort the
            // workflow step that raised the notification.
            try
            {
                if (this.Error != null)
                {
                    Due_ErrorMessageEventArgs e = new Due_ErrorMessageEventArgs(string.Empty, title, message, exc);
                    e.Code = code;
                    this.Error(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("OnError", ex);
            }
        }


        protected virtual void OnWarning(int code, string title, string message)
        {
            try
            {
                if (this.Warning != null)
                {
                    Due_MessageEventArgs e = new Due_MessageEventArgs(string.Empty, title, message);
                    e.Code = code;
                    this.Warning(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("OnWarning", ex);
            }
        }

        protected virtual void OnInfo(int code, string title, string message)
        {
            try
            {
                if (this.Info != null)
                {
                    Due_MessageEventArgs e = new Due_MessageEventArgs(string.Empty, title, message);
                    e.Code = code;
                    this.Info(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("OnInfo", ex);
            }
        }

        /// <summary>
        /// Called whenever th UserActionRequeted event is fired. Returns true if the calling code is allowed to procede with its actions,
        /// and false otherwise
        /// </summary>
        /// <param name="code"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected virtual bool OnUserActionRequested(int code, string title, string message)
        {
            try
            {
                // The args are created even when nobody subscribes. In that case the method
                // returns whatever UserFeedback holds after construction.
                Due_UserActionEventArgs<bool> e = new Due_UserActionEventArgs<bool>(string.Empty, title, message);
                e.Code = code;
                if (this.UserActionRequested != null)
                {
                    this.UserActionRequested(this, e);
                }
                return e.UserFeedback;
            }
            catch (Exception ex)
            {
                _log.Error("OnUserActionRequested", ex);
                // Unlike the other notifications, a failure here is logged and then propagated.
                // The caller gets an exception instead of a proceed or stop decision.
                throw ex;
            }
        }

        private void CheckEnvironment()
        {
            _log.Info("Checking environment....");
            _log.Info("Checking parameters...");
            if (this._parameters == null)
            {
                throw new InvalidOperationException("Cannot work without a valid set of parameters");
            }
            // Subclass checks run after the base null check, so they can rely on Parameters being
            // non-null.
            this.InternalCheckEnvironment();
            _log.Info("Environment is ok");
        }

    }
}
