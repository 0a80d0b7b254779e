/*
 * Holds one membership account as public fields so it can be stored as plain data. It fills those
 * fields either from another instance of itself or from a System.Web.Security.MembershipUser.
 * Copying from its own type transfers every field, while copying from a MembershipUser carries
 * only what that type exposes. Both paths reject a bad source before assigning anything, so a
 * failed call leaves the instance unchanged.
 */
using System;
using System.Xml.Serialization;
using FenreTix.Classes.Codes;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Membership
{
    /// <summary>
    /// Implements the initialize contract once per source type, so callers pick the overload by the
    /// kind of user they hold; COM clients can also see the class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_XmlUser : MITEBEX_Initialize<MITEBEX_XmlUser>,
                               MITEBEX_Initialize<System.Web.Security.MembershipUser>
    {
        #region Instance Data
        /// <summary>
        /// A fresh instance has an empty key and empty strings, and CreationDate is its
        /// construction time; MinValue dates stand for events that have not happened until a copy
        /// overwrites them.
        /// </summary>
        public Guid   UserKey         = Guid.Empty            ;
        public string UserName        = String.Empty          ;
        public string Password        = String.Empty          ;
        public string PasswordSalt    = String.Empty          ;
        public string Email           = String.Empty          ;
        public string AuthCode        = String.Empty          ;
        public DateTime CreationDate         = DateTime.Now;
        public DateTime LastActivityDate     = DateTime.MinValue;
        public DateTime LastLoginDate        = DateTime.MinValue;
        public DateTime LastPasswordChangeDate = DateTime.MinValue;
        public string PasswordQuestion = String.Empty          ;
        public string PasswordAnswer   = String.Empty          ;
        public string Comment          = String.Empty          ;
        public bool IsApproved                                 ;
        public bool EmailConfirmed                             ;

        public MITEBEX_StringCode ContactCode;
        #endregion Instance Data

        #region Protocol
        /// <summary>
        /// Makes this instance a field-by-field copy of the given user, including password, salt,
        /// answer, auth code and the email confirmation flag.
        /// </summary>
        public void Initialize(MITEBEX_XmlUser user,
                               MITEBEX_IIdentityProfile identity)
        {
            // The message names MembershipUser even though this overload takes an MITEBEX_XmlUser.
            if (user == null)
                throw new MITEBEX_ArgumentNullException(1334, "user",
                    "Cannot initialize using a null user " + typeof(System.Web.Security.MembershipUser) + " instance");
            
            UserKey               = user.UserKey              ;
            UserName              = user.UserName             ;
            Password              = user.Password             ;
            PasswordSalt          = user.PasswordSalt         ;
            Email                 = user.Email                ;
            CreationDate          = user.CreationDate         ;
            LastActivityDate      = user.LastActivityDate     ;
            LastLoginDate         = user.LastLoginDate        ;
            LastPasswordChangeDate= user.LastPasswordChangeDate;
            PasswordQuestion      = user.PasswordQuestion     ;
            PasswordAnswer        = user.PasswordAnswer       ;
            Comment               = user.Comment              ;
            ContactCode           = user.ContactCode          ;
            IsApproved            = user.IsApproved           ;
            AuthCode              = user.AuthCode             ;
            EmailConfirmed        = user.EmailConfirmed       ;

        }

        /// <summary>
        /// Copies only the properties MembershipUser exposes. Password, PasswordSalt,
        /// PasswordAnswer, AuthCode, ContactCode and EmailConfirmed are not assigned, so they keep
        /// the values this instance already had.
        /// </summary>
        public void Initialize(System.Web.Security.MembershipUser user,
                               MITEBEX_IIdentityProfile identity)
        {
            if (user == null)
                throw new MITEBEX_ArgumentNullException(1335, "user",
                    "Cannot initialize using a null " + typeof(System.Web.Security.MembershipUser) + " instance");

            // The is test also fails for a null ProviderUserKey, so a user with no key, or with an
            // integer key such as 5, throws error 1336 and no field changes.
            if (!(user.ProviderUserKey is Guid))
                throw new MITEBEX_ArgumentException(1336, "user",
                    "Cannot initialize using a " + typeof(System.Web.Security.MembershipUser) + 
                    " instance having a ProviderUserKey that's not a " + typeof(Guid));

            // The cast cannot fail here, because the test above has confirmed a boxed Guid.
            UserKey               = (Guid) user.ProviderUserKey;
            UserName              = user.UserName             ;
            Email                 = user.Email                ;
            CreationDate          = user.CreationDate         ;
            LastActivityDate      = user.LastActivityDate     ;
            LastLoginDate         = user.LastLoginDate        ;
            // MembershipUser names this property LastPasswordChangedDate, which maps onto
            // LastPasswordChangeDate.
            LastPasswordChangeDate= user.LastPasswordChangedDate;
            PasswordQuestion      = user.PasswordQuestion     ;
            Comment               = user.Comment              ;
            IsApproved            = user.IsApproved           ;
        }

        #endregion Protocol
    }
}
