/*
 * Implements the ASP.NET MembershipProvider contract on top of the user list of a
 * MITEBEX_XmlUserStore, which is loaded lazily from the file path set in Initialize. Public
 * methods look up a MITEBEX_XmlUser, check credentials through ValidateUserInternal and password
 * rules through ValidatePassword, change the user's fields and then call Store.Save to persist the
 * whole store. Passwords pass through TransformPassword, which keeps them clear, salts and hashes
 * them, or encrypts them, depending on the configured format. Callers get back MembershipUser
 * snapshots built by CreateMembershipFromInternalUser. Initialize must run before any other member
 * because it sets the file name and every policy field.
 */
using System;
using System.Collections.Generic;
using System.Web.Security;
using System.Configuration.Provider;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.Membership
{
    [ComVisible(true)]
    public class MITEBEX_XmlMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// Combined in Initialize into the default path "~/public/config/Users.config" when no
        /// fileName setting is given.
        /// </summary>
        internal const string DefaultFileName = "Users.config";
        /// <summary>
        /// Used by Initialize in place of an empty provider name, and the description below in
        /// place of an empty description.
        /// </summary>
        internal const string DefaultProviderName = "MITEBEX_XmlMembershipProvider";
        internal const string DefaultProviderDescription = "XML Membership Provider";

        string _applicationName;
        string _fileName;
        /// <summary>
        /// Stays null until the Store property is first read, then caches the loaded store for the
        /// provider's lifetime.
        /// </summary>
        MITEBEX_XmlUserStore _store;

        /// <summary>
        /// These policy fields are set only in Initialize and are read-only through the overridden
        /// properties below.
        /// </summary>
        bool _enablePasswordReset;
        int _maxInvalidPasswordAttempts;
        int _minRequiredNonAlphanumericCharacters;
        int _minRequiredPasswordLength;
        int _passwordAttemptWindow;
        MembershipPasswordFormat _passwordFormat;
        string _passwordStrengthRegularExpression;
        bool _requiresQuestionAndAnswer;
        bool _requiresUniqueEmail;

        #region MembershipProvider Properties

        public override string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        public override bool EnablePasswordReset
        {
            get { return _enablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            // Retrieval is possible for Clear and Encrypted formats, where the original text can
            // be returned, and off for Hashed.
            get { return (_passwordFormat != MembershipPasswordFormat.Hashed); }
        }

        public override int MaxInvalidPasswordAttempts
        {
            get { return _maxInvalidPasswordAttempts; }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return _minRequiredNonAlphanumericCharacters; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return _minRequiredPasswordLength; }
        }

        public override int PasswordAttemptWindow
        {
            get { return _passwordAttemptWindow; }
        }

        public override MembershipPasswordFormat PasswordFormat
        {
            get { return _passwordFormat; }
        }

        public override string PasswordStrengthRegularExpression
        {
            get { return _passwordStrengthRegularExpression; }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get { return _requiresQuestionAndAnswer; }
        }

        public override bool RequiresUniqueEmail
        {
            get { return _requiresUniqueEmail; }
        }

        #endregion

        #region Helper Properties

        protected MITEBEX_XmlUserStore Store
        {
            get
            {
                // Loads the store on first access using _fileName, which Initialize sets, so no
                // member that reads Store should run before Initialize.
                if (_store == null)
                    _store = MITEBEX_XmlUserStore.GetStore(_fileName);

                return _store;
            }
        }

        #endregion

        #region MembershipProvider Methods

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            // An unknown user throws here, while a wrong old password or an unapproved account
            // only returns false below.
            MITEBEX_XmlUser internalUser = Store.GetUserByName(username);
            if (internalUser == null)
                throw new MITEBEX_Exception(70, "User does not exist!");

            if (ValidateUserInternal(internalUser, oldPassword))
            {
                ValidatePasswordEventArgs args = new ValidatePasswordEventArgs(username, newPassword, false);
                // Lets subscribers to ValidatingPassword veto the new password before the
                // provider's own length, symbol and pattern rules run.
                OnValidatingPassword(args);

                if (args.Cancel)
                {
                    // A subscriber's own exception is rethrown as is; otherwise a generic
                    // MembershipPasswordException is raised.
                    if (args.FailureInformation != null)
                        throw args.FailureInformation;
                    else
                        throw new MembershipPasswordException("Change password canceled due to new password validation failure.");
                }

                if (!ValidatePassword(newPassword))
                    throw new MITEBEX_ArgumentException(71, "Password doesn't meet password strength requirements!");

                // Clearing the salt makes TransformPassword create a fresh random salt when the
                // format is Hashed; for Clear and Encrypted the salt stays empty.
                internalUser.PasswordSalt = string.Empty;
                internalUser.Password = TransformPassword(newPassword, ref internalUser.PasswordSalt);
                internalUser.LastPasswordChangeDate = DateTime.Now;
                Store.Save();

                return true;
            }

            return false;
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            // No null check is needed here because ValidateUserInternal returns false for a null
            // user.
            MITEBEX_XmlUser internalUser = Store.GetUserByName(username);

            if (ValidateUserInternal(internalUser, password))
            {
                // The question and answer are stored as given, without TransformPassword, and
                // GetPassword and ResetPassword compare the answer ignoring case.
                internalUser.PasswordQuestion = newPasswordQuestion;
                internalUser.PasswordAnswer = newPasswordAnswer;
                Store.Save();

                return true;
            }

            return false;
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            // Checks run in a fixed order (name, duplicate name, duplicate email, password), and
            // the first failure sets the status and returns null without touching the store.
            if (!MITEBEX_Utils.HasReadableContent(username))
            {
                status = MembershipCreateStatus.InvalidUserName;
                return null;
            }

            // Guid.Empty is passed as the excluded key because the new user has no key yet.
            if (!IsUniqueUserName(username, Guid.Empty))
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }

            if (!IsUniqueEmail(email, Guid.Empty))
            {
                status = MembershipCreateStatus.DuplicateEmail;
                return null;
            }

            ValidatePasswordEventArgs args = new ValidatePasswordEventArgs(username, password, true);
            OnValidatingPassword(args);

            // A veto from a ValidatingPassword handler and a failed built-in rule both report
            // InvalidPassword.
            if (args.Cancel || !ValidatePassword(password))
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }

            MITEBEX_XmlUser user = new MITEBEX_XmlUser();
            // This generated key is the ProviderUserKey that GetUser(object, bool) and UpdateUser
            // later cast back to Guid.
            user.UserKey = Guid.NewGuid();
            user.UserName = username;
            user.PasswordSalt = string.Empty;
            user.Password = TransformPassword(password, ref user.PasswordSalt);
            user.Email = email;
            user.PasswordQuestion = passwordQuestion;
            user.PasswordAnswer = passwordAnswer;
            user.IsApproved = isApproved;
            user.CreationDate = DateTime.Now;
            user.LastActivityDate = DateTime.Now;
            user.LastPasswordChangeDate = DateTime.Now;
            // The user is added to the in-memory list and then the whole store is written by Save.
            Store.Users.Add(user);
            Store.Save();

            status = MembershipCreateStatus.Success;

            return CreateMembershipFromInternalUser(user);
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            // Only the record matched by GetUserByName is removed, and false is returned when none
            // is found.
            MITEBEX_XmlUser user = Store.GetUserByName(username);

            if (user != null)
            {
                Store.Users.Remove(user);
                Store.Save();
                return true;
            }

            return false;
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            List<MITEBEX_XmlUser> results = Store.Users.FindAll(
                delegate(MITEBEX_XmlUser user)
                {
                    // The static string.Equals is used, so the match ignores case and two null
                    // emails compare as equal.
                    return string.Equals(user.Email, emailToMatch, StringComparison.OrdinalIgnoreCase);
                });

            // totalRecords equals the number of matches, and every match is converted into the
            // returned collection.
            totalRecords = results.Count;
            
            return CreateMembershipCollectionFromInternalList(results);
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            List<MITEBEX_XmlUser> results = Store.Users.FindAll(
                delegate(MITEBEX_XmlUser user)
                {
                    // Unlike the email search, this is an exact case-insensitive name match, not a
                    // substring or wildcard search.
                    return user.UserName.Equals(usernameToMatch, StringComparison.OrdinalIgnoreCase);
                });

            totalRecords = results.Count;

            return CreateMembershipCollectionFromInternalList(results);
        }

        /// <summary>
        /// Returns the store's MITEBEX_XmlUser records instead of MembershipUser snapshots, for
        /// callers that need the provider-specific fields.
        /// </summary>
        public List<MITEBEX_XmlUser> FindUsersByName(string usernameToMatch)
        {
            List<MITEBEX_XmlUser> results = Store.Users.FindAll(
                delegate(MITEBEX_XmlUser user)
                {
                    return user.UserName.Equals(usernameToMatch, StringComparison.OrdinalIgnoreCase);
                });

            return results;
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            // Reports the size of the whole user list, and every user is converted into the
            // collection.
            totalRecords = Store.Users.Count;
            return CreateMembershipCollectionFromInternalList(Store.Users);
        }

        public override int GetNumberOfUsersOnline()
        {
            int count = 0;
            foreach (MITEBEX_XmlUser user in Store.Users)
            {
                // A user counts as online while the last activity plus the global window is not
                // yet in the past; with a 15-minute window, activity at 10:00 counts until 10:15.
                if (user.LastActivityDate.AddMinutes(System.Web.Security.Membership.UserIsOnlineTimeWindow) >= DateTime.Now)
                    count++;
            }
            return count;
        }

        public override string GetPassword(string username, string answer)
        {
            if (EnablePasswordRetrieval)
            {
                MITEBEX_XmlUser user = Store.GetUserByName(username);
                // The answer is checked only when RequiresQuestionAndAnswer is on; Encrypted
                // passwords are decrypted, and Clear ones are returned straight from the record.
                if (!RequiresQuestionAndAnswer || answer.SafeCastToString().Equals(user.PasswordAnswer.SafeCastToString(), StringComparison.OrdinalIgnoreCase))
                    return PasswordFormat == MembershipPasswordFormat.Encrypted ? DecryptStoredPassword(user.Password) : user.Password;
                else
                    throw new MembershipPasswordException();
            }
            else
            {
                // Reached for the Hashed format, where EnablePasswordRetrieval is false.
                throw new MITEBEX_Exception(72, "Password retrieval is not enabled!");
            }
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            // With userIsOnline set, reading a user also stamps LastActivityDate and saves the
            // store, which GetNumberOfUsersOnline then counts.
            MITEBEX_XmlUser internalUser = Store.GetUserByName(username);

            if (internalUser != null)
            {
                if (userIsOnline)
                {
                    internalUser.LastActivityDate = DateTime.Now;
                    Store.Save();
                }

                return CreateMembershipFromInternalUser(internalUser);
            }
            else
                return null;
        }

        /// <summary>
        /// Gives callers the stored record itself rather than a MembershipUser built from it.
        /// </summary>
        public MITEBEX_XmlUser GetUserInternal(string username)
        {
            return Store.GetUserByName(username);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // The key must be a boxed Guid; any other type makes the cast throw
            // InvalidCastException, and null makes it throw NullReferenceException.
            MITEBEX_XmlUser internalUser = Store.GetUserByKey((Guid)providerUserKey);

            if (internalUser != null)
            {
                if (userIsOnline)
                {
                    internalUser.LastActivityDate = DateTime.Now;
                    Store.Save();
                }

                return CreateMembershipFromInternalUser(internalUser);
            }
            else
                return null;
        }

        public override string GetUserNameByEmail(string email)
        {
            // Returns the name of whatever user GetUserByEmail finds, or null when it finds none.
            MITEBEX_XmlUser user = Store.GetUserByEmail(email);
            if (user != null)
                return user.UserName;
            else
                return null;
        }

        public override string ResetPassword(string username, string answer)
        {
            MITEBEX_XmlUser user = Store.GetUserByName(username);
            // The security answer is compared ignoring case, and a mismatch throws instead of
            // returning null.
            if (user.PasswordAnswer.Equals(answer, StringComparison.OrdinalIgnoreCase))
            {
                Byte[] key = new byte[16];
                RandomNumberGenerator rng = RandomNumberGenerator.Create();
                rng.GetBytes(key);
                // Sixteen random bytes encode to a 24-character Base64 string, which is returned
                // to the caller and also stored through TransformPassword.
                string generatedPassword = Convert.ToBase64String(key);
                user.PasswordSalt = string.Empty;
                user.Password = TransformPassword(generatedPassword, ref user.PasswordSalt);
                Store.Save();

                return generatedPassword;
            }
            else
                throw new MITEBEX_Exception(73, "Invalid answer entered!");
        }

        public override bool UnlockUser(string userName)
        {
            return true;
        }

        public override void UpdateUser(MembershipUser user)
        {
            // The MembershipUser's ProviderUserKey must be the Guid assigned in CreateUser.
            MITEBEX_XmlUser internalUser = Store.GetUserByKey((Guid)user.ProviderUserKey);

            if (internalUser == null)
                throw new ProviderException("User does not exist!");
            // The stored name is checked against all other users, excluding this user's own key.
            if (!IsUniqueUserName(internalUser.UserName, internalUser.UserKey))
                throw new MITEBEX_ArgumentException(74, "Username are not unique!");
            // The incoming email is checked against every other user, which matters only when
            // RequiresUniqueEmail is on.
            if (!IsUniqueEmail(user.Email, internalUser.UserKey))
                throw new MITEBEX_ArgumentException(1332, "Email are not unique!");

            // Only email, activity and login dates, comment and approval are copied; name,
            // password, salt and security question stay unchanged.
            internalUser.Email = user.Email;
            internalUser.LastActivityDate = user.LastActivityDate;
            internalUser.LastLoginDate = user.LastLoginDate;
            internalUser.Comment = user.Comment;
            internalUser.IsApproved = user.IsApproved;
            Store.Save();
        }

        public void UpdateUser(MITEBEX_XmlUser user, MITEBEX_IIdentityProfile identity)
        {
            // The lookup uses the key of the supplied record, so that record must already exist in
            // the store.
            MITEBEX_XmlUser internalUser = Store.GetUserByKey(user.UserKey);

            if (internalUser == null)
                throw new ProviderException("User does not exist!");
            if (!IsUniqueUserName(internalUser.UserName, internalUser.UserKey))
                throw new MITEBEX_ArgumentException(74, "Username are not unique!");
            // Unlike the MembershipUser overload, this checks the email already stored on the
            // record, before Initialize copies in the new data.
            if (!IsUniqueEmail(internalUser.Email, internalUser.UserKey))
                throw new MITEBEX_ArgumentException(1332, "Email are not unique!");
            
            internalUser.Initialize(user, identity);
            Store.Save();
        }

        public override bool ValidateUser(string username, string password)
        {
            MITEBEX_XmlUser internalUser = Store.GetUserByName(username);

            // An unknown user fails quietly with false, unlike ChangePassword which throws.
            if (internalUser == null)
                return false;

            if (ValidateUserInternal(internalUser, password))
            {
                // Login and activity dates are stamped and saved only after a successful check.
                internalUser.LastLoginDate = DateTime.Now;
                internalUser.LastActivityDate = DateTime.Now;
                Store.Save();
                return true;
            }

            return false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Turns a plain password into its stored form for the configured format; the salt is
        /// passed by ref so hashing can both read a stored salt and hand back a newly made one.
        /// </summary>
        string TransformPassword(string password, ref string salt)
        {
            string result = string.Empty;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Clear:
                    result = password;
                    break;
                case MembershipPasswordFormat.Hashed:
                    // A salt is created only when none is passed in, so checking a password reuses
                    // the user's saved salt and gives the same hash.
                    if (string.IsNullOrEmpty(salt))
                    {
                        Byte[] key = new byte[16];
                        RandomNumberGenerator rng = RandomNumberGenerator.Create();
                        rng.GetBytes(key);
                        salt = Convert.ToBase64String(key);
                    }
                    // The salt is placed before the password and the pair is SHA1-hashed into a
                    // hex string; the same password with a different salt gives a different hash.
                    result = FormsAuthentication.HashPasswordForStoringInConfigFile(salt + password, "SHA1");
                    break;
                case MembershipPasswordFormat.Encrypted:
                    // Encryption uses the base class EncryptPassword on the UTF-8 bytes and stores
                    // them as Base64; the salt is left unchanged.
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(password);
                    result = Convert.ToBase64String(EncryptPassword(buffer));
                    break;
            }

            return result;
        }

        string DecryptStoredPassword(string password)
        {
            // Reverses the Encrypted branch of TransformPassword: Base64 decode, base class
            // DecryptPassword, then UTF-8 decode.
            return System.Text.Encoding.UTF8.GetString(DecryptPassword(Convert.FromBase64String(password)));
        }

        bool IsUniqueUserName(string userName, Guid excludeKey)
        {
            bool isUnique = true;
            foreach (MITEBEX_XmlUser user in Store.Users)
            {
                // Names match ignoring case, so "Anna" and "anna" collide; the user with
                // excludeKey is skipped so a record does not clash with itself.
                if (user.UserKey.CompareTo(excludeKey) != 0 && string.Equals(user.UserName, userName, StringComparison.OrdinalIgnoreCase))
                {
                    isUnique = false;
                    break;
                }
            }
            return isUnique;
        }

        bool IsUniqueEmail(string email, Guid excludeKey)
        {
            bool isUnique = true;
            foreach (MITEBEX_XmlUser user in Store.Users)
            {
                // When RequiresUniqueEmail is off, no user matches, so every email is reported
                // unique.
                if (RequiresUniqueEmail && user.UserKey.CompareTo(excludeKey) != 0 && string.Equals(user.Email, email, StringComparison.OrdinalIgnoreCase))
                {
                    isUnique = false;
                    break;
                }
            }
            return isUnique;
        }

        /// <summary>
        /// Each test runs only when the one before it passed, and the result is true only when the
        /// length, symbol count and strength pattern all succeed.
        /// </summary>
        bool ValidatePassword(string password)
        {
            // With the default minimum of 5, "abc" fails here and the later tests never run.
            bool lengthTestResult = password.Length >= MinRequiredPasswordLength;

            // \W matches every character that is not a letter, digit or underscore; with the
            // minimum of 1, "pa$$word" has two such characters and passes.
            Regex regex = new Regex(@"\W");
            bool nonAlphanumericTestResult = false;
            
            if (lengthTestResult)
                nonAlphanumericTestResult = regex.Matches(password).Count >= MinRequiredNonAlphanumericCharacters;
            
            // The configured pattern must match somewhere in the password; a pattern that can
            // match an empty string, such as the default, yields at least one match for any
            // password.
            regex = new Regex(PasswordStrengthRegularExpression);
            bool regexTestResult = false;
            
            if (nonAlphanumericTestResult)
                regexTestResult = regex.Matches(password).Count > 0;

            return regexTestResult;
        }

        bool ValidateUserInternal(MITEBEX_XmlUser user, string password)
        {
            if (user != null)
            {
                // Encrypted passwords are compared after decrypting the stored value; other
                // formats transform the input with the user's stored salt and compare it with the
                // stored string using a case-sensitive comparison.
                if (PasswordFormat == MembershipPasswordFormat.Encrypted ? DecryptStoredPassword(user.Password) == password
                    : string.Compare(TransformPassword(password, ref user.PasswordSalt), user.Password, StringComparison.CurrentCulture) == 0)
                {
                    // A correct password still fails for an account whose IsApproved is false.
                    if (user.IsApproved)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        MembershipUser CreateMembershipFromInternalUser(MITEBEX_XmlUser user)
        {
            // Name is the provider name set by base.Initialize; the account is always reported as
            // not locked out, with DateTime.MaxValue as its last lockout date.
            return new MembershipUser(
                Name,
                user.UserName,
                user.UserKey,
                user.Email,
                user.PasswordQuestion,
                user.Comment,
                user.IsApproved,
                false,
                user.CreationDate,
                user.LastLoginDate,
                user.LastActivityDate,
                user.LastPasswordChangeDate,
                DateTime.MaxValue);
        }

        MembershipUserCollection CreateMembershipCollectionFromInternalList(List<MITEBEX_XmlUser> users)
        {
            // Keeps the order of the input list, converting each record with
            // CreateMembershipFromInternalUser.
            MembershipUserCollection collection = new MembershipUserCollection();
            
            foreach (MITEBEX_XmlUser user in users)
                collection.Add(CreateMembershipFromInternalUser(user));

            return collection;
        }

        #endregion

        #region Implmentation

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new MITEBEX_ArgumentNullException(75, "config");

            // Runs before the name and description defaults are applied, so it runs on every
            // Initialize call that has a config.
            MITEBEX_XmlProviderUtil.EnsureDataFoler();

            if (string.IsNullOrEmpty(name))
                name = DefaultProviderName;
            // An empty description is replaced before base.Initialize reads it.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", DefaultProviderDescription);
            }

            // Call base method for further initialization
            base.Initialize(name, config);

            // Each setting is read with a fallback string from GetConfigValue and then converted,
            // so text that cannot be parsed, such as "yes" for a bool, throws FormatException.
            _enablePasswordReset = Convert.ToBoolean(MITEBEX_XmlProviderUtil.GetConfigValue(config["enablePasswordReset"], bool.TrueString));
            _maxInvalidPasswordAttempts = Convert.ToInt32(MITEBEX_XmlProviderUtil.GetConfigValue(config["maxInvalidPasswordAttempts"], "5"));
            _minRequiredNonAlphanumericCharacters = Convert.ToInt32(MITEBEX_XmlProviderUtil.GetConfigValue(config["minRequiredNonAlphanumericCharacters"], "0"));
            _minRequiredPasswordLength = Convert.ToInt32(MITEBEX_XmlProviderUtil.GetConfigValue(config["minRequiredPasswordLength"], "5"));
            _passwordAttemptWindow = Convert.ToInt32(MITEBEX_XmlProviderUtil.GetConfigValue(config["passwordAttemptWindow"], "10"));
            // passwordFormat has no fallback, so a missing or unknown value makes Enum.Parse throw
            // and stops initialization.
            _passwordFormat = (MembershipPasswordFormat)Enum.Parse(typeof(MembershipPasswordFormat), config["passwordFormat"]);
            _passwordStrengthRegularExpression = Convert.ToString(MITEBEX_XmlProviderUtil.GetConfigValue(config["passwordStrengthRegularExpression"], @"[\w| !§$%&/()=\-?\*]*"));
            _requiresQuestionAndAnswer = Convert.ToBoolean(MITEBEX_XmlProviderUtil.GetConfigValue(config["requiresQuestionAndAnswer"], bool.FalseString));
            _requiresUniqueEmail = Convert.ToBoolean(MITEBEX_XmlProviderUtil.GetConfigValue(config["requiresUniqueEmail"], bool.TrueString));

            // The application name falls back to the virtual path of the hosting application.
            _applicationName = MITEBEX_XmlProviderUtil.GetConfigValue(config["applicationName"], HostingEnvironment.ApplicationVirtualPath);
            // The relative path, by default "~/public/config/Users.config", is mapped to a
            // physical path here, and the Store property opens that path on first use.
            _fileName = MITEBEX_XmlProviderUtil.MapPath(MITEBEX_XmlProviderUtil.GetConfigValue(config["fileName"], String.Format("~/public/config/{0}", DefaultFileName)));
        }
        #endregion
    }
}
