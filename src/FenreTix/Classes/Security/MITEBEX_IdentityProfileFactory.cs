/*
 * Builds identity profiles from a principal, an identity or a username. Each overload unwraps one
 * level and hands off to the next, ending in the one that asks the role subsystem's provider for
 * the user's roles. At every step a null or missing input either throws, when throwOnError is
 * true, or returns null, so callers passing false must expect null.
 */
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Membership;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public static class MITEBEX_IdentityProfileFactory
    {
        public static MITEBEX_IIdentityProfile GetNewInstance(
            IPrincipal principal,
            MITEBEX_IService rolesServiceFinder,
            bool throwOnError)
        {
            if (principal == null)
            {
                if (throwOnError == true)
                {
                    throw new MITEBEX_ArgumentNullException(1332, "principal",
                        "Unable to obtain a new " + typeof(MITEBEX_IdentityProfile) +
                        " using a null principal");
                }

                return null;
            }

            // The identity may itself be null; the next overload handles that with the same
            // throw-or-null rule.
            return GetNewInstance(principal.Identity, rolesServiceFinder,
                throwOnError);
        }

        public static MITEBEX_IIdentityProfile GetNewInstance(
            IIdentity identity, MITEBEX_IService rolesServiceFinder,
                bool throwOnError)
        {
            if (identity == null)
            {
                if (throwOnError == true)
                {
                    throw new MITEBEX_ArgumentNullException(1333, 
                        "identity",
                        "Unable to obtain a new " + typeof(MITEBEX_IdentityProfile) +
                        " using a null identity");
                }

                return null;
            }

            // The name is passed on unchecked; a null or empty name is caught by the last
            // overload.
            return GetNewInstance(identity.Name, rolesServiceFinder,
                throwOnError);
        }

        public static MITEBEX_IIdentityProfile GetNewInstance(
            string username, MITEBEX_IService rolesServiceFinder,
                bool throwOnError)
        {
            if (rolesServiceFinder == null)
            {
                if (throwOnError == true)
                {
                    throw new MITEBEX_ArgumentNullException(1331, 
                        "rolesServiceFinder",
                        "Unable to obtain a new " 
                        + typeof(MITEBEX_IdentityProfile) +
                        " using an null roles service finder");
                }

                return null;
            }

            // role subsystem
            MITEBEX_RoleSubSystem rss =
                rolesServiceFinder.FindService
                <MITEBEX_RoleSubSystem>();

            // A role subsystem that the finder cannot supply is handled like the other missing
            // inputs, by throwing or returning null.
            if (rss == null)
            {
                if (throwOnError == true)
                {
                    throw new MITEBEX_Exception(1197,
                        "Unable to obtain to obtain a new " +
                        typeof(MITEBEX_IdentityProfile) +
                        ", because no service reference of type " +
                        typeof(MITEBEX_RoleSubSystem) +
                        " wsa found");
                }

                return null;
            }

            return GetNewInstance(username, rss, throwOnError);
        }

        public static MITEBEX_IIdentityProfile GetNewInstance(
            string username, MITEBEX_RoleSubSystem rss,
                bool throwOnError)
        {
            #region Checking

            // An empty or null name never yields an anonymous profile here, only an exception or
            // null.
            if (!MITEBEX_Utils.HasReadableContent(username))
            {
                if (throwOnError == true)
                {
                    throw new MITEBEX_ArgumentException(1330, 
                        "Unable to obtain a new " +
                        typeof(MITEBEX_IdentityProfile) +
                        " using an empty or null username", "username");
                }

                return null;
            }

            #endregion

            // throwOnError has no effect past this point: if the name is "?" and the provider
            // returns any role, the profile constructor throws anyway. The provider is asked with
            // the name as given, while the profile stores it trimmed.
            return new MITEBEX_IdentityProfile(username,
                rss.Provider.GetRolesForUser(username));
        }
    }
}
