using System.Runtime.InteropServices;

namespace Due.Globalization
{
    [ComVisible(true)]
    public static class Due_LocalizationInfo
    {
        /// <summary>
        /// Expose the default culture used for retrieve the culture of web based contents
        /// </summary>
        public static readonly System.Globalization.CultureInfo DEFAULT_CULTURE = new System.Globalization.CultureInfo("it-IT");
    }
}
