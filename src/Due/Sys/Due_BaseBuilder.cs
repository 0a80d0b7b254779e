using System;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Base class for Builder which can be use whenever the signature of the build needs a generic returned object
    /// </summary>
    [ComVisible(true)]
    public abstract class Due_BaseBuilder<ReturnType> : Due_IBuilder<ReturnType> where ReturnType: class
    {
        /// <summary>
        /// When non-null, a build is in progress. Start and End toggle this and enforce strict
        /// alternation.
        /// </summary>
        protected ReturnType CurrentInstance
        {
            get;
            private set;
        }
        /// <summary>
        /// Start building a concrete object
        /// </summary>
        public void Start()
        {
            if (this.CurrentInstance != null)
            {
                // This blocks nested or overlapping builds on one builder instance. It is not
                // thread-safe.
                throw new InvalidOperationException("Builder already started");
            }
            this.CurrentInstance = this.GetNewInstance();
        }

        /// <summary>
        /// concrete object creator method
        /// </summary>
        /// <returns></returns>
        protected abstract ReturnType GetNewInstance();

        /// <summary>
        /// end building and retutns the built concrete object
        /// </summary>
        /// <returns></returns>
        public ReturnType End()
        {
            if (this.CurrentInstance == null)
            {
                throw new InvalidOperationException("Builder not yet started");
            }
            ReturnType res = this.CurrentInstance;
            // Clearing the instance lets the same builder be started again, and keeps End from
            // handing out one object twice.
            this.CurrentInstance = default(ReturnType);
            return res;
        }
    }
}
