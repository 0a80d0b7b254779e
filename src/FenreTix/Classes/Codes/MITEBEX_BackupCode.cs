/*
 * Models a code whose value is an item code's value, a '.' and a backup token, and splits such
 * strings back into those two parts. Both public constructors pass through Initialize. Initialize
 * validates the parts, stores them and builds the joined string once in _lazyValue, which Value
 * returns. The string constructor splits at the last '.', so any dots stay in the item part.
 * GetToken uses the same last-dot rule without building an object, and also rejects a trailing
 * dot.
 */
using System;
using System.Runtime.Serialization;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Codes {

    /// <summary>
    /// represents a code which value is concatenation of a name and a backup token
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_BackupCode : MITEBEX_StringCode, MITEBEX_IBackupCode {

        public MITEBEX_BackupCode(String backupCode)
            : base() {

            if (!MITEBEX_Utils.HasReadableContent(backupCode)) {
                throw new MITEBEX_ArgumentNullException(5671265, "backupCode", "Cannot set an invalid InternalCode");
            }

            // Splitting at the last dot: for "a.b.123" the index is 3, giving item "a.b" and token
            // "123".
            int lastConcatenationCharIndex = backupCode.LastIndexOf(BACKUP_CONCATENATION_CHAR);

            if (lastConcatenationCharIndex < 0) {
                throw new MITEBEX_ArgumentException(5671445, "The given backup code doesn't contains a valid splitter '" + BACKUP_CONCATENATION_CHAR + "'", "backupCode");
            }

            MITEBEX_StringCode itemCode = new MITEBEX_StringCode(backupCode.Substring(0, lastConcatenationCharIndex));
            // If the string ends with the dot this token is empty, and it is left to Initialize's
            // checks.
            String backupToken = backupCode.Substring(lastConcatenationCharIndex + 1);

            this.Initialize(itemCode, backupToken);
        }

        MITEBEX_ICode _itemCode;
        String _backupToken;

        public MITEBEX_BackupCode(MITEBEX_ICode itemCode, String backupToken)
            : base() {

            this.Initialize(itemCode, backupToken);
        }

        private void Initialize(MITEBEX_ICode itemCode, String backupToken) {

            if (itemCode == null) {
                throw new MITEBEX_ArgumentNullException(1268, "itemCode", "Cannot set an invalid InternalCode");
            }

            _itemCode = itemCode;

            if (!MITEBEX_Utils.HasReadableContent(backupToken)) {
                throw new MITEBEX_ArgumentException(1269, "Cannot set an invalid BackupToken", "backupToken");
            }

            // Banning the dot in the token keeps parsing consistent: item "x" with token "1.2"
            // would produce "x.1.2", which parses back as item "x.1" and token "2".
            if (backupToken.Contains(BACKUP_CONCATENATION_CHAR.ToString())) {
                throw new MITEBEX_ArgumentException(1269, "Cannot set " + this.GetType() + " using a backupToken containing the BACKUP_CONCATENATION_CHAR ('" + BACKUP_CONCATENATION_CHAR + "'). This would generate syntax incoherences in backup codes parsing", "backupToken");
            }
            _backupToken = backupToken;

            // Value returns this stored string rather than joining the parts again on each read.
            _lazyValue = _itemCode.Value + BACKUP_CONCATENATION_CHAR + backupToken;
        }

        public MITEBEX_BackupCode(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        public MITEBEX_ICode ItemCode {
            get { return _itemCode; }
        }

        public String BackupToken {
            get { return _backupToken; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("The code value")]
        public override String Value {
            get {
                return _lazyValue;
            }
            set {
                // The value can only come from the constructors; any assignment throws.
                throw new MITEBEX_InvalidOperationException(1270, "Cannot set the value of a " + this.GetType());
            }
        }

        public const Char BACKUP_CONCATENATION_CHAR = '.';

        public static String GetToken(String backupCode) {

            if (!MITEBEX_Utils.HasReadableContent(backupCode)) {
                throw new MITEBEX_ArgumentException(1321, "Cannot return the backup token of an invalid backup code string", "backupCode");
            }

            int lastConcatenationCharIndex = backupCode.LastIndexOf(BACKUP_CONCATENATION_CHAR);

            if (lastConcatenationCharIndex < 0) {
                throw new MITEBEX_ArgumentException(1322, "Cannot find the BACKUP_CONCATENATION_CHAR ('" + BACKUP_CONCATENATION_CHAR + "') inside the given code '" + backupCode + "'", "backupCode");
            }
            else if (lastConcatenationCharIndex == backupCode.Length - 1) {
                throw new MITEBEX_ArgumentException(1322, "The BACKUP_CONCATENATION_CHAR ('" + BACKUP_CONCATENATION_CHAR + "') must not be at the end of the given backup code ('" + backupCode + "')", "backupCode");
            }
            else {
                return backupCode.Substring(lastConcatenationCharIndex + 1);
            }

        }
    }
}
