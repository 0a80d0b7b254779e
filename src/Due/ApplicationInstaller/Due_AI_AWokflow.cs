using System;
using Due.Events;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Class that represent a workflow and its life cycle.
    /// </summary>
    /// <example>
    /// public class MyInstaller
    /// {
    ///    public void Install()
    ///    {  
    ///       MyWorkflow workflow = new MyWorkflow(myContext);
    ///       workflow.Execute();
    ///    }
    /// }
    /// 
    /// public class MyWorkflow : Due_AI_AWokflow
    /// {
    ///    public MyWorkflow(Due_AI_IContext context) 
    ///         : base(context)
    ///    {
    ///    }
    /// 
    ///    public override void Execute()
    ///    {
    ///    }
    /// }
    /// 
    /// </example>
    public abstract class Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_AWokflow));

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected Due_AI_IContext _context { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_AWokflow"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public Due_AI_AWokflow(Due_AI_IContext context)
        {
            // Assigning context.WorkFlow inside the base constructor links the context to this
            // workflow before any derived constructor body runs. A null context throws
            // NullReferenceException here.
            _context = context;
            context.WorkFlow = this;
        }

        /// <summary>
        /// Executes the specific workflow.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Notifies the info.
        /// </summary>
        /// <param name="code">The event code.</param>
        /// <param name="title">The message title.</param>
        /// <param name="message">The message.</param>
        public virtual void OnInfo(int code, string title, string message)
        {
            // Every notifier catches and logs any exception a handler throws, so a failing
            // subscriber never stops the workflow.
            try
            {
                if (_context.Info != null)
                {
                    // Info, error and warning events always carry an empty info string; only
                    // OnReportProgress fills it.
                    var eventArgs = new Due_MessageEventArgs(string.Empty, title, message);
                    eventArgs.Code = code;
                    _context.Info(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Notifies an error.
        /// </summary>
        /// <param name="code">The event code.</param>
        /// <param name="title">The message title.</param>
        /// <param name="error">The error descriptor.</param>
        protected virtual void OnError(int code, string title, Due_ErrorDescriptor error)
        {
            try
            {
                if (_context.Error != null)
                {
                    // A null descriptor still raises the event, with an empty description and a
                    // null exception.
                    var eventArgs = new Due_ErrorMessageEventArgs(string.Empty, title, error == null ? string.Empty : error.Description, error == null ? null : error.Error);
                    eventArgs.Code = code;
                    _context.Error(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Notifies an error.
        /// </summary>
        /// <param name="code">The event code.</param>
        /// <param name="title">The message title.</param>
        /// <param name="message">The message.</param>
        /// <param name="exc">The exc.</param>
        protected virtual  void OnError(int code, string title, string message, Exception exc = null)
        {
            try
            {
                if (_context.Error != null)
                {
                    var eventArgs = new Due_ErrorMessageEventArgs(string.Empty, title, message, exc);
                    eventArgs.Code = code;
                    _context.Error(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Notifies a generic warning.
        /// </summary>
        /// <param name="code">The event code.</param>
        /// <param name="title">The message title.</param>
        /// <param name="message">The message.</param>
        protected virtual void OnWarning(int code, string title, string message)
        {
            try
            {
                if (_context.Warning != null)
                {
                    var eventArgs = new Due_MessageEventArgs(string.Empty, title, message);
                    eventArgs.Code = code;
                    _context.Warning(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Notifies to the context that an action is requested, and returns the user feedback.
        /// </summary>
        /// <param name="code">The event code.</param>
        /// <param name="title">The message title.</param>
        /// <param name="message">The message.</param>
        public virtual bool OnUserActionRequested(int code, string title, string message)
        {
            // If nobody handles the request, or the handler throws, the answer defaults to false.
            // Any question asked here must therefore be phrased so that "no" is the harmless
            // choice.
            var feedback = false;
            try
            {
                if (_context.UserActionRequested != null)
                {
                    var eventArgs = new Due_UserActionEventArgs<bool>(string.Empty, title, message);
                    eventArgs.Code = code;
                    _context.UserActionRequested(this, eventArgs);
                    // The handler answers by setting UserFeedback on the same args object before
                    // it returns, so it has to reply synchronously.
                    feedback = eventArgs.UserFeedback;
                }                
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            return feedback;
        }

        /// <summary>
        /// Notifies a progress with its info and a message text.
        /// </summary>
        /// <param name="info">The info about the workflow step.</param>
        /// <param name="title">The message title.</param>
        /// <param name="message">The message.</param>
        protected virtual void OnReportProgress(string info, string title, string message)        
        {
            try
            {
                if (_context.ReportProgress != null)
                {
                    // Progress events carry no code, unlike info, warning and error events.
                    var eventArgs = new Due_MessageEventArgs(info, title, message);
                    _context.ReportProgress(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error("OnReportProgress", e);
            }
        }

        /// <summary>
        /// Notifies that a new multi-step action was started.
        /// </summary>
        protected virtual void OnNewMultiStepAction()        
        {
            try
            {
                if (_context.NewMultiStepAction != null)
                {
                    // This only marks the start of a group of steps, so all three strings are
                    // empty.
                    var eventArgs = new Due_MessageEventArgs(string.Empty, string.Empty, string.Empty);
                    _context.NewMultiStepAction(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error("OnNewMultiStepAction", e);
            }
        }

        /// <summary>
        /// Notifies to the context that a multi-step action was completed.
        /// </summary>
        protected virtual void OnMultiStepActionCompletion()
        {
            try
            {
                if (_context.MultiStepActionCompletion != null)
                {
                    var eventArgs = new Due_EventArgs(string.Empty);
                    _context.MultiStepActionCompletion(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                _log.Error("OnMultiStepActionCompletion", e);
            }
        }
    }
}
