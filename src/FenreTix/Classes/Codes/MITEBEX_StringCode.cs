using System;
using System.Linq;
using System.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix_Platform.Properties;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Codes
{
    /// <summary>
    /// Text code whose identity is its Value string alone: equality, hashing and ordering all
    /// compare Value, so two instances with the same text are interchangeable.
    /// </summary>
    [ComVisible(true)]
    [Serializable()]
    public class MITEBEX_StringCode : MITEBEX_XmlSerializableDeserializable, 
                                  MITEBEX_IBackupableCode
    {
        // lista del possibili tags (nodi attributi) contenuti nell' xmlnode
        private const string _valueTagName = "codeValue";

        // unique value of the code (lazy loading and refreshing)
        protected string _lazyValue = null;

        #region PrettyProperties
        [DescriptionAttribute("The code value")]
        [Browsable(false)]
        public virtual string Value
        {
            // Reading goes through EnsureAndGetValue and writing through SetValue so that
            // subclasses can derive, regenerate or validate the value in one place.
            get { return EnsureAndGetValue(false); }
            set { SetValue(value); }
        }
        #endregion

        #region Constructor
        public MITEBEX_StringCode() : base()
        {
            
        }

        public MITEBEX_StringCode(string val) : this()
        {
            Value = val;
        }

        protected MITEBEX_StringCode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        #endregion

        #region MITEBEX_XmlSerializableDeserializable (ISerializableDeserializable)
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Value, _valueTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            Value = SerializationProcessor.FromParentXmlNode_String(nodo, _valueTagName, string.Empty);
        }

        /// <summary>
        /// Return the value string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Value;
        }
        #endregion

        #region FenreTix_Code 
        /// <summary>
        /// Determines if the given code value is a valid one
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public virtual bool IsValueValid(string val)
        {
            try
            {
                // Validity is tested by building a new instance of the runtime type from the
                // string, so any check a subclass constructor performs counts; a type without a
                // public string constructor makes GetConstructor return null, and the resulting
                // exception reads as invalid.
                this.GetType().GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { val });
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region ABSTRACT: MITEBEX_XmlSerializableDeserializable
        public override string XmlNodeTagName
        {
            get { return "code"; }
        }
        #endregion

        #region Lazy loading and refreshing get/set
        /// <summary>
        /// Returns the value of the code, refreshing and saving it if required by the
        /// <i>forceRegeneration</i> flag or if the internal one is empty
        /// </summary>
        protected virtual string EnsureAndGetValue(bool forceRegeneration)
        {
            return _lazyValue;
        }

        protected virtual void SetValue(string value)
        {
            _lazyValue = value;
        }
        #endregion

        #region Clone/Cloneable
        public virtual object Clone()
        {
            // Shallow copy; only the string reference is shared, and strings are immutable.
            return this.MemberwiseClone();
        }
        #endregion

        #region Operators
        public static bool operator !=(MITEBEX_StringCode l1, MITEBEX_StringCode l2)
        {
            return !(l1 == l2);
        }

        /// <summary>
        /// String representation of the object and viceversa
        /// </summary>
        public static implicit operator string(MITEBEX_StringCode code)
        {
            // A null code converts to a null string instead of throwing, so nullable fields can be
            // assigned either way.
            if (code == null)
                return null;
            else
                return code.Value;
        }

        /// <summary>
        /// Always builds a plain MITEBEX_StringCode, never a subclass, even when the target is
        /// typed more narrowly by the caller.
        /// </summary>
        public static implicit operator MITEBEX_StringCode(string code)
        {
            if (code == null)
                return null;
            else
                return new MITEBEX_StringCode(code);
        }

        public static bool operator ==(MITEBEX_StringCode l1, MITEBEX_StringCode l2)
        {
            // Reference check first handles both-null and the same instance; the object casts
            // below avoid recursing into this operator.
            if (ReferenceEquals(l1, l2))
                return true;
            if (((object)l1 == null) || ((object)l2 == null))
                return false;
            return l1.Value == l2.Value;
        }
        #endregion

        #region Equals/HashCode
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_StringCode l = obj as MITEBEX_StringCode;
            if (l != null)
                return this.Value == l.Value;

            return false;
        }

        public override int GetHashCode()
        {
            // A null Value goes through SafeCastToString before hashing so codes without a value
            // can still be put in hashed collections.
            return MITEBEX_Utils.SafeCastToString(this.Value).GetHashCode();
        }
        #endregion

        #region IComparable interface implementation

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            // Any MITEBEX_ICode can be compared, not only string codes; ordering is
            // ordinal-culture string order of the values.
            if (!(obj is MITEBEX_ICode))
                throw new MITEBEX_ArgumentException(1276L,
                                                "Cannot compare '" + obj + "' with '" + this + "'");

            MITEBEX_ICode refCode = ((MITEBEX_ICode)obj);
            return string.Compare(this.Value, refCode.Value);
        }

        public int CompareTo(MITEBEX_ICode other)
        {
            if (other == null)
                return 1;

            return string.Compare(this.Value, other.Value);
        }
        #endregion

        #region MITEBEX_IBackupableCode
        public MITEBEX_IBackupCode GetBackupCodeForToken(string token)
        {
            return new MITEBEX_BackupCode(this, token);
        }
        #endregion
    }

    /// <summary>
    /// Code of the form Prefix + '_' + 19-digit tick count, e.g. prefix "X" and ticks
    /// 638000000000000000 give "X_0638000000000000000". The value is rebuilt from the date whenever
    /// the date changes.
    /// </summary>
    [ComVisible(true)]
    [Serializable()]
    public abstract class MITEBEX_PrefixedTimeCode : MITEBEX_StringCode,
                                                 MITEBEX_IPrefixedTimeCode
    {
        /// <summary>
        /// Used to separate string tokens in a code
        /// </summary>
        public const char CONCATENATION_CHAR = '_';

        /// <summary>
        /// Length of the <i>DateTime.Ticks</i> of a code (long -> digits from 1 to 19)
        /// </summary>
        public const byte DATE_TIME_TICKS_LENGTH = 19;

        #region Properties
        /// <summary>
        /// Return the prefix of this code
        /// </summary>
        public abstract string Prefix { get; }

        /// <summary>
        /// The <i>DateTime</i> used by this code
        /// </summary>
        public DateTime DateTimeToken
        {
            get { return _dateTimeToken; }
            set
            {
                _dateTimeToken = value;
                // Forces the cached string to be rebuilt, otherwise Value would keep returning the
                // text of the previous date.
                EnsureAndGetValue(true);
            }
        }

        /// <summary>
        /// Returns the string representation of the <i>DateTimeToken</i>.
        /// The string has a constant length.
        /// If the string is shorter than the given length it will be filled with initial 0s
        /// </summary>
        public string DateTimeTokenString
        {
            // Padding to 19 digits keeps every value the same length, so string order of two codes
            // with the same prefix matches their date order; 19 digits hold any positive long.
            get { return DateTimeToken.Ticks.ToString().PadLeft(DATE_TIME_TICKS_LENGTH, '0'); }
        } 
        #endregion
        private DateTime _dateTimeToken;
        private const string _codeValueTagName = "codeValue";

        protected MITEBEX_PrefixedTimeCode(MITEBEX_ICode c)
        {
            // Goes through SetValue, so c.Value must pass the same prefix and token checks as a
            // string would.
            Value = c.Value;
        }

        protected MITEBEX_PrefixedTimeCode() : base()
        {
            // Each new code gets a fresh unique date; the cache is cleared so the first read
            // builds the string from it.
            _dateTimeToken = MITEBEX_Utils.GetNewUniqueDateTime();
            _lazyValue = null;
        }

        protected MITEBEX_PrefixedTimeCode(string val)
        {
            Value = val;
        }

        protected MITEBEX_PrefixedTimeCode(DateTime val)
        {
            DateTimeToken = val;
        }

        protected MITEBEX_PrefixedTimeCode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        #region MITEBEX_IBackupableCode
        public MITEBEX_IBackupCode GetBackupCodeForToken(string token)
        {
            return new MITEBEX_BackupCode(this, token);
        }
        #endregion

        #region MITEBEX_StringCode
        protected override String EnsureAndGetValue(bool forceRegeneration)
        {
            // Null cache or an explicit request regenerates; otherwise the stored string is
            // returned as is.
            if (_lazyValue == null || forceRegeneration)
                _lazyValue = GetValueFromInternalState();
            return _lazyValue;
        }

        /// <summary>
        /// Calculate the symbolic value given by the internal state
        /// </summary>
        /// <returns>Returns the value of a Social Code</returns>
        protected virtual string GetValueFromInternalState()
        {
            return GetValueFromComponents(DateTimeTokenString);
        }

        /// <summary>
        /// Returns the value obtained with the given components
        /// </summary>
        /// <param name="dateTimeTokenString">String of last date/time Token</param>
        /// <returns></returns>
        public virtual string GetValueFromComponents(string dateTimeTokenString)
        {
            // A prefix that itself contains '_' produces a value that CheckAndGetTokens rejects,
            // since splitting would yield more than two tokens.
            return Prefix + CONCATENATION_CHAR + dateTimeTokenString;
        }

        protected override void SetValue(string value)
        {
            if(value == null)
                throw new MITEBEX_ArgumentNullException(1211L,
                                                    "value",
                                                    "Cannot set the value of " + GetType() + ", because the given code is null");

            string[] tokens = CheckAndGetTokens(value);
            // Only the date is kept from the input; the stored string is then regenerated from
            // prefix and date, so Value always has canonical form.
            _dateTimeToken = new DateTime(Int64.Parse(tokens[1]));
            EnsureAndGetValue(true);
        }

        /// <summary>
        /// Utility method that returns the tokens of the given code value
        /// </summary>
        /// <param name="value">Code value</param>
        /// <returns></returns>
        private string[] CheckAndGetTokens(string value)
        {
            // split the value into its tokens
            string[] tokens = value.Split(new char[] { CONCATENATION_CHAR });

            // Exactly one '_' is allowed; "A_B_C" or a value with no separator is rejected.
            if (tokens == null || tokens.Length != 2)
                throw new MITEBEX_ArgumentException(1212L,
                                                "Cannot set the value of " + this.GetType() +
                                                ", because the given code (" + value + ") has not valid tokens",
                                                "value");

            // check the first token (prefix)
            if (tokens[0] != Prefix)
                throw new MITEBEX_ArgumentException(1213L,
                                                "Cannot set the value of " + this.GetType() +
                                                ", because the given code (" + value + ") has an invalid prefix. The prefix must be '" +
                                                Prefix + "'",
                                                "value");

            // check the second token (date/time)
            if (!MITEBEX_Utils.IsPositiveLong(tokens[1]))
                throw new MITEBEX_ArgumentException(1214L,
                                                "Cannot set the value of " + this.GetType()
                                                + ", because the given code (" + value + ") has a non-positive long number after the prefix",
                                                "value");

            // Length is checked after the positive-long test, so "X_5" fails here even though 5
            // parses; only zero-padded 19-digit tokens are accepted.
            if (tokens[1].Length != DATE_TIME_TICKS_LENGTH)
                throw new MITEBEX_ArgumentException(1216L,
                                                "Cannot set the value of " + this.GetType()
                                                + ", because the given code (" + value + ") has a date/time token with length (" +
                                                tokens[1].Length + ") different from the expected (" + DATE_TIME_TICKS_LENGTH + ")",
                                                "value");
            
            return tokens;
        }

        /// <summary>
        /// Check the given value and returns the date contained (second data contained after the <i>CONCATENATION_CHAR</i>)
        /// if it's a valid <i>MITEBEX_PrefixedTimeCode</i>
        /// </summary>
        /// <param name="value">Value of the code</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>Returns the date (token after first <i>CONCATENATION_CHAR</i>) if 
        /// the given code is a valid <i>MITEBEX_PrefixedTimeCode</i>, otherwise returns <i>defautValue</i></returns>
        public static string GetDateToken(string value, string defaultValue)
        {
            // Unlike SetValue this does no validation: it returns whatever follows the first '_'
            // for any string with at least one separator.
            if (value == null)
                return defaultValue;
            string[] tokens = value.Split(new char[] { CONCATENATION_CHAR });
            if (tokens == null || tokens.Length < 2)
                return defaultValue;
            return tokens[1];
        }

        /// <summary>
        /// Check the given value and returns the <i>DateTime</i> contained (second data contained after the 
        /// <i>CONCATENATION_CHAR</i>) if it's a valid <i>MITEBEX_PrefixedTimeCode</i>
        /// </summary>
        /// <param name="value">Value of the code</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>Returns the <i>DateTime</i> contained in the second token
        /// (token after first <i>CONCATENATION_CHAR</i>) if the given code is a valid 
        /// <i>MITEBEX_PrefixedTimeCode</i>, otherwise returns <i>defautValue</i></returns>
        public static DateTime? GetDate(string value, DateTime? defaultValue)
        {
            string dateToken = GetDateToken(value, null);
            if (dateToken == null)
                return defaultValue;
            long ticks;
            // Returns the default for a non-numeric token; a negative or out-of-range tick count
            // makes the DateTime constructor throw instead.
            if(!long.TryParse(dateToken, out ticks))
                return defaultValue;
            return new DateTime(ticks);
        }
        #endregion

        #region FenreTix_Code 
        /// <summary>
        /// Determines if the given code value is a valid one
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public virtual bool IsValueValid(string val)
        {
            try
            {
                // Same constructor-based test as the base class, so the string must satisfy this
                // subclass's prefix and token rules.
                this.GetType().GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { val });
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Clone/Cloneable

        public virtual object Clone()
        {
            // The copy is rebuilt from the date through the subclass's DateTime constructor, so
            // every concrete subclass needs one.
            return this.GetType().GetConstructor(new Type[] { typeof(DateTime) }).Invoke(new object[] { _dateTimeToken });
        }
        #endregion

        #region Operators
        public static bool operator !=(MITEBEX_PrefixedTimeCode l1, MITEBEX_PrefixedTimeCode l2)
        {
            return !(l1 == l2);
        }

        public static bool operator ==(MITEBEX_PrefixedTimeCode l1, MITEBEX_PrefixedTimeCode l2)
        {
            if (ReferenceEquals(l1, l2))
                return true;
            if (((object)l1 == null) || ((object)l2 == null))
                return false;
            return l1.Value == l2.Value;
        }
        #endregion

        #region Equals/HashCode

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_PrefixedTimeCode l = obj as MITEBEX_PrefixedTimeCode;
            if (l != null)
                return this.Value == l.Value;

            return false;
        }
        #endregion

        #region IComparable interface implementation
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            // Only other prefixed time codes can be compared here, and they are ordered by date,
            // ignoring prefix.
            if (!(obj is MITEBEX_PrefixedTimeCode))
                throw new MITEBEX_ArgumentException(1277L,
                                                "Cannot compare '" + obj + "' with '" + ((MITEBEX_StringCode)this) + "'");

            MITEBEX_PrefixedTimeCode refCode = ((MITEBEX_PrefixedTimeCode)obj);

            return DateTime.Compare(this.DateTimeToken, refCode.DateTimeToken);
        }

        public int CompareTo(MITEBEX_ICode other)
        {
            if (other == null)
                return 1;

            // This overload orders by the value string instead of the date; with the fixed-width
            // ticks both agree for equal prefixes.
            return string.Compare(this.Value, other.Value);
        }
        #endregion
    }
}
