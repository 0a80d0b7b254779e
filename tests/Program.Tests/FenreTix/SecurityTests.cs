/*
 * Checks the FenreTix security pieces end to end: XML encryption with two key types, the MD5 hash
 * service, authorization sets and mappings, writing web.config authorization rules, the XML-file
 * membership provider, and the role and membership subsystems. Each membership test that uses its
 * own provider gives it a fresh file in the temp folder, named with a new GUID, so runs don't see
 * each other's users. One test instead uses the provider registered in App.config and deletes that
 * provider's file first. Role data comes from MemoryRoleProvider, a RoleProvider backed by a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using System.Web.Security;
using System.Xml;
using FenreTix.Classes.Membership;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using Xunit;

namespace Program.Tests.FenreTix
{
    public class SecurityTests
    {
        // XML encryption with Rijndael and RSA keys
        [Theory]
        [InlineData(typeof(MITEBEX_RijndaelEncryptionProvider))]
        [InlineData(typeof(MITEBEX_RSAEncryptionProvider))]
        public void EncryptionProvider_EncryptsAndDecryptsDocument(Type providerType)
        {
            // Each provider creates its own key pair, which gives the key used to encrypt and the
            // key used to decrypt. Only the node at /root/secret is replaced by EncryptedData,
            // while the open node stays readable. Decrypting restores the exact original text of
            // the document.
            var p = (MITEBEX_EncryptionProvider)Activator.CreateInstance(providerType);
            var k = p.GetNewRandomKeyPair();
            var doc = new XmlDocument();
            doc.LoadXml("<root><secret>s3cr3t</secret><open>x</open></root>");
            var e = p.GetEncryptedDom(doc, "/root/secret", k.GetEncryptionKey());
            Assert.Contains("EncryptedData", e.OuterXml);
            Assert.DoesNotContain("s3cr3t", e.OuterXml);
            Assert.Equal(doc.OuterXml, p.GetDecryptedDom(e, k.GetDecryptionKey()).OuterXml);
        }

        [Fact]
        public void Rijndael_WrongKeyDoesNotDecrypt()
        {
            var p = new MITEBEX_RijndaelEncryptionProvider();
            var doc = new XmlDocument();
            doc.LoadXml("<root>s3cr3t</root>");
            // An empty XPath is passed for the target node. Decrypting with a key from a second,
            // unrelated pair must throw.
            var e = p.GetEncryptedDom(doc, "", p.GetNewRandomKeyPair().GetEncryptionKey());
            Assert.ThrowsAny<Exception>(() => p.GetDecryptedDom(e, p.GetNewRandomKeyPair().GetDecryptionKey()));
        }

        // MD5 hash service
        [Fact]
        public void HashServiceMD5_HashesTextBytesAndFiles()
        {
            var h = new MITEBEX_HashServiceMD5(new MITEBEX_RootService());
            // GetHashedString returns the digest as lowercase hex, with two digits per byte.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", h.GetHashedString("abc"));
            // bytes and files give the decimal byte values joined without padding
            var expected = string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(new byte[] { 97, 98, 99 }).Select(b => b.ToString()));
            // Each byte is written as its decimal value with no padding or separator; for example,
            // bytes 5 and 200 give "5200", so the result has no fixed length. The file hash reads
            // the file's bytes and must match. A missing path gives null rather than an exception.
            Assert.Equal(expected, h.GetBytesHash(new byte[] { 97, 98, 99 }));
            var f = Path.GetTempFileName();
            File.WriteAllText(f, "abc");
            Assert.Equal(expected, h.GetFileHash(f));
            Assert.Null(h.GetFileHash("/nope/missing"));
        }

        // authorisation sets and mappings
        [Fact]
        public void AuthorizationSet_RoleThenUserRulesDecide()
        {
            var s = new MITEBEX_AuthorizationSet();
            s.SetRoleAuthorization("staff", MITEBEX_AuthorizationAction.Deny);
            s.SetUserAuthorization("bob", MITEBEX_AuthorizationAction.Allow);
            // A user rule wins over a role rule: a staff member with an Allow user rule is
            // allowed, while another staff member is denied by the role rule. A profile that
            // matches no rule is allowed.
            Assert.Equal(MITEBEX_AuthorizationAction.Allow, s.EvaluateAuthorization(new MITEBEX_IdentityProfile("bob", new[] { "staff" })));
            Assert.Equal(MITEBEX_AuthorizationAction.Deny, s.EvaluateAuthorization(new MITEBEX_IdentityProfile("ann", new[] { "staff" })));
            Assert.Equal(MITEBEX_AuthorizationAction.Allow, s.EvaluateAuthorization(new MITEBEX_IdentityProfile("carl", new string[0])));
            // Once anonymous users are denied, the anonymous profile is refused. A later Deny for
            // "*" still leaves the super administrator allowed.
            s.EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction.Deny, false);
            Assert.Equal(MITEBEX_AuthorizationAction.Deny, s.EvaluateAuthorization(MITEBEX_IdentityProfile.CreateAnonymousUser()));
            s.SetUserAuthorization("*", MITEBEX_AuthorizationAction.Deny);
            Assert.Equal(MITEBEX_AuthorizationAction.Allow, s.EvaluateAuthorization(MITEBEX_IdentityProfile.CreateSuperAdministrator()));
        }

        [Fact]
        public void AuthorizationMapping_RulesOnANewKey()
        {
            var m = new MITEBEX_AuthorizationMapping();
            m.DenyRoles("read", new[] { "guests" });
            m.AllowUsers("read", new[] { "gus" });
            // Rules are kept per key. For "read", the user Allow again overrides the role Deny,
            // while a key with no rules at all makes evaluation throw ArgumentException instead of
            // returning a default.
            Assert.Equal(MITEBEX_AuthorizationAction.Deny, m.EvaluateAuthorization("read", new MITEBEX_IdentityProfile("ann", "guests")));
            Assert.Equal(MITEBEX_AuthorizationAction.Allow, m.EvaluateAuthorization("read", new MITEBEX_IdentityProfile("gus", "guests")));
            Assert.ThrowsAny<ArgumentException>(() => m.EvaluateAuthorization("write", new MITEBEX_IdentityProfile("gus")));
        }

        // web.config <authorization> rules
        [Fact]
        public void SecurityUtils_WritesAuthorizationRules()
        {
            var dom = new XmlDocument();
            dom.LoadXml("<configuration/>");
            var allow = new AuthorizationRule(AuthorizationRuleAction.Allow);
            allow.Users.Add("a"); allow.Users.Add("b");
            var deny = new AuthorizationRule(AuthorizationRuleAction.Deny);
            deny.Roles.Add("x");
            // SetAuthorizationRules creates the missing system.web and authorization elements
            // under configuration, writes one element per rule, and joins several users with
            // commas.
            MITEBEX_SecurityUtils.SetAuthorizationRules(new[] { allow, deny }, dom);
            Assert.NotNull(dom.SelectSingleNode("/configuration/system.web/authorization/allow[@users='a,b']"));
            Assert.NotNull(dom.SelectSingleNode("/configuration/system.web/authorization/deny[@roles='x']"));
        }

        // XML-file membership provider, through the provider model's Initialize
        static MITEBEX_XmlMembershipProvider NewProvider(string format, string file, bool uniqueEmail = true, bool questionAndAnswer = false)
        {
            var p = new MITEBEX_XmlMembershipProvider();
            // Initialize reads its settings from the collection, as the provider model would from
            // configuration. A minRequiredPasswordLength of 1 lets the two-character test
            // passwords through the length rule, and the bool options arrive as the text True or
            // False.
            p.Initialize("xml", new NameValueCollection {
                { "passwordFormat", format }, { "fileName", file }, { "applicationName", "/" }, { "requiresQuestionAndAnswer", questionAndAnswer.ToString() },
                { "minRequiredPasswordLength", "1" }, { "requiresUniqueEmail", uniqueEmail.ToString() } });
            return p;
        }

        [Theory]
        [InlineData("Clear")]
        [InlineData("Hashed")]
        [InlineData("Encrypted")] // with the machine key of App.config
        public void XmlMembershipProvider_CreatesAndValidatesUsers(string format)
        {
            // The same scenario runs for each of the three password formats: the right password
            // validates, a wrong one is refused, and the email stays readable in the file.
            var file = Path.Combine(Path.GetTempPath(), "ft_users_" + Guid.NewGuid().ToString("N") + ".config");
            var p = NewProvider(format, file);
            MembershipCreateStatus st;
            p.CreateUser("u", "p!", "u@x.it", null, null, true, null, out st);
            Assert.Equal(MembershipCreateStatus.Success, st);
            Assert.True(p.ValidateUser("u", "p!"));
            Assert.False(p.ValidateUser("u", "bad"));
            Assert.Contains("u@x.it", File.ReadAllText(file));
            // With requiresUniqueEmail on, a second user with the same email gets DuplicateEmail.
            // The second provider has the option off and its own file, so it accepts both users.
            p.CreateUser("v", "p!", "u@x.it", null, null, true, null, out st);
            Assert.Equal(MembershipCreateStatus.DuplicateEmail, st);
            var q = NewProvider(format, file + ".2", false);
            q.CreateUser("u", "p!", "u@x.it", null, null, true, null, out st);
            q.CreateUser("v", "p!", "u@x.it", null, null, true, null, out st);
            Assert.Equal(MembershipCreateStatus.Success, st);
            // a ValidatingPassword handler that cancels refuses the new user's password
            MembershipValidatePasswordEventHandler refuse = (s, e) => e.Cancel = true;
            // A handler that cancels in ValidatingPassword turns the create into InvalidPassword.
            // The handler is removed afterwards so the later calls run without it.
            p.ValidatingPassword += refuse;
            p.CreateUser("w", "p!", "w@x.it", null, null, true, null, out st);
            Assert.Equal(MembershipCreateStatus.InvalidPassword, st);
            p.ValidatingPassword -= refuse;
            Assert.True(p.ChangePassword("u", "p!", "q!"));
            Assert.True(p.ValidateUser("u", "q!"));
            // Deleting the user, together with related data, makes the changed password fail as
            // well, because the user no longer exists.
            Assert.True(p.DeleteUser("u", true));
            Assert.False(p.ValidateUser("u", "q!"));
        }

        [Fact]
        public void XmlMembershipProvider_RequiresPasswordFormat()
        {
            // An empty configuration has no passwordFormat, and Initialize throws an
            // ArgumentException for it.
            Assert.ThrowsAny<ArgumentException>(() => new MITEBEX_XmlMembershipProvider().Initialize("x", new NameValueCollection()));
        }

        // role subsystem over a caller's RoleProvider
        [Fact]
        public void RoleSubSystem_UpdateUserRolesReplacesRoles()
        {
            var rp = new MemoryRoleProvider("a", "b", "c");
            // The user starts in role c only.
            rp.AddUsersToRoles(new[] { "u" }, new[] { "c" });
            var rs = new MITEBEX_RoleSubSystem(new MITEBEX_RootService(), rp);
            // UpdateUserRoles swaps the user's roles for the given list: c is removed, and a and b
            // are added. The provider has no role zz, and the call still succeeds. The data set
            // lists every role of the provider in three rows.
            Assert.True(rs.UpdateUserRoles("u", new[] { "a", "b", "zz" }));
            Assert.Equal(new[] { "a", "b" }, rs.GetRolesForUser("u").OrderBy(x => x));
            Assert.Equal(3, rs.GetAllRolesDataSet().Tables[0].Rows.Count);
        }

        [Fact]
        public void MembershipSubSystem_CreatesUsersThroughProvider()
        {
            var file = Path.Combine(Path.GetTempPath(), "ft_users_" + Guid.NewGuid().ToString("N") + ".config");
            var root = new MITEBEX_RootService();
            root.Attach(new MITEBEX_RoleSubSystem(root, new MemoryRoleProvider("a")));
            // the provider registered in App.config, where MembershipUser.GetPassword() and ChangePassword() find it
            File.Delete(MITEBEX_XmlProviderUtil.MapPath("~/public/config/MembershipTests.config"));
            // The provider's file was deleted beforehand, so the count starts from zero and
            // exactly one user shows after the create.
            var ms = new MITEBEX_MembershipSubSystem(root, Membership.Providers["xml"]);
            MembershipCreateStatus st;
            ms.CreateUser("w", "p!", "w@x.it", "q", "a", true, null, out st);
            Assert.Equal(MembershipCreateStatus.Success, st);
            Assert.Equal(1, ms.GetAllUsers().Count);
            // UpdateUser changes password, email, approval, comment and role list in one call; the
            // provider then accepts the new password.
            Assert.True(ms.UpdateUser("w", "p2!", "w@new.it", true, "c", new[] { "a" }));
            Assert.True(ms.Provider.ValidateUser("w", "p2!"));
            Assert.True(ms.DeleteUser("w"));
            Assert.Equal(0, ms.GetAllUsers().Count);
            // a provider that requires question and answer gives the password for the right answer alone
            var strict = NewProvider("Encrypted", file, questionAndAnswer: true);
            strict.CreateUser("s", "p!", "s@x.it", "q", "a", true, null, out st);
            // GetPassword needs the stored answer. A matches the stored a, so the answer
            // comparison ignores case, while a wrong answer throws MembershipPasswordException.
            Assert.Equal("p!", strict.GetPassword("s", "A"));
            Assert.Throws<MembershipPasswordException>(() => strict.GetPassword("s", "b"));
        }
    }

    /// <summary>The caller's role provider (the library supplies none).</summary>
    public class MemoryRoleProvider : RoleProvider
    {
        /// <summary>
        /// Maps each role name to its users. A role must be created before use, because the methods
        /// that index by role throw KeyNotFoundException for an unknown name.
        /// </summary>
        readonly Dictionary<string, HashSet<string>> _roles = new Dictionary<string, HashSet<string>>();
        public MemoryRoleProvider(params string[] roles) { foreach (var r in roles) _roles[r] = new HashSet<string>(); }
        public override string ApplicationName { get; set; }
        public override void AddUsersToRoles(string[] u, string[] r) { foreach (var x in r) foreach (var y in u) _roles[x].Add(y); }
        /// <summary>
        /// Creating a role that already exists replaces it with an empty set of users.
        /// </summary>
        public override void CreateRole(string r) { _roles[r] = new HashSet<string>(); }
        public override bool DeleteRole(string r, bool t) { return _roles.Remove(r); }
        /// <summary>
        /// Returns users whose name contains the given text, not only exact matches.
        /// </summary>
        public override string[] FindUsersInRole(string r, string u) { return _roles[r].Where(x => x.Contains(u)).ToArray(); }
        public override string[] GetAllRoles() { return _roles.Keys.ToArray(); }
        /// <summary>
        /// Scans every role for the user, so the work grows with the number of roles.
        /// </summary>
        public override string[] GetRolesForUser(string u) { return _roles.Where(k => k.Value.Contains(u)).Select(k => k.Key).ToArray(); }
        public override string[] GetUsersInRole(string r) { return _roles[r].ToArray(); }
        public override bool IsUserInRole(string u, string r) { return _roles[r].Contains(u); }
        public override void RemoveUsersFromRoles(string[] u, string[] r) { foreach (var x in r) foreach (var y in u) _roles[x].Remove(y); }
        public override bool RoleExists(string r) { return _roles.ContainsKey(r); }
    }
}
