/*
 * Declares two DataSet lookups keyed by a mapping key and a plain username string, with no
 * identity profile. The variant with a leading search string carries the BySearchString suffix.
 */
using System.Runtime.InteropServices;
using System.Data;
using System.Security.Principal;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IFindAsUsernameAuthorizedMappingDataSetBySearchString
    {
        #region Methods
         
        DataSet FindAsUsernameAuthorizedMappingDataSetBySearchString(string searchString, string mappingKey, string username);

        DataSet FindAsUsernameAuthorizedMappingDataSet(string mappingKey, string username);
        #endregion

    }

}
