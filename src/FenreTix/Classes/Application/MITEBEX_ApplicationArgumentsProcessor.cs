/*
 * Turns arguments of the form name=value into a sorted name-to-value table and offers typed
 * lookups that fall back to a caller-supplied default. Initialize clears and refills the table, so
 * each call replaces earlier contents. The string[] constructor runs it at once, while the
 * parameterless one leaves the table empty until Initialize is called. Present names are converted
 * through MITEBEX_Utils; absent names return the default untouched.
 */
using System;
using System.Collections.Generic;
using FenreTix.Classes.Utils;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Application
{
    /// <summary>
    /// Arguments processor
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ApplicationArgumentsProcessor : MITEBEX_Initialize<string[]>
    {
        #region PrettyProperties
        public MITEBEX_IIdentityProfile Identity { get { return _identity; } }
        #endregion

        public MITEBEX_ApplicationArgumentsProcessor(string[] args)
            : this()
        {
            Initialize(args, Identity);
        }

        /// <summary>
        /// Arguments as key/value pair list
        /// </summary>
        private readonly SortedList<string, string> ht = new SortedList<string, string>();
        /// <summary>
        /// Set by a field initializer, which runs before any constructor body, so the string[]
        /// constructor can already pass it to Initialize.
        /// </summary>
        private readonly MITEBEX_IIdentityProfile _identity = MITEBEX_IdentityProfile.CreateSuperAdministrator();

        /// <summary>
        /// No args constructor
        /// </summary>
        public MITEBEX_ApplicationArgumentsProcessor()
        {

        }
        
        /// <summary>
        /// Gets the whole arguments list
        /// </summary>
        public SortedList<string, string> Arguments { get { return ht; } }

        /// <summary>
        /// Lookup uses SortedList's default string comparer, so names are case-sensitive; a present
        /// name is converted by MITEBEX_Utils with defVal as the fallback.
        /// </summary>
        public string GetArgumentValue_String(string argName, string defVal)
        {
            if (Arguments.ContainsKey(argName))
                return (MITEBEX_Utils.SafeCastToStringIfEmptyOrNull(Arguments[argName], defVal));
            else
                return defVal;
        }

        public int GetArgumentValue_Int32(string argName, int defVal)
        {
            if (Arguments.ContainsKey(argName))
                return (MITEBEX_Utils.SafeCastToInt32(Arguments[argName], defVal));
            else
                return defVal;
        }

        public bool GetArgumentValue_Boolean(string argName, bool defVal)
        {
            if (Arguments.ContainsKey(argName))
                return (MITEBEX_Utils.SafeCastToBool(Arguments[argName], defVal));
            else
                return defVal;
        }

        #region Initialize<string[]> interface implementation
        public void Initialize(string[] args, MITEBEX_IIdentityProfile identity)
        {
            ht.Clear(); // clean
            if ((args == null) || (args.Length == 0)) // Nothing to do
                return;

            for (int i = 0; i < args.Length; i++)
            {
                // Each entry is split on every '=' and kept only when exactly two parts result:
                // "a=b" gives a to b and "a=" gives a to an empty value, while "flag" or "a=b=c"
                // are dropped silently.
                string[] valArray = MITEBEX_Utils.SafeCastToStringIfEmptyOrNull(args[i], string.Empty).Split(new char[] { '=' });
                if (valArray.Length == 2)
                {
                    string name = valArray[0];
                    string val = valArray[1];
                    if (!string.IsNullOrEmpty(name))
                    {
                        // A repeated name makes SortedList.Add throw ArgumentException, leaving
                        // the table filled only up to that entry.
                        ht.Add(name, val);
                        Console.WriteLine(name + " = " + val);
                    }
                }
            }
        }
        #endregion
    }
}
