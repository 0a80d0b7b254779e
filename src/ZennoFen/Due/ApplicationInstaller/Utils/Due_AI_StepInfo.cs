using System;

namespace ZennoFen.Due.ApplicationInstaller.Utils
{
    /// <summary>
    /// Rappresent a step of the workflow.
    /// </summary>
    public class Due_AI_StepInfo
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this step is started.
        /// </summary>
        /// <value><c>true</c> if started; otherwise, <c>false</c>.</value>
        public bool Started
        {
            // A step counts as started as soon as StartedAt holds any value; clearing StartedAt
            // back to null makes it read as not started again.
            get
            {
                return StartedAt != null;
            }
        }

        /// <summary>
        /// Gets the started at.
        /// </summary>
        /// <value>The started at.</value>
        public DateTime? StartedAt { get; set; }

        /// <summary>
        /// Gets a value indicating whether this step is completed.
        /// </summary>
        /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
        public bool Completed
        {
            // Completed depends only on CompletedAt being set, not on Started, so a caller can
            // mark a step completed without ever marking it started.
            get
            {
                return CompletedAt != null;
            }
        }

        /// <summary>
        /// Gets the completed at.
        /// </summary>
        /// <value>The completed at.</value>
        public DateTime? CompletedAt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_StepInfo"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Due_AI_StepInfo(string name)
        {
            // The name is fixed at construction, while both timestamps stay null until a caller
            // sets them.
            Name = name;
        }
    }
}
