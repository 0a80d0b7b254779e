/*
 * Maps resource names to English messages. An unknown name comes back unchanged instead of
 * throwing.
 */
using System.Collections.Generic;

namespace FenreTix.Classes.DB
{
    /// <summary>
    /// String resources of the DB classes
    /// </summary>
    internal static class MITEBEX_SR
    {
        /// <summary>
        /// The constant's value is its own name, and it serves as the dictionary key.
        /// </summary>
        internal const string SqlConnectionHelper_Invalid_Connection_String = "SqlConnectionHelper_Invalid_Connection_String";

        private static readonly Dictionary<string, string> _strings = new Dictionary<string, string>
        {
            { SqlConnectionHelper_Invalid_Connection_String, "The connection string is not valid." }
        };

        internal static string GetString(string name)
        {
            string s;
            // For example, GetString("Other") returns "Other".
            return _strings.TryGetValue(name, out s) ? s : name;
        }
    }
}
