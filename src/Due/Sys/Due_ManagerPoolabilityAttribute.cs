using System;
using System.Runtime.InteropServices;

namespace Due.Sys {
    /// <summary>
    /// The attribute that qualifies every manager for their poolability
    /// </summary>
    [ComVisible(true)]
    public class Due_ManagerPoolabilityAttribute : Attribute {
        /// <summary>
        /// When a manager type has no such attribute, the pool treats it as poolable.
        /// </summary>
        public bool IsPoolable {
            get; private set; }

        /// <summary>
        /// Constructor in charge of creating an instance that states whether a manager can be added to the pool
        /// </summary>
        /// <param name="isPoolable">whether the manager can be added to the pool</param>
        public Due_ManagerPoolabilityAttribute(bool isPoolable) {
            // A false value makes the pool refuse instances of that type.
            IsPoolable = isPoolable;
        }
    }
}
