using System;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Class that represent a step in a workflow. 
    /// Exposes a method that let the workflow to execute it, and exposes events to notify when the step begins and completes
    /// </summary>    
    public abstract class Due_AI_AWorkflowStep : Due_AI_IWorkflowStep
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_AWorkflowStep));
        private Due_ErrorDescriptor _errorDescriptor;

        /// <summary>
        /// Gets the step name.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Executes the step. This method shoud never be called directly
        /// </summary>
        protected abstract void InternalExecute();

        /// <summary>
        /// Gets a value indicating whether this <see cref="Due_AI_AWorkflowStep"/> is started.
        /// </summary>
        /// <value><c>true</c> if started; otherwise, <c>false</c>.</value>
        public bool IsStarted
        {
            get
            {
                return StartedAt != null;
            }
        }

        /// <summary>
        /// Gets the started at.
        /// </summary>
        /// <value>The started at.</value>
        public DateTime? StartedAt { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Due_AI_AWorkflowStep"/> is completed.
        /// </summary>
        /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
        public bool IsCompleted
        {
            get
            {
                return CompletedAt != null;
            }
        }

        /// <summary>
        /// Gets the completed at.
        /// </summary>
        /// <value>The completed at.</value>
        public DateTime? CompletedAt { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this step is supporting a progress bar
        /// </summary>
        /// <value><c>true</c> if [need progress bar]; otherwise, <c>false</c>.</value>
        public bool NeedProgressBar { get; protected set; }

        /// <summary>
        /// Gets  the progress percentage.
        /// </summary>
        /// <value>The percentage.</value>
        public decimal Percentage { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Due_AI_AWorkflowStep"/> succeeded.
        /// </summary>
        /// <value><c>true</c> if succeeded; otherwise, <c>false</c>.</value>
        public bool Outcome { get; set; }

        /// <summary>
        /// Gets an error descriptor that describes the cause of a failure, This property is safe to be called only when <see cref="IsCompleted"/> is true and <see cref="Outcome"/> is false.
        /// </summary>
        /// <value>The error descriptor.</value>
        public Due_ErrorDescriptor ErrorDescriptor
        {
            get
            {
                return _errorDescriptor;
            }

            protected set
            {
                _errorDescriptor = value;
                // Setting any descriptor marks the step failed, and setting null marks it
                // succeeded, so a derived step reports failure through ErrorDescriptor instead of
                // setting Outcome directly.
                Outcome = _errorDescriptor == null;
            }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected Due_AI_IContext _context { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_AWorkflowStep"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public Due_AI_AWorkflowStep(Due_AI_IContext context)            
        {
            // The context is checked here because every notifier dereferences it without checking
            // again.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            _context = context;
            StartedAt = null;
            CompletedAt = null;
            // A step counts as successful until it sets an ErrorDescriptor or Outcome.
            Outcome = true;
        }

        /// <summary>
        /// Executes the step.
        /// </summary>
        public void Execute()
        {
            // StartedAt is set before StepStarted is raised, so handlers already see IsStarted as
            // true.
            StartedAt = DateTime.Now;
            OnStepStarted(new Due_AI_StepEventArgs(this));
            // If InternalExecute throws, the exception propagates, CompletedAt stays null and
            // StepCompleted is never raised. The step is then left started but not completed.
            InternalExecute();
            // CompletedAt is set only after the work returns and before StepCompleted is raised,
            // so handlers see IsCompleted as true together with the final Outcome.
            CompletedAt = DateTime.Now;
            OnStepCompleted(new Due_AI_StepEventArgs(this));
        }

        /// <summary>
        /// Called when [step started].
        /// </summary>
        /// <param name="e">The <see cref="Due.ApplicationInstaller.Due_AI_StepEventArgs"/> instance containing the event data.</param>
        protected virtual void OnStepStarted(Due_AI_StepEventArgs e)
        {
            try
            {
                if (_context.StepStarted != null)
                {
                    _context.StepStarted(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event StepStarted", ex);
            }
        }

        /// <summary>
        /// Called when [step completed].
        /// </summary>
        /// <param name="e">The <see cref="Due.ApplicationInstaller.Due_AI_StepEventArgs"/> instance containing the event data.</param>
        protected virtual void OnStepCompleted(Due_AI_StepEventArgs e)
        {
            try
            {
                if (_context.StepCompleted != null)
                {
                    _context.StepCompleted(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event StepCompleted", ex);
            }
        }

        /// <summary>
        /// Called when [progress changed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="Due.ApplicationInstaller.Due_AI_ProgressChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnProgressChanged(Due_AI_ProgressChangedEventArgs eventArgs)
        {
            try
            {
                // The percentage is copied before the handler runs, so the step's Percentage is
                // updated even when no handler is attached. A null eventArgs throws here, is
                // caught and is logged.
                Percentage = eventArgs.Percentage;

                if (_context.ActiveStepProgressChanged != null)
                {
                    _context.ActiveStepProgressChanged(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event ProgressChanged", ex);
            }
        }
    }
}
