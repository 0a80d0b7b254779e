using System;
using System.Text;
using System.Runtime.InteropServices;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Trace
{
    /// <summary>
    /// An abstract ITrackable base
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_TrackingHandler : MITEBEX_ITrackingHandler
    {
        /// <summary>
        /// Build a trckable instance
        /// </summary>
        protected MITEBEX_TrackingHandler()
            : base()
        {
            // All timestamps use local time, and LifeTime and LastRequestElapsedTime measure
            // against the same clock.
            AllocationDateTime = DateTime.Now;
            // Counters start at zero. Only derived classes can change them, since every setter is
            // protected.
            RequestsCounter = 0;
            AssignmentsCounter = 0;
            // DateTime.MinValue marks "never happened". Until a derived class records a request,
            // LastRequestElapsedTime spans the whole time since year 1.
            LastRequestDateTime = DateTime.MinValue;
            LastAssignmentDateTime = DateTime.MinValue;
        }

        #region ITrackable stuff

        /// <summary>
        /// How old is this trackable ?
        /// </summary>
        public TimeSpan LifeTime
        {
            get { return DateTime.Now - AllocationDateTime; }
        }

        /// <summary>
        /// Finds how much time has passed since the last request
        /// </summary>
        public TimeSpan LastRequestElapsedTime
        {
            get { return DateTime.Now - LastRequestDateTime; }
        }

        /// <summary>
        /// Track the object allocation datetime
        /// </summary>
        public DateTime AllocationDateTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Track the last time that a request was made to manage this instance
        /// </summary>
        public DateTime LastAssignmentDateTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Track the last time that a request was made for this instance
        /// </summary>
        public DateTime LastRequestDateTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Track the number of manager assignments
        /// </summary>
        public int AssignmentsCounter
        {
            get;
            protected set;
        }

        /// <summary>
        /// Track the number of requests made for this instance
        /// </summary>
        public int RequestsCounter
        {
            get;
            protected set;
        }

        #endregion

        /// <summary>
        /// Returns a string representation of the trackable information
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Allocation DateTime = "); sb.AppendLine(AllocationDateTime.ToString());
            sb.Append("Life Time = "); sb.AppendLine(LifeTime.ToString());
            sb.Append("Last Assignment DateTime = "); sb.AppendLine(LastAssignmentDateTime.ToString());
            sb.Append("Last Request Elapsed Time = "); sb.AppendLine(LastRequestElapsedTime.ToString());
            sb.Append("Assignments Counter = "); sb.AppendLine(AssignmentsCounter.ToString());
            sb.Append("Requests Counter = "); sb.AppendLine(RequestsCounter.ToString());
           
            return sb.ToString();
        }
    }
}
