/*
 * Declares role operations on a System.Web.Security.RoleProvider. They create and delete roles,
 * list all roles as an array or a DataSet, read a user's roles, and update them, with
 * UpdateUserRoles returning a bool.
 */
using System.Data.OleDb;

namespace FenreTix.Classes.Membership
{
	/// <summary>
	/// Summary description for MITEBEX_IRoleSubSystem.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IRoleSubSystem:MITEBEX_IProviderBaseSubSystem<System.Web.Security.RoleProvider>
	{
		void DeleteRole(string roleName);
		void CreateRole(string roleName);
        string[] GetRolesForUser(string username);
        System.Data.DataSet GetAllRolesDataSet();
        string[] GetAllRoles();
        bool UpdateUserRoles(string username, string[] roles);
	}
}
