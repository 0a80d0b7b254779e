/*
 * Records the current process's private memory size in bytes and the local time when the object is
 * constructed. The record is tagged with a context and an optional description and formatted as
 * one pipe-separated line.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_MemoryTrace : Due_IHasDescription {
        /// <summary>
        /// Chains to the context constructor first, so the time and memory are sampled before
        /// Description is set.
        /// </summary>
        public Due_MemoryTrace(string context, string description)
            : this(context) {
            Description = description;
        }

        /// <summary>
        /// Without a description, Description stays null and ToString ends with a period followed
        /// by a space.
        /// </summary>
        public Due_MemoryTrace(string context) {
            Context = context;
            CreatedOn = DateTime.Now;
            PrivateMemorySize64 = Process.GetCurrentProcess().PrivateMemorySize64;
        }


        public long PrivateMemorySize64 { get; private set; }

        public DateTime CreatedOn { get; private set; }

        public string Context { get; private set; }

        public string Description { get; private set; }

        public override string ToString() {
            return string.Format("{0} | {1} | {2}. {3}", CreatedOn, PrivateMemorySize64, Context, Description);
        }
    }
}
