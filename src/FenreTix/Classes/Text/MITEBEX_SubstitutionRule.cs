using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Implementation of a substitution rule
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SubstitutionRule : MITEBEX_ISubstitutionRule
    {
        #region CTORs

        /// <summary>
        /// Specialized .ctor
        /// </summary>
        public MITEBEX_SubstitutionRule()
        {
            // The empty defaults keep Before and After non-null. Before must still be set to a
            // non-empty value before Apply sees non-null input, since string.Replace rejects an
            // empty search value.
            Before = string.Empty;
            After = string.Empty;
            TreatNullInputAsEmptyString = true;
        }


        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="before"></param>
        /// <param name="after"></param>
        public MITEBEX_SubstitutionRule(string before, string after)
            : this()
        {
            Before = MITEBEX_Utils.SafeCastToString(before);
            After = MITEBEX_Utils.SafeCastToString(after);
            TreatNullInputAsEmptyString = true;
        }


        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="before"></param>
        /// <param name="after"></param>
        /// <param name="treatNullInputAsEmptyString"></param>
        public MITEBEX_SubstitutionRule(string before, string after, bool treatNullInputAsEmptyString)
            : this(before, after)
        {
            // Set after the chained constructors, which both force true, so the caller's value is
            // the one kept.
            this.TreatNullInputAsEmptyString = treatNullInputAsEmptyString;
        }

        #endregion

        #region MITEBEX_ISubstitutionRule Members

        /// <summary>
        /// Input value
        /// </summary>
        public string Before
        {
            get;
            set;
        }

        /// <summary>
        /// Value used for substitution
        /// </summary>
        public string After
        {
            get;
            set;
        }

        /// <summary>
        /// Read/write property that returns a boolean value indicating
        /// if the substitutions should be skipped if the input string is
        /// null. If the value is set to false, a null input string
        /// is returned unchanged. If the value is set to true (default), a null input
        /// string will be transformed into string.Empty. This property corresponds to
        /// the similar property of MITEBEX_ISubstitutionProvider.
        /// </summary>
        public bool TreatNullInputAsEmptyString
        {
            get;
            set;
        }

        /// <summary>
        /// Apply the rule against an input value
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public string Apply(string src)
        {
            if (src == null)
            {
                // A null input is never substituted. The flag only decides between string.Empty
                // and null.
                return TreatNullInputAsEmptyString ? string.Empty : null;
            }

            // Ordinal, case-sensitive replacement of every occurrence. Example: Before "ab" and
            // After "x" turn "abcab" into "xcx".
            return src.Replace(Before, After);
        }

        #endregion
    }
}
