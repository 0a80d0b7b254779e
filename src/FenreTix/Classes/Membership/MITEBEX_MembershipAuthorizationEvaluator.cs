/*
 * Filters the membership users by name and hands them to an authorization mapping for evaluation.
 * The constructor captures the membership, role and mapping subsystems, a required mapping key and
 * an optional search string. FindAuthorizedMappingDataSetBySearchString loads all users from the
 * membership subsystem and keeps those whose user name contains the search string. It wraps each
 * one in an identity profile tied to the role provider and returns the DataSet the mapping
 * produces for the mapping key.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.Security;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Membership
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_MembershipAuthorizationEvaluator
    {
        private readonly MITEBEX_IMembershipSubSystem _msss;
        private readonly MITEBEX_IRoleSubSystem _rsss;
        private readonly MITEBEX_IAuthorizationMapping _authMapp;
        public MITEBEX_IMembershipSubSystem MembershipSubSystem { get { return _msss; } }
        public MITEBEX_IRoleSubSystem RoleSubSystem { get { return _rsss; } }
        public MITEBEX_IAuthorizationMapping AuthorizationMappings { get { return _authMapp; } }

        private readonly string _mappingKey = String.Empty;

        public string MappingKey
        {
            get
            {
                return _mappingKey;
            }
        }

        private readonly string _searchString = String.Empty;
        public string SearchString
        {
            get
            {
                return _searchString;
            }
        }

        /// <summary>
        /// Each dependency is checked and stored in turn, so a failure reports the first missing
        /// argument with its own error code. Only the mapping key must have readable content; the
        /// search string is stored as given, null included.
        /// </summary>
        public MITEBEX_MembershipAuthorizationEvaluator(MITEBEX_IMembershipSubSystem m, MITEBEX_IRoleSubSystem r, MITEBEX_IAuthorizationMapping a, string mk, string searchString)
        {
            if (m == null) throw new MITEBEX_ArgumentNullException(770, "m", "Cannot generate a new MITEBEX_MembershipAuthorizationEvaluator without a valid MITEBEX_MembershipSubSystem");
            _msss = m;
            if (r == null) throw new MITEBEX_ArgumentNullException(771, "r", "Cannot generate a new MITEBEX_MembershipAuthorizationEvaluator without a valid MITEBEX_RoleSubSystem");
            _rsss = r;
            if (a == null) throw new MITEBEX_ArgumentNullException(772, "a", "Cannot generate a new MITEBEX_MembershipAuthorizationEvaluator without a valid MITEBEX_AuthorizationMapping");
            _authMapp = a;
            if (!MITEBEX_Utils.HasReadableContent(mk)) throw new MITEBEX_ArgumentException(773, "Cannot generate a new MITEBEX_MembershipAuthorizationEvaluator without a valid mapping key", "mk");
            _mappingKey = mk;
            _searchString = searchString;
        }

        public DataSet FindAuthorizedMappingDataSetBySearchString()
        {
            var users = _msss.GetAllUsers();
            var idps = new List<MITEBEX_IIdentityProfile>();
            foreach (MembershipUser u in users)
            {
                // A search string with no readable content matches every user. Otherwise matching
                // is a case-insensitive substring test, so "ann" matches both "Joanna" and "ANNE".
                if (!MITEBEX_Utils.HasReadableContent(_searchString) || u.UserName.IndexOf(_searchString, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // Each profile pairs the matched user name with the role subsystem's provider,
                    // so the mapping evaluates roles from that provider.
                    var idp = new MITEBEX_IdentityProfile(u.UserName, _rsss.Provider);
                    idps.Add(idp);
                }
            }
            return _authMapp.EvaluateAuthorizationsAsDataSet(_mappingKey, idps);
        }
    }
}
