/*
 * Wraps an ASP.NET MembershipProvider and RoleProvider in service subsystems that add guards and
 * combined operations on top of the providers. A generic base class holds the provider, rejects
 * null, and derives a display name from the provider type. The membership subsystem finds the role
 * subsystem through FindService in its constructor, so the role subsystem must already be
 * reachable when the membership subsystem is built. Full user updates change the membership
 * fields, optionally change the password, save the user, and then rebuild the user's role
 * memberships through the role subsystem.
 */
using System.Runtime.InteropServices;
using System.Data;
using System;
using System.Configuration.Provider;
using System.Web.Security;
using System.Security.Principal;
using System.Web;
using FenreTix.Classes.Services;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Membership
{
    [ComVisible(true)]
    public class MITEBEX_MembershipSubSystem : MITEBEX_ProviderBaseSubSystem<MembershipProvider>, MITEBEX_IMembershipSubSystem
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; used for role lookups in the
        /// users DataSet and for role rewrites in UpdateUser.
        /// </summary>
        private readonly MITEBEX_RoleSubSystem _rsss;

        public MITEBEX_MembershipSubSystem(MITEBEX_IService o, MembershipProvider p)
            : base(o, p)
        {
            _rsss = FindService<MITEBEX_RoleSubSystem>();

            if (_rsss == null)
                throw new MITEBEX_InvalidOperationException(774L, "Cannot allocate a " + GetType() + ", since a " + typeof(MITEBEX_RoleSubSystem) + " was not found");
        }

        #region MITEBEX_IMembershipSubSystem Members

        /// <summary>
        /// Returns false only when the provider returns a null collection; zero matches still
        /// return true. A page size of Int32.MaxValue fetches every match in one page, and each
        /// match is saved separately.
        /// </summary>
        public bool SetUserApprovation(string username, bool isApproved)
        {
            int totalRecords = 0;

            MembershipUserCollection users = Provider.FindUsersByName(username, 0, Int32.MaxValue, out totalRecords);
            if (users == null) return false;
            foreach (MembershipUser user in users)
            {
                user.IsApproved = isApproved;
                Provider.UpdateUser(user);
            }
            return true;
        }

        public MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            return Provider.CreateUser(username, password, email, passwordQuestion, passwordAnswer, isApproved, providerUserKey, out status);
        }

        /// <summary>
        /// The guard uses an exact, case-sensitive string comparison, so a null username passes it
        /// and goes straight to the provider.
        /// </summary>
        public bool DeleteUserExtended(string username, bool deleteAllRelatedData)
        {
            if (MITEBEX_IdentityProfile.UsernameSA.Equals(username))
                throw new MITEBEX_ArgumentException(775L, "Cannot delete the " + username + " username");

            return Provider.DeleteUser(username, deleteAllRelatedData);
        }
        /// <summary>
        /// Same guard as DeleteUserExtended, but the provider is always asked to delete related
        /// data too.
        /// </summary>
        public bool DeleteUser(string username)
        {
            if (MITEBEX_IdentityProfile.UsernameSA.Equals(username))
                throw new MITEBEX_ArgumentException(776L, "Cannot delete the " + username + " username");
            return Provider.DeleteUser(username, true);
        }

        public MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            return Provider.GetAllUsers(pageIndex, pageSize, out totalRecords);
        }

        /// <summary>
        /// totalRecords comes from the provider, so it can be larger than the at most 1500 users
        /// returned in the first page.
        /// </summary>
        public MembershipUserCollection GetAllUsers(out int totalRecords)
        {
            // max 1500 users
            return Provider.GetAllUsers(0, 1500, out totalRecords);
        }

        public MembershipUserCollection GetAllUsers()
        {
            int totalRecords;
            // max 1500 users
            MembershipUserCollection c = Provider.GetAllUsers(0, 1500, out totalRecords);
            return c;
        }
        /// <summary>
        /// returns a result set containing username, email, isApproved, authCode, emailConfirmed, comment, rolesCSV, canEdit, canDelete
        /// </summary>
        public DataSet GetAllUsersDataSet(string username)
        {
            MITEBEX_IIdentityProfile id = MITEBEX_IdentityProfileFactory.GetNewInstance(username, this, true);
            return GetAllUsersDataSet(id);
        }

        /// <summary>
        /// returns a result set containing username, email, isApproved, authCode, emailConfirmed, comment, rolesCSV, canEdit, canDelete
        /// </summary>
        public DataSet GetAllUsersDataSet(IPrincipal identity)
        {
            MITEBEX_IIdentityProfile id = MITEBEX_IdentityProfileFactory.GetNewInstance(identity, this, true);
            return GetAllUsersDataSet(id);
        }
        /// <summary>
        /// returns a result set containing username, email, isApproved, authCode, emailConfirmed, comment, rolesCSV, canEdit, canDelete
        /// </summary>
        public DataSet GetAllUsersDataSet(MITEBEX_IIdentityProfile identity)
        {
            // The caller's identity is needed later to clear canEdit and canDelete on the caller's
            // own row.
            if (identity == null)
                throw new MITEBEX_ArgumentNullException(1342L, "identity", "Cannot get the users dataset using a null identity");

            DataSet ds = new DataSet("usersDS");
            DataTable dtab = new DataTable("usersTable");

            dtab.Columns.Add("username", typeof(string));
            dtab.Columns.Add("email", typeof(string));
            dtab.Columns.Add("isApproved", typeof(bool));
            dtab.Columns.Add("authCode", typeof(string));
            dtab.Columns.Add("emailConfirmed", typeof(bool));
            dtab.Columns.Add("comment", typeof(string));
            dtab.Columns.Add("rolesCSV", typeof(string));
            dtab.Columns.Add("canEdit", typeof(bool));
            dtab.Columns.Add("canDelete", typeof(bool));

            MembershipUserCollection c = GetAllUsers();

            // When there are no users, the table is never added, so callers get a DataSet with
            // zero tables rather than an empty table.
            if (c == null || c.Count == 0) return ds;

            // The provider is cast to MITEBEX_XmlMembershipProvider because only that type exposes
            // GetUserInternal. Any other MembershipProvider makes this throw InvalidCastException.
            MITEBEX_XmlMembershipProvider mp = (MITEBEX_XmlMembershipProvider)Provider;

            foreach (MembershipUser u in c)
            {
                // Users the XML store cannot resolve are skipped, so the row count can be smaller
                // than the provider's user count.
                if (u == null) continue;

                MITEBEX_XmlUser xu = mp.GetUserInternal(u.UserName);

                if (xu == null) continue;

                DataRow dr = dtab.NewRow();

                dr["username"] = xu.UserName;
                dr["email"] = xu.Email;

                dr["isApproved"] = xu.IsApproved;
                dr["authCode"] = xu.AuthCode;
                dr["emailConfirmed"] = xu.EmailConfirmed;
                dr["comment"] = xu.Comment;

                string[] roles = _rsss.GetRolesForUser(xu.UserName);
                // Roles are flattened into one comma-separated string to fit the single rolesCSV
                // column.
                dr["rolesCSV"] = MITEBEX_Utils.GetCSV<string>(roles);

                // Both flags use the same rule: false for the SA account and for the caller's own
                // account. For example, when the caller is "bob", bob's row and the SA row get
                // false and every other row gets true.
                dr["canEdit"] = (xu.UserName != MITEBEX_IdentityProfile.UsernameSA) && (u.UserName != identity.Username);
                dr["canDelete"] = (xu.UserName != MITEBEX_IdentityProfile.UsernameSA) && (u.UserName != identity.Username);

                dtab.Rows.Add(dr);
            }
            ds.Tables.Add(dtab);

            return ds;
        }

        public void UpdateUser(MembershipUser user)
        {
            Provider.UpdateUser(user);
        }

        /// <summary>
        /// updates the membership and role for the specified username
        /// </summary>
        public void UpdateUser(string username,
            string email,
            bool isApproved,
            string comment,
            string rolesCSV)
        {
            // Role names are split on commas and trimmed. string.Empty is passed as the password,
            // and the other overload only touches the password when HasReadableContent accepts it.
            string[] roles = MITEBEX_Utils.SplitForTrimmedContents(rolesCSV, new char[] { ',' });

            UpdateUser(username, string.Empty, email, isApproved, comment, roles);
        }

        /// <summary>
        /// updates the membership and role for the specified username
        /// returns true if the password has been changed
        /// </summary>
        public bool UpdateUser(string username, string password,
            string email,
            bool isApproved,
            string comment,
            string[] roles)
        {

            bool passwordChanged = false;

            // Passing false means the lookup does not mark the user as online. For an unknown
            // username GetUser returns null, and the next line then throws NullReferenceException.
            MembershipUser user = Provider.GetUser(username, false);

            user.IsApproved = isApproved;
            user.Comment = comment;
            user.Email = email;

            if (MITEBEX_Utils.HasReadableContent(password))
            {
                // ChangePassword needs the current password, so it is read first. This requires
                // the provider to allow password retrieval. When the new password equals the
                // current one, nothing is changed and passwordChanged stays false.
                string pwdNow = user.GetPassword();
                if (pwdNow != password)
                {
                    passwordChanged = user.ChangePassword(pwdNow, password);
                }
            }

            // The user is saved after the password step and before the role rewrite, so the
            // membership fields are stored even when UpdateUserRoles later fails.
            UpdateUser(user);

            // The result is ignored because UpdateUserRoles always returns true.
            _rsss.UpdateUserRoles(username, roles);

            return passwordChanged;
        }

        #endregion
    }

    [ComVisible(true)]
    public class MITEBEX_ProviderBaseSubSystem<T> : MITEBEX_Service, MITEBEX_IProviderBaseSubSystem<T>
        where T : ProviderBase
    {
        private readonly T _provider;

        public T Provider
        {
            get { return _provider; }
        }

        public MITEBEX_ProviderBaseSubSystem(MITEBEX_IService owner, T provider)
            : base(owner)
        {


            // Checked here so that Provider is non-null for every derived subsystem, and the
            // derived methods call it without their own checks.
            if (provider == null)
                throw new MITEBEX_ArgumentNullException(777L, "provider", "Cannot allocate a membership subsystem without a valid " + typeof(T).FullName + " provider");

            _provider = provider;
        }


        #region MITEBEX_IHasName_Get Members

        public override string Name
        {
            // For example, a subsystem over a MembershipProvider is named "MembershipProvider
            // subsystem".
            get { return typeof(T).Name + " subsystem"; }
        }

        #endregion

    }

    [ComVisible(true)]
    public class MITEBEX_RoleSubSystem : MITEBEX_ProviderBaseSubSystem<RoleProvider>, MITEBEX_IRoleSubSystem
    {

        #region MITEBEX_IRoleSubSystem Members

        public MITEBEX_RoleSubSystem(MITEBEX_IService o, RoleProvider p)
            : base(o, p)
        {
        }

        public void DeleteRole(string roleName)
        {
            // The administrators role is protected the same way as the SA user, with an exact,
            // case-sensitive comparison. Passing true asks the provider to refuse deleting a role
            // that still has members.
            if (MITEBEX_IdentityProfile.RoleAdministrators.Equals(roleName))
                throw new MITEBEX_ArgumentException(778L, "Cannot delete the " + roleName + " role");

            Provider.DeleteRole(roleName, true);
        }

        public void CreateRole(string roleName)
        {
            Provider.CreateRole(roleName);
        }

        public string[] GetRolesForUser(string username)
        {
            return Provider.GetRolesForUser(username);
        }

        public string[] GetAllRoles()
        {
            return Provider.GetAllRoles();
        }

        public DataSet GetAllRolesDataSet()
        {
            string[] roles = GetAllRoles();

            DataSet ds = new DataSet("rolesDS");
            DataTable dtab = new DataTable("rolesTable");

            dtab.Columns.Add("roleName", typeof(string));

            // An empty role list still produces a DataSet with one table and zero rows, unlike the
            // users DataSet, which leaves out its table when there are no users.
            foreach (string roleName in roles)
            {
                DataRow dr = dtab.NewRow();

                dr["roleName"] = roleName;

                dtab.Rows.Add(dr);
            }
            ds.Tables.Add(dtab);

            return ds;
        }

        /// <summary>
        /// Replaces all of the user's roles instead of computing a difference. First the user is
        /// removed from each role it currently holds, one role at a time, then added to each
        /// requested role that exists. Role names that do not exist are silently skipped. For
        /// example, a user in A and B with roles {B, C} and no role C ends up only in B.
        /// </summary>
        public bool UpdateUserRoles(string username, string[] roles)
        {
            string[] usernames = new string[] { username };

            // remove from all roles
            string[] all = Provider.GetAllRoles();
            for (int i = 0; i < all.Length; i++)
            {
                string role = all[i];
                // Checking membership first means RemoveUsersFromRoles is only called for roles
                // the user actually holds.
                if (Provider.IsUserInRole(username, role))
                {
                    Provider.RemoveUsersFromRoles(usernames, new string[] { role });
                }
            }

            //then add to the specified roles
            all = roles;
            for (int i = 0; i < all.Length; i++)
            {
                string role = all[i];
                // RoleExists filters out unknown names, so a stale or misspelled role in rolesCSV
                // does not stop the remaining roles from being added.
                if (Provider.RoleExists(role))
                {
                    Provider.AddUsersToRoles(usernames, new string[] { role });
                }
            }

            return true;
        }
        #endregion
    }
}
