using System.Data;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Membership;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Xml;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    /// <summary>
    /// Property bag bound to an identity, able to query as a DataSet by username through the role
    /// subsystem.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_XmlSerializablePropertyBagHandler : MITEBEX_XmlSerializablePropertyBag,
                                                                                MITEBEX_IFindAsDataSetByUsername
    {
        private MITEBEX_IRoleSubSystem _roleSubSystem;

        /// <summary>
        /// Initializes a new instance of the <see cref="MITEBEX_XmlSerializablePropertyBagHandler"/> class.
        /// </summary>
        /// <param name="src">The source <see cref="MITEBEX_IXmlSerializablePropertyBag">bag</see>.</param>
        /// <param name="identity">The associated <see cref="MITEBEX_IIdentityProfile">identity</see>.</param>
        /// <param name="roleSubSystem">The associated <see cref="MITEBEX_IRoleSubSystem">role sub system</see>.</param>
        public MITEBEX_XmlSerializablePropertyBagHandler(MITEBEX_IXmlSerializablePropertyBag src, MITEBEX_IIdentityProfile identity, MITEBEX_IRoleSubSystem roleSubSystem)
        {
            Initialize(src, identity);
            _roleSubSystem = roleSubSystem;
        }

        #region MITEBEX_IFindAsDataSetByUsername Membri di

        /// <summary>
        /// Builds an identity profile for the username and delegates to the profile overload.
        /// </summary>
        public DataSet FindAsDataSet(
            string username
            )
        {
            // The role subsystem is cast to MITEBEX_IService; a subsystem that does not implement it
            // throws InvalidCastException.
            MITEBEX_IIdentityProfile pf = MITEBEX_IdentityProfileFactory.GetNewInstance(username, (MITEBEX_IService)_roleSubSystem, true);
            return FindAsDataSet(pf);
        }

        #endregion
    }
}
