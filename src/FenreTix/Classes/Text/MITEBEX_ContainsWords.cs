using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Helper used to filter a generic collection, using words as strings that must/must not be there.
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_ContainsWords<T>
    {
        private string[] _words;
        private MITEBEX_MatchOperator _matchOp;

        private static readonly string[] _splitStrings = new string[] { " " };

        /// <summary>
        /// Get the string content from a target object
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public abstract string GetStringContentFromTargetObject(T s);

        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="w">Array of words used as a strings filter</param>
        /// <param name="mOp">The type of match that must be used</param>
        public MITEBEX_ContainsWords(string[] w, MITEBEX_MatchOperator mOp)
        {
            _words = w;
            MITEBEX_Utils.SafeTrim(_words);
            _matchOp = mOp;
        }

        /// <summary>
        /// Specialized .ctor
        /// </summary>
        /// <param name="w">String of words used as a strings filter (words are devided with spacing)</param>
        /// <param name="mOp">The type of match that must be used</param>
        public MITEBEX_ContainsWords(string w, MITEBEX_MatchOperator mOp)
        {
            // Words are split on single spaces with empty entries dropped, so "  red   blue "
            // gives ["red", "blue"].
            _words = MITEBEX_Utils.SafeCastToString(w).Split(_splitStrings, StringSplitOptions.RemoveEmptyEntries);
            MITEBEX_Utils.SafeTrim(_words);
            _matchOp = mOp;
        }

        /// <summary>
        /// Gets or sets the words used as strings filters. Words are case insensitive.
        /// Input array is case insensitive. Returned array of strings corresponds to the input values,
        /// but are they are all trimmed. 
        /// A null or empty array of length 0 causes the predicate to return a false value
        /// An array of length 1, with its only element equals to a star (*) always causes the predicate to return a true value
        /// </summary>
        public string[] Words
        {
            get { return _words; }
            set { _words = value; }
        }

        /// <summary>
        /// The operator used to determine if at least one word, all the words, or zero words are contained
        /// into a target element that is filtered using the predicate
        /// </summary>
        public MITEBEX_MatchOperator MatchOperator
        {
            get { return _matchOp; }
        }

        /// <summary>
        /// Returns a delegate that uses this strings filter to match a generic target object
        /// </summary>
        public Predicate<T> Match
        {
            get
            {
                // Each call returns a new delegate bound to this instance. The delegate reads the
                // current words and operator on every call, so later changes to Words affect
                // delegates already handed out.
                return new Predicate<T>(IsMatch);
            }
        }

        /// <summary>
        /// Return true if the target element matches the strings filter criteria
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool IsMatch(T s)
        {
            // An empty word list matches nothing, whatever the operator, including NOT.
            if (_words == null || _words.Length == 0)
            {
                return false;
            }

            // A lone "*" matches everything without reading the target's content.
            if ((_words.Length == 1) && (_words[0] == "*"))
            {
                return true;
            }

            string content = GetStringContentFromTargetObject(s);

            int matches = 0;
            int total = _words.Length;

            foreach (string word in _words)
            {
                // This is a substring match that ignores case, so "cat" is found in "Concatenate".
                // A word listed twice is counted twice.
                if (content.IndexOf(word, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    matches++;
                }
            }

            // Example: words ["red", "blue"] against "Red car" give matches = 1, so AND is false,
            // OR is true and NOT is false.
            switch (_matchOp)
            {
                case MITEBEX_MatchOperator.AND:
                    {
                        return matches == total;
                    }

                case MITEBEX_MatchOperator.OR:
                    {
                        return matches > 0;
                    }

                case MITEBEX_MatchOperator.NOT:
                    {
                        return matches == 0;
                    }

                default:
                    {
                        // An operator value other than AND, OR or NOT never matches.
                        return false;
                    }
            }
        }
    }
}
