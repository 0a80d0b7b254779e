/*
 * Declares text substitution. A rule pairs a Before and an After string and applies to one input
 * string. A rules list has its own Apply and can be built from one string, and any object can take
 * a rules list to apply to its own content.
 */
using FenreTix.Classes.Translations;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    #region Interfaces

    [ComVisible(true)]
    public interface MITEBEX_IApplySubstitutionRules
    {
        #region Methods

        void ApplySubstitutionRules(MITEBEX_ISubstitutionRulesList rules);

        #endregion
    }

     
     
    [ComVisible(true)]
    public interface MITEBEX_ISubstitutionRule
    {
        #region Properties

        string Before { get; set; }

        string After { get; set; }

        bool TreatNullInputAsEmptyString { get; set; }

        #endregion

        #region Methods

        string Apply(string src);

        #endregion
    }

    [ComVisible(true)]
    public interface MITEBEX_ISubstitutionRulesList :
        IList<MITEBEX_ISubstitutionRule>
    {

        #region Methods

        string Apply(string src);

        /// <summary>
        /// Builds the rules from one string, given the separator between rules and the separator
        /// between each rule's parts.
        /// </summary>
        void Initialize(string rulesStr, string rulesSplitter, string ruleTokenizer);

        #endregion
    }

    #endregion

}
