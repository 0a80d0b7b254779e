/*
 * Declares an ordered, XML-serializable list of authorization entries keyed by an entity string.
 * It also exposes the username-based DataSet searches of
 * MITEBEX_IFindAsUsernameAuthorizedDataSetBySearchString. Entities can be added with an action
 * given as a string, an int, the enum or three flags, and can be looked up, reordered and removed.
 */
using FenreTix.Classes.Xml;
using System.Runtime.InteropServices;
using FenreTix.Classes.GenericInterfaces; 

namespace FenreTix.Classes.Security
{
    #region Interface

    [ComVisible(true)]
    public interface MITEBEX_IAuthorizationsList :
        MITEBEX_IXmlSerializableDeserializableList<MITEBEX_IAuthorization>,
        MITEBEX_IFindAsUsernameAuthorizedDataSetBySearchString
    {

        #region Properties

        MITEBEX_IAuthorization this[string entityKey] { get;}

        #endregion

        #region Methods

        void AddEntityByString(string entity, string authorizationAction);
        void AddEntityByInt(string entity, int authorizationAction);
        bool ContainsEntity(string entity);
        void AddEntity(string entity, MITEBEX_AuthorizationAction authorizationAction);
        void AddEntity(string entity, bool isAllowed, bool isDenied, bool isUnspecified);
        int IndexOfEntity(string entity);
        void MoveUpEntity(string entity);
        void MoveDownEntity(string entity);
        bool RemoveEntity(string entity);

        #endregion

    } 

    #endregion

}
