using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Xml;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Security
{
	/// <summary>
	/// Security utilities
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public static class MITEBEX_SecurityUtils
    {
		/// <summary>
		/// Read operaiton
		/// </summary>
		public const String READ_OPERATION = "read";
		/// <summary>
		/// Write operation
		/// </summary>
		public const String WRITE_OPERATION = "write";
		/// <summary>
		/// The xpath of the authorization node in the web.config file
		/// </summary>
		public const String WEB_CONFIG_AUTHORIZATION_XPATH = "/configuration/system.web/authorization";
		/// <summary>
		/// Default web.config file name
		/// </summary>
		public const String WEB_CONFIG_FILE_NAME = "web.config";

		#region Identity authorization driven objects
		/// <summary>
		/// Filters an entities list by reducing it to those which has the allow authorization
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="srcList"></param>
		/// <param name="mappingKey"></param>
		/// <param name="identity"></param>
		public static List<T> FilterByIdentityAuhorization<T>(IEnumerable<T> srcList, string mappingKey, MITEBEX_IIdentityProfile identity) where T : MITEBEX_IdentityAuthorizationDrivenObject
		{
			// A null source gives null rather than an empty list.
			if (srcList == null) { return null; }

			List<T> ret = new List<T>();
			foreach (T item in srcList)
			{
				// Null items are skipped. Only an explicit Allow keeps an item, so any other
				// evaluation result filters it out.
				if (item != null && item.EvaluateAuthorization(mappingKey, identity) == MITEBEX_AuthorizationAction.Allow)
				{
					ret.Add(item);
				}
			}

			return ret;
		}
		#endregion

		#region Authorization related utilities
		/// <summary>
		/// Gets default authorization rules list
		/// </summary>
		/// <returns>Default authorization rules list</returns>
		public static List<AuthorizationRule> GetDefaultAuthorizationRules()
		{
			// The single default rule allows "*" and "?", so every user, anonymous ones included,
			// is let in.
			List<AuthorizationRule> ret = new List<AuthorizationRule>();

			AuthorizationRule arDefaultAllow = new AuthorizationRule(AuthorizationRuleAction.Allow);
			arDefaultAllow.Users.Add("*");
			arDefaultAllow.Users.Add("?");
			ret.Add(arDefaultAllow);

			return ret;
		}

		/// <summary>
		/// Set the given authorization rules to the authorization xml node, in the given web.config DOM
		/// </summary>
		/// <param name="rules">The rules to set</param>
		/// <param name="webConfigDOM">The web.config DOM which contains the authorization xml node</param>
		public static void SetAuthorizationRules(AuthorizationRule[] rules, XmlDocument webConfigDOM)
		{
			// The node is created when missing, so this overload never works on a null node.
			XmlNode authorizationNode = GetAuthorizationNode(webConfigDOM, true);
			SetAuthorizationRules(rules, webConfigDOM, authorizationNode);
		}

		/// <summary>
		/// Gets the authorization node from a web.config dom
		/// </summary>
		/// <param name="webConfigDOM">Thw web.config dom to inspect</param>
		/// <param name="ensureExistence">Ensure the autorization node existence by create it if doesn't exists</param>
		/// <returns>The authorization node if exists, null otherwise</returns>
		public static XmlNode GetAuthorizationNode(XmlDocument webConfigDOM, bool ensureExistence)
		{
			if (webConfigDOM == null){ throw new ArgumentNullException("webConfigDOM", "Cannot get the authorization node from a null DOM"); }

			//----- Find the xml authorization node
			XmlNode authorizationNode = webConfigDOM.SelectSingleNode(WEB_CONFIG_AUTHORIZATION_XPATH);

			// With ensureExistence false the result can be null and callers must check it.
			if (ensureExistence && authorizationNode==null)
			{
				authorizationNode = MITEBEX_UtilsXml.CreateXPath(webConfigDOM, WEB_CONFIG_AUTHORIZATION_XPATH);
			}

			return authorizationNode;
		}

		/// <summary>
		/// Set the given authorization rules to the authorization xml node, in the given web.config DOM and the given authorization node
		/// </summary>
		/// <param name="rules">The rules to set</param>
		/// <param name="webConfigDOM">The web.config DOM which contains the authorization xml node</param>
		/// <param name="authorizationNode">The dom authorization node</param>
		public static void SetAuthorizationRules(AuthorizationRule[] rules, XmlDocument webConfigDOM, XmlNode authorizationNode)
		{
			//--- Remove previous rules
			authorizationNode.RemoveAll();

			//--- Add new rules
			foreach (AuthorizationRule rule in rules)
			{
                // Any action other than Allow is written as a deny element.
                XmlNode n = webConfigDOM.CreateElement(rule.Action != AuthorizationRuleAction.Allow ? "deny" : "allow");

				// Empty or null user and role collections add no attribute, so a rule with neither
				// becomes a bare allow or deny element.
				if (rule.Users != null && rule.Users.Count > 0)
				{
					XmlAttribute users = webConfigDOM.CreateAttribute("users");
					// Multiple names are joined with commas, for example users="a,b".
					users.InnerText = MITEBEX_Utils.GetCSV(rule.Users, ",").ToString();
                    n.Attributes.Append(users);
				}

				if (rule.Roles != null && rule.Roles.Count > 0)
				{
					XmlAttribute roles = webConfigDOM.CreateAttribute("roles");
					roles.InnerText = MITEBEX_Utils.GetCSV(rule.Roles, ",").ToString();
                    n.Attributes.Append(roles);
				}

                authorizationNode.AppendChild(n);
            }
		}
		#endregion
    }
}
