using System;

namespace ZennoFen.Due.ApplicationInstaller.Utils
{
    /// <summary>
    /// Object that indicates what opration to perform in case the execution of a database update fails
    /// </summary>
    public class Due_OperationToPerformInCaseOfDatabaseUpdateError
    {
        /// <summary>
        /// True if the update should be tried again
        /// </summary>
        public bool RetryUpdate;

        /// <summary>
        /// True if the software should be closed
        /// </summary>
        public bool CloseTheSoftware;

        /// <summary>
        /// True if the software should be used anyway
        /// </summary>
        public bool UseTheSoftwareAnyway;
    }
}
