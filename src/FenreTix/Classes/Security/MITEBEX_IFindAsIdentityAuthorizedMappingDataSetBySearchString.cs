/*
 * Declares two DataSet-returning overloads that take a mapping key and an
 * MITEBEX_IIdentityProfile. One of them takes a leading search string, and the two share one
 * method name.
 */
using System.Runtime.InteropServices;
using System.Data;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IFindAsIdentityAuthorizedMappingDataSetBySearchString
    {

        #region Methods

        DataSet FindAsIdentityAuthorizedMappingDataSetBySearchString(string searchString, string mappingKey, MITEBEX_IIdentityProfile identity);

        DataSet FindAsIdentityAuthorizedMappingDataSetBySearchString(string mappingKey, MITEBEX_IIdentityProfile identity);
        
        #endregion

    }

}
