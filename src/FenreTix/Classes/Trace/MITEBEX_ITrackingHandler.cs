/*
 * Declares read-only tracking data for a tracked object. It covers allocation, last assignment and
 * last request times, lifetime, last request elapsed time, and counters of assignments and
 * requests.
 */
using System.Runtime.InteropServices;
using System;

namespace FenreTix.Classes.Trace
{

    [ComVisible(true)]
    public interface MITEBEX_ITrackingHandler
    {

        #region Properties 

        TimeSpan LastRequestElapsedTime { get; }

        TimeSpan LifeTime { get; }

        DateTime AllocationDateTime { get;  }

        DateTime LastAssignmentDateTime {get;}

        DateTime LastRequestDateTime { get;  }

        int AssignmentsCounter { get; }

        int RequestsCounter { get;  }

        #endregion

    }

}
