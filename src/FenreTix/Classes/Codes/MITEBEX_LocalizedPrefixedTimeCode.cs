/*
 * Prefixes the inherited time-code value with a culture name and '.'. GetValueFromInternalState
 * builds that form, and SetValue splits it back, storing the culture and passing the remainder to
 * the base. The culture starts as the current culture, and the Culture setter rejects null before
 * refreshing the value.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Codes {

    /// <summary>
    /// Represents a code with a culture-sensible internal value
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_LocalizedPrefixedTimeCode : MITEBEX_PrefixedTimeCode, MITEBEX_ILocalizedPrefixedTimeCode {

        /// <summary>
        /// Default constructor
        /// </summary>
        protected MITEBEX_LocalizedPrefixedTimeCode() {
        }

        public MITEBEX_LocalizedPrefixedTimeCode(MITEBEX_ICode c) : base(c) { }

        protected MITEBEX_LocalizedPrefixedTimeCode(String val) : base(val) { }

        protected MITEBEX_LocalizedPrefixedTimeCode(DateTime val) : base(val) { }

        protected MITEBEX_LocalizedPrefixedTimeCode(SerializationInfo info, StreamingContext context) : base(info, context) { }

        private CultureInfo _culture = CultureInfo.CurrentCulture;

        public CultureInfo Culture {
            get { return _culture; }
            set {
                if (value == null) {
                    throw new MITEBEX_ArgumentNullException(1267, "value", "Cannot set a null culture");
                }
                _culture = value;
                this.EnsureAndGetValue(true);
            }
        }

        public const Char CULTURE_CONCATENATION_CHAR = '.';
        protected override String GetValueFromInternalState() {
            return this.Culture.Name + CULTURE_CONCATENATION_CHAR + base.GetValueFromInternalState();
        }

        protected override void SetValue(String value) {

            if (value == null) {
                throw new MITEBEX_ArgumentNullException(1265, "value", "Cannot set the value of " + this.GetType() + ", because the given code is null");
            }

            // The value must split into exactly two parts, so neither the culture name nor the
            // base value may contain a dot. For example, "fr-FR.abc" gives culture "fr-FR" and
            // base value "abc".
            String[] codeTokens = value.Split(CULTURE_CONCATENATION_CHAR);
            if ((codeTokens == null) || (codeTokens.Length != 2)) {
                throw new MITEBEX_ArgumentException(1266, "Cannot set the value of " + this.GetType() + ", because the given code (" + value + ") has not valid tokens", "value");
            }

            // CreateSpecificCulture turns a neutral name into a specific one ("fr" becomes
            // "fr-FR"), so the rebuilt value can differ from the parsed string. This assigns the
            // field directly, so the Culture setter's refresh is not run here.
            _culture = CultureInfo.CreateSpecificCulture(codeTokens[0]);
            base.SetValue(codeTokens[1]);
        }
    }
}
