/*
 * Declares two DataSet lookups that take both a username string and an MITEBEX_IIdentityProfile.
 * The form without a search string has its own name rather than being an overload.
 */
using System.Runtime.InteropServices;
using System.Data;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IFindAsUsernameAuthorizedDataSetBySearchString
    {

        #region Methods

        DataSet FindAsUsernameAuthorizedDataSetBySearchString(string searchString, string username, MITEBEX_IIdentityProfile identity); 

        DataSet FindAsUsernameAuthorizedDataSet(string username, MITEBEX_IIdentityProfile identity);
        
        #endregion

    }


}
