/*
 * Extends the authorization list with one method for the anonymous user's authorization, taking an
 * MITEBEX_AuthorizationAction and a forceNewValue flag. Entity lookup, adding and reordering all
 * come from MITEBEX_IAuthorizationsList.
 */
using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using System.Security.Cryptography;
using FenreTix.Classes.Services;
using FenreTix.Classes.Text;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.MetaData;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    #region Interface

    [ComVisible(true)]
    public interface MITEBEX_IUsersAuthorizationsList :
        MITEBEX_IAuthorizationsList
    {

        #region Public Methods

        void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue);

        #endregion

    }

    #endregion

   
}
