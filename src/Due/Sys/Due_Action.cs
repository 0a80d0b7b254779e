namespace Due.Sys
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A command with a name, a description. It will run the action every time its Execute() method is called
    /// </summary>
    ///
    /// <remarks>
    /// <seealso cref="Due_Action"/>
    /// </remarks>
    [ComVisible(true)]
    public class Due_Action : Due_IHasName, Due_IHasDescription
    {
        /// <summary>
        /// Null arguments are accepted and stored as they are.
        /// </summary>
        public Due_Action(string name, string description, Action<Hashtable> action)
        {
            this.Name = name;
            this.Description = description;
            this.Action = action;
        }
        public string Name
        {
            get;
            private set;
        }
        public string Description
        {
            get;
            private set;
        }
        public Action<Hashtable> Action
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return this.Name;
        }

    }
}
