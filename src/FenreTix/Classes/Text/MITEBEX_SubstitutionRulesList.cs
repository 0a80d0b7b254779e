using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Implementation of MITEBEX_ISubstitutionRulesList
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SubstitutionRulesList : List<MITEBEX_ISubstitutionRule>, MITEBEX_ISubstitutionRulesList
    {
        #region MITEBEX_ISubstitutionRulesList Members

        /// <summary>
        /// Apply all rules in the list agains an input value, returns the translated value
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public string Apply(string src)
        {
            // Rules run in list order and each one sees the previous one's output. Example:
            // "a"→"b" followed by "b"→"c" turns "a" into "c". An empty list returns the input
            // unchanged.
            string tgt = src;
            foreach (MITEBEX_ISubstitutionRule rule in this)
            {
                tgt = rule.Apply(tgt);
            }

            return tgt;
        }

        /// <summary>
        /// Initialize the instance from a Tokenizable string of rules, an array splitter character, and a rule tokenizer character.
        /// This is a helper method to simplyfy initializing the substitution list in code
        /// </summary>
        /// <param name="rulesStr"></param>
        /// <param name="rulesSplitter"></param>
        /// <param name="ruleTokenizer"></param>
        public void Initialize(string rulesStr, string rulesSplitter, string ruleTokenizer)
        {
            // Existing rules are dropped first. If a later rule is invalid, the exception leaves
            // the rules parsed before it in the list.
            Clear();

            // Example: ("a=1;b=2;c=", ";", "=") gives a→1, b→2 and c→"", and the last rule removes
            // every "c". A rule with more than one tokenizer, such as "a=b=c", throws.
            string[] rules = rulesStr.Split(new string[] { rulesSplitter }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < rules.Length; i++)
            {
                string rule = rules[i];
                string[] sides = rule.Split(new string[] { ruleTokenizer }, StringSplitOptions.RemoveEmptyEntries);


                if (sides.Length == 0 || sides.Length > 2 || sides[0] == string.Empty)
                    throw new MITEBEX_ArgumentException(1323, "Invalid tokens in rule '" + rule + "'");

                string before = sides[0];
                string after = (sides.Length == 1) ? string.Empty : sides[1];

                // Rules built here turn null input into string.Empty.
                MITEBEX_ISubstitutionRule snr = new MITEBEX_SubstitutionRule(before, after);
                Add(snr);
            }
        }

        #endregion
    }
}
