using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Events;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Membership;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// Same as base class but uses a MITEBEX_IRoleSubSystem to aid retrieving Users and Roles
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ObserverNotificationRulesListHandler : MITEBEX_ObserverNotificationRulesList, MITEBEX_IFindAsDataSetByUsername
	{
		private MITEBEX_IRoleSubSystem _roleSubSystem;

		/// <summary>
		/// Constructor accepting the user for wich this list is allocated plus
		/// a MITEBEX_IRoleSubSystem that will be used as a bridge to Users And Roles
		/// Containers necessary to perform the listing
		/// </summary>
		public MITEBEX_ObserverNotificationRulesListHandler(MITEBEX_ObserverNotificationRulesList src, MITEBEX_IIdentityProfile identity, MITEBEX_IRoleSubSystem roleSubSystem)
		{
			// Initialize runs before the role subsystem is stored, so it cannot rely on
			// _roleSubSystem.
			Initialize(src, identity);
			_roleSubSystem = roleSubSystem;
		}

		#region MITEBEX_IFindAsDataSetByUsername Members

		/// <summary>
		/// Builds a temporary identity for the given user name through the role subsystem, then
		/// lists every rule with an empty search string.
		/// </summary>
		public System.Data.DataSet FindAsDataSet(string username)
		{
			// The role subsystem must also implement MITEBEX_IService or this cast throws.
			MITEBEX_IIdentityProfile identityTmp = MITEBEX_IdentityProfileFactory.GetNewInstance(username, (MITEBEX_IService)_roleSubSystem, true);
			return this.FindAsDataSetBySearchString(string.Empty, identityTmp);
		}

		#endregion
	}
}
