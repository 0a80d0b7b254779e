/*
 * Declares membership operations on a System.Web.Security.MembershipProvider, which callers reach
 * through the inherited Provider property. The operations create, delete, list, update and approve
 * users. Listings come back either as MembershipUserCollection, optionally paged with an out total
 * count, or as a DataSet selected by identity profile, principal or username.
 */
using System.Data;
using System.Data.OleDb;
using System.Security.Principal;

namespace FenreTix.Classes.Membership
{
	/// <summary>
	/// Summary description for MITEBEX_IMembershipSubSystem.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IMembershipSubSystem : MITEBEX_IProviderBaseSubSystem<System.Web.Security.MembershipProvider>
	{
		System.Web.Security.MembershipUser CreateUser( string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out System.Web.Security.MembershipCreateStatus status );
		bool DeleteUserExtended( string username, bool deleteAllRelatedData );
		bool DeleteUser( string username );
		System.Web.Security.MembershipUserCollection GetAllUsers( int pageIndex, int pageSize, out int totalRecords );
		System.Web.Security.MembershipUserCollection GetAllUsers(out int totalRecords);
		System.Web.Security.MembershipUserCollection GetAllUsers();
		DataSet GetAllUsersDataSet(FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity);
		DataSet GetAllUsersDataSet( IPrincipal identity );
		DataSet GetAllUsersDataSet(string username);
		void UpdateUser(System.Web.Security.MembershipUser user);
        /// <summary>
        /// Roles come in here as one comma-separated string. The overload below takes a string
        /// array instead, and it is the only UpdateUser that returns a bool.
        /// </summary>
        void UpdateUser(string username, string email, bool isApproved, string comment, string rolesCSV);
        bool UpdateUser(string username, string password, string email, bool isApproved, string comment, string[] roles);
		bool SetUserApprovation(string username, bool isApproved);
	}
}
