using System;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Event args containing informations about a step.
    /// </summary>
    public class Due_AI_StepEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the step.
        /// </summary>
        /// <value>The step.</value>
        public Due_AI_IWorkflowStep Step { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_StepEventArgs"/> class.
        /// </summary>
        /// <param name="step">The step.</param>
        public Due_AI_StepEventArgs(Due_AI_IWorkflowStep step)
        {
            // The args hold a reference to the live step, so a handler reads the step's current
            // state rather than a snapshot.
            Step = step;
        }
    }
}
