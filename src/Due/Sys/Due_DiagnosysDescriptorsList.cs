/*
 * Keeps an ordered list of diagnostic descriptors and joins their texts into multi-line summaries.
 * Description and ShortDescription read the matching property of each entry in list order and put
 * a newline between entries. FailedShortDescription does the same for Failed entries only. Each of
 * these returns an empty string when the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Due.Utils;

namespace Due.Sys
{
    /// <summary>
    /// Represents a set of DiagnosysDescriptor
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_DiagnosysDescriptorsList : List<Due_DiagnosysDescriptor>, Due_IDiagnosysSummary
    {
        #region IHasShortDescription Membri di

        /// <summary>
        /// Returns the descriptor description
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // ToString returns the full Description, so logging the list prints every entry.
            return Description;
        }

        public string Description {
            get {
                if (this.Count == 0) { return String.Empty; }

                var tmp = new StringBuilder();
                for (var i = 0; i < this.Count; i++) {
                    var descr = this[i];
                    tmp.Append(descr.Description);
                    // The separator is left out only after the last index, so two entries give
                    // text, newline, text, with no trailing newline.
                    if (i < this.Count - 1) { tmp.Append(Due_StringUtils.ReturnNewLine); }
                }

                return tmp.ToString();
            }
        }

        /// <summary>
        /// Same joining as Description, but using ShortDescription. NotExecuted entries still take a
        /// line.
        /// </summary>
        public string ShortDescription {
            get {
                if (this.Count == 0) { return String.Empty; }

                var tmp = new StringBuilder();
                for (var i = 0; i < this.Count; i++) {
                    var descr = this[i];
                    tmp.Append(descr.ShortDescription);
                    if (i < this.Count - 1) { tmp.Append(Due_StringUtils.ReturnNewLine); }
                }

                return tmp.ToString();
            }
        }

        public string FailedShortDescription {
            get {
                if (this.Count == 0) { return String.Empty; }

                var tmp = new StringBuilder();
                for (var i = 0; i < this.Count; i++) {
                    var descr = this[i];

                    if (descr.Result == Due_DiagnosysResult.Failed) {
                        tmp.Append(descr.ShortDescription);
                        // This test uses the index within the whole list, so for entries Failed
                        // then Passed the output is the first short description followed by a
                        // newline.
                        if (i < this.Count - 1) { tmp.Append(Due_StringUtils.ReturnNewLine); }
                    }
                }

                return tmp.ToString();
            }
        }

        #endregion
    }
}
