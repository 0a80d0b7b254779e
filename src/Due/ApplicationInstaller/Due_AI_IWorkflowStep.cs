/*
 * Exposes one installer workflow step as read-only state: its name, start and completion flags
 * with times, optional progress, and outcome with error details.
 */
using System;
using Due.Utils;

namespace Due.ApplicationInstaller
{
    public interface Due_AI_IWorkflowStep
    {
        #region Properties
        string Name { get; }

        bool IsStarted { get; }
        DateTime? StartedAt { get; }

        bool IsCompleted { get; }
        DateTime? CompletedAt { get; }

        bool NeedProgressBar { get; }
        decimal Percentage { get; }

        bool Outcome { get; }
        Due_ErrorDescriptor ErrorDescriptor { get; }
        #endregion
    }
}
