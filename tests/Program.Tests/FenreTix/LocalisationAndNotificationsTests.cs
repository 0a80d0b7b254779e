/*
 * Tests the notification service, the messaging subsystem and the localisation classes through
 * small caller-side implementations defined here. OrdersNotifier raises observer notifications.
 * The service matches them against its rules and ignore lists and hands one event per matching
 * rule to its dispatchers, where RecordingDispatcher collects them. RecordingMessenger renders a
 * stored XSL template into a message body and records the rendered item and the send instead of
 * transporting them, while ContactProxy supplies a contact that answers only its e-mail address.
 * ResourceAssembly emits and saves a dynamic assembly with an embedded resources stream, which the
 * locale manager and the dynamic resources manager then read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using FenreTix.Classes.Business;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.Events;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.Messaging;
using FenreTix.Classes.Notifications;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.FenreTix
{
    /// <summary>The caller's observed object: raises one notification per call.</summary>
    public class OrdersNotifier : MITEBEX_IObserverNotificationGenerator
    {
        /// <summary>
        /// The notifications service subscribes here through StartObserving and unsubscribes
        /// through StopObserving.
        /// </summary>
        public event MITEBEX_ObserverNotificationEventHandler Notification;
        public void Raise(string eventCode, string target, MITEBEX_IIdentityProfile who)
        {
            // With no subscriber, invoking the event would throw a NullReferenceException, so
            // Raise does nothing instead. The identity may be null for an anonymous notification.
            if (Notification != null)
                Notification(this, new MITEBEX_ObserverNotification(new MITEBEX_Event(new MITEBEX_StringCode(eventCode)),
                    new MITEBEX_ObserverNotificationTarget(new MITEBEX_StringCode(target), null), who));
        }
    }

    /// <summary>The caller's dispatcher: records what it receives.</summary>
    public class RecordingDispatcher : MITEBEX_IObserverNotificationDispatcher
    {
        /// <summary>
        /// Events are kept in arrival order, which the chaining test relies on when it reads the
        /// second entry.
        /// </summary>
        public readonly List<MITEBEX_ObserverNotificationEvent> Received = new List<MITEBEX_ObserverNotificationEvent>();
        public void DispatchNotification(object sender, MITEBEX_ObserverNotificationEvent evt) { Received.Add(evt); }
    }

    /// <summary>The caller's contact: only its e-mail address is answered, every other member gives its default.</summary>
    public class ContactProxy : RealProxy
    {
        private readonly string _email;
        /// <summary>
        /// The RealProxy is built for the interface type, so any member of MITEBEX_IContact can be
        /// called on the transparent proxy without a concrete class.
        /// </summary>
        public ContactProxy(string email) : base(typeof(MITEBEX_IContact)) { _email = email; }
        public static MITEBEX_IContact Create(string email) { return (MITEBEX_IContact)new ContactProxy(email).GetTransparentProxy(); }
        /// <summary>
        /// Every call on the proxy lands here. The e-mail getter and ToString return the address,
        /// value-typed results get a default instance, and everything else, void included, gets
        /// null. For example, a bool member answers false and any other string member answers null.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Only a MethodInfo carries a return type, so any other MethodBase is treated as
            // returning void.
            var rt = call.MethodBase is MethodInfo ? ((MethodInfo)call.MethodBase).ReturnType : typeof(void);
            object ret = call.MethodName == "get_Email1Address" || call.MethodName == "ToString" ? _email
                : rt.IsValueType && rt != typeof(void) ? Activator.CreateInstance(rt) : null;
            // The reply carries no out arguments (a null array and a count of 0) and reuses the
            // call's logical context.
            return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>The caller's transport: records the messages it is asked to send.</summary>
    public class RecordingMessenger : MITEBEX_MessagingSubSystem
    {
        /// <summary>
        /// The async path adds to this list from the spooler thread, so additions there take a lock
        /// on the list.
        /// </summary>
        public readonly List<MITEBEX_Event> Sent = new List<MITEBEX_Event>();
        /// <summary>
        /// Each entry holds the recipient address, the title and the rendered body, in that order,
        /// and the tests compare it element by element.
        /// </summary>
        public readonly List<string[]> Items = new List<string[]>();
        public RecordingMessenger(MITEBEX_IDAL store, MITEBEX_IDAL templates, MITEBEX_IDAL styles)
            : base(new MITEBEX_RootService(), store, templates, styles) { }
        /// <summary>
        /// Reports the transport as ready in every case.
        /// </summary>
        public override bool CanSend { get { return true; } }
        /// <summary>
        /// Notifications are ignored, so this messenger only acts on direct SendMessage calls.
        /// </summary>
        public override void DispatchNotification(object sender, MITEBEX_ObserverNotificationEvent evt) { }
        /// <summary>
        /// The returned array becomes the message item. cc and bcc are not recorded.
        /// </summary>
        protected override object CreateMessageItem(MITEBEX_IContact recipient, List<MITEBEX_IContact> cc, List<MITEBEX_IContact> bcc, string title, string body)
        {
            var item = new[] { recipient.Email1Address, title, body };
            Items.Add(item);
            return item;
        }
        /// <summary>
        /// Locked because this runs on the spooler thread while the test thread may read Sent.
        /// </summary>
        protected override void SendMessageItemAsync(MITEBEX_Event m) { lock (Sent) Sent.Add(m); }
        protected override void SendMessageItemSync(MITEBEX_Event m) { Sent.Add(m); }
    }

    public class LocalisationAndNotificationsTests
    {
        static readonly MITEBEX_IdentityProfile SA = ServicesTests.SA;

        static MITEBEX_ObserverNotificationRule Rule(string src, string dst, string filter)
        {
            return new MITEBEX_ObserverNotificationRule(new MITEBEX_StringCode(src), new MITEBEX_StringCode(dst), filter);
        }

        // a notification from an observed object reaches the dispatchers once per matching rule
        [Fact]
        public void Notifications_RouteMatchingEventsToDispatchers()
        {
            var svc = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            // The filter Save is matched as a regex, so it also accepts AutoSaveDone below.
            var rule = Rule("orders", "mail", "Save");
            svc.Rules.Add(rule);
            var d = new RecordingDispatcher();
            svc.Dispatchers.Add(d);
            var g = new OrdersNotifier();
            svc.StartObserving(g);
            // Observing the same object a second time must not add a second subscription,
            // otherwise the single-event assertion below would see two events.
            svc.StartObserving(g);
            g.Raise("AutoSaveDone", "orders", new MITEBEX_IdentityProfile("bob"));
            var e = Assert.Single(d.Received);
            Assert.Same(rule, e.Rule);
            Assert.Equal("AutoSaveDone", e.Notification.Event.Code.Value);
            // Delete fails the filter, and customers is not the rule's source target, so neither
            // call adds an event.
            g.Raise("Delete", "orders", null);
            g.Raise("AutoSaveDone", "customers", null);
            Assert.Single(d.Received);
            // After StopObserving, the service no longer hears from this notifier.
            svc.StopObserving(g);
            g.Raise("AutoSaveDone", "orders", null);
            Assert.Single(d.Received);
        }

        [Fact]
        public void Notifications_IgnoredUsersAndRolesAreDropped()
        {
            var svc = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            svc.Rules.Add(Rule("orders", "mail", "Save"));
            var d = new RecordingDispatcher();
            svc.Dispatchers.Add(d);
            var g = new OrdersNotifier();
            svc.StartObserving(g);
            // The ignore lists are filled after observing starts. They are still applied, because
            // they are checked when each notification arrives.
            svc.IgnoredUsernames.Add("bob");
            svc.IgnoredRoles.Add("robots");
            g.Raise("Save", "orders", new MITEBEX_IdentityProfile("bob"));
            // A user is dropped when any one of its roles is ignored, even if it also has a role
            // that is not.
            g.Raise("Save", "orders", new MITEBEX_IdentityProfile("amy", new[] { "staff", "robots" }));
            Assert.Empty(d.Received);
            // A single role that is not on the ignore list lets the notification through.
            g.Raise("Save", "orders", new MITEBEX_IdentityProfile("amy", "staff"));
            Assert.Single(d.Received);
        }

        // The service as a dispatcher re-enters with the rule's destination as the new source, so rules chain
        [Fact]
        public void Notifications_ChainThroughDestinationTargets()
        {
            var svc = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            // Empty filters match every event code, so each rule passes every notification from
            // its source on.
            svc.Rules.Add(Rule("orders", "mail", ""));
            svc.Rules.Add(Rule("mail", "sms", ""));
            var d = new RecordingDispatcher();
            svc.Dispatchers.Add(d);
            // The service registers itself as a dispatcher. The mail event is fed back with mail
            // as its source, which fires the mail-to-sms rule. The sms event then finds no rule
            // with sms as its source, which ends the chain.
            svc.Dispatchers.Add(svc);
            var g = new OrdersNotifier();
            svc.StartObserving(g);
            g.Raise("Saved", "orders", null);
            // The recorder sits before the service in the dispatcher list, so it records mail
            // before the re-entry produces sms.
            Assert.Equal(new[] { "mail", "sms" }, d.Received.Select(x => x.Rule.DestinationTargetCodeString));
            Assert.Equal("mail", d.Received[1].Notification.SourceTarget.Code.Value);
        }

        [Fact]
        public void NotificationRules_ListLookupsAndEquality()
        {
            var svc = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            var src = new MITEBEX_StringCode("orders");
            var r1 = new MITEBEX_ObserverNotificationRule(src, new MITEBEX_StringCode("mail"), "^Save$");
            var r2 = Rule("orders", "log", "");
            svc.Rules.Add(r1);
            svc.Rules.Add(r2);
            // A rule equal in source, destination and filter to one already in the list is
            // rejected.
            Assert.ThrowsAny<Exception>(() => svc.Rules.Add(Rule("orders", "mail", "^Save$")));
            Assert.Same(r1, svc.GetRule(new MITEBEX_StringCode("orders"), new MITEBEX_StringCode("mail"), "^Save$"));
            // Lookup compares the filter text exactly, so ^Save$ and Save count as different
            // rules.
            Assert.Null(svc.GetRule(new MITEBEX_StringCode("orders"), new MITEBEX_StringCode("mail"), "Save"));
            // filters are matched as regexes against an event code: the empty one takes everything
            Assert.Equal(new[] { r1, r2 }, svc.Rules.GetByFilter("Save"));
            // ^Save$ anchors both ends, so AutoSave matches only the rule with the empty filter.
            Assert.Equal(new[] { r2 }, svc.Rules.GetByFilter("AutoSave"));
            Assert.Equal(new[] { r1, r2 }, svc.Rules.GetBySourceTarget(new MITEBEX_StringCode("orders")));
            Assert.Equal(new[] { r2 }, svc.Rules.GetByDestinationTarget(new MITEBEX_StringCode("log")));
            // Only the source of the given rule is used, so both orders rules are found despite
            // the other destination and filter.
            Assert.Equal(2, svc.FindBySourceTarget(Rule("orders", "x", "y")).Count);
            // IsMatch compares the whole rule, so a different destination gives false even with
            // the same source and filter.
            Assert.True(r1.IsMatch(Rule("orders", "mail", "^Save$")));
            Assert.False(r1.IsMatch(Rule("orders", "log", "^Save$")));
        }

        [Fact]
        public void Notifications_ConfigRoundTripsThroughXml()
        {
            var svc = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            svc.Rules.Add(Rule("orders", "mail", "Save"));
            svc.IgnoredUsernames.Add("bob");
            svc.IgnoredRoles.Add("robots");
            svc.FiltersProviderKey = "fp";
            var copy = new MITEBEX_NotificationsService(new MITEBEX_RootService());
            // The copy starts empty, so everything asserted below comes from the XML that
            // ToXmlNode produced.
            copy.FromXmlNode(svc.ToXmlNode());
            // The rule read back is a new object, so this relies on rules comparing by value.
            Assert.Equal(Rule("orders", "mail", "Save"), Assert.Single(copy.Rules));
            Assert.Equal(new[] { "bob" }, copy.IgnoredUsernames);
            Assert.Equal(new[] { "robots" }, copy.IgnoredRoles);
            Assert.Equal("fp", copy.FiltersProviderKey);
        }

        /// <summary>
        /// The messenger binds the two extension namespaces during the transform. i:ToString()
        /// gives the info text and k:ToUpper() the upper-cased template key, so key welcome with
        /// info "info" yields "Hi info from WELCOME". exclude-result-prefixes keeps namespace
        /// declarations off the p element, which makes the exact string comparison possible.
        /// </summary>
        const string Xsl = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:k='ext:MessageTemplateKey' xmlns:i='ext:Info' exclude-result-prefixes='k i'>"
            + "<xsl:template match='/'><p>Hi <xsl:value-of select='i:ToString()'/> from <xsl:value-of select='k:ToUpper()'/></p></xsl:template></xsl:stylesheet>";

        /// <summary>
        /// Builds a messenger over three fresh file DALs. The welcome template is stored in the
        /// templates DAL under its key, with its stylesheet written through the styles DAL. The
        /// message store comes back through the out parameter so tests can read the saved events.
        /// </summary>
        static RecordingMessenger NewMessenger(out MITEBEX_FileDAL store)
        {
            store = ServicesTests.NewDal();
            var templates = ServicesTests.NewDal();
            var styles = ServicesTests.NewDal();
            var tpl = new MITEBEX_MessageTemplate("welcome", "Welcome!", "welcome.xsl", styles);
            tpl.SetStyleSheet(Xsl, SA);
            templates.SaveData(tpl.ToXmlNode(), new MITEBEX_StringCode("welcome"), MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            return new RecordingMessenger(store, templates, styles);
        }

        // a stored template renders the body, the subclass sends it, the send is recorded
        [Fact]
        public void Messaging_RendersTemplateSendsAndRecords()
        {
            MITEBEX_FileDAL store;
            var m = NewMessenger(out store);
            var to = ContactProxy.Create("ann@example.com");
            // welcome is the template key, subj the subject and info the text read by
            // i:ToString(). The two false flags select a real send (not a simulation) and a
            // synchronous one, as the simulation and async tests show by setting them to true.
            var evt = m.SendMessage(to, null, null, "welcome", "subj", "info", false, null, SA, false);
            var sent = Assert.Single(m.Sent);
            // The returned event is the very object that was sent.
            Assert.Same(evt, sent);
            Assert.Equal(new[] { "ann@example.com", "subj", "<p>Hi info from WELCOME</p>" }, m.Items[0]);
            var saved = new MITEBEX_Event();
            // Each sent message is also saved to the store as an event under its code, with the
            // template key kept in its extended properties.
            saved.FromXmlNode(store.LoadData(evt.Code, SA));
            Assert.Equal(evt.ShortDescription, saved.ShortDescription);
            Assert.Equal("welcome", saved.ExtendedProperties["Template.Key"]);
            // Mono runs the mailto: URI as a program from PATH: one named like the right URI stands in for the mail client
            var bin = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"))).FullName;
            // The file name is the exact URI expected from these arguments, with cc and subject as
            // query parameters. The script only has a shebang line, so running it does nothing.
            File.WriteAllText(Path.Combine(bin, "mailto:ann@example.com?cc=bob@example.com&subject=hi"), "#!/bin/sh\n");
            System.Diagnostics.Process.Start("chmod", "-R +x " + bin).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepending puts this directory first on PATH. The finally block restores PATH and
            // deletes the directory even if the call throws.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            // Nothing is asserted here: the test passes as long as opening the client does not
            // throw.
            try { MITEBEX_MessagingUtils.OpenDefaultEmailClient("ann@example.com", "bob@example.com", null, "hi", null, null); }
            finally { Environment.SetEnvironmentVariable("PATH", path); Directory.Delete(bin, true); }
        }

        [Fact]
        public void Messaging_SimulationSkipsSendAndNullSubjectTakesTitle()
        {
            MITEBEX_FileDAL store;
            var m = NewMessenger(out store);
            // true at this position turns on simulation, so nothing reaches Sent, but the item is
            // still built. A null subject falls back to the template title, Welcome!.
            m.SendMessage(ContactProxy.Create("a@b.it"), null, null, "welcome", null, "info", true, null, SA, false);
            Assert.Empty(m.Sent);
            Assert.Equal("Welcome!", m.Items[0][1]);
        }

        [Fact]
        public void Messaging_AsyncModeGoesThroughSpooler()
        {
            MITEBEX_FileDAL store;
            var m = NewMessenger(out store);
            // A short spooler wait keeps the polling loop below fast.
            m.SpoolerWaitTimeMilliSeconds = 100;
            var sentEvents = 0;
            // The handler may run on the spooler thread, so the counter is incremented atomically.
            m.MessageSent += (s, e) => Interlocked.Increment(ref sentEvents);
            m.SendMessage(ContactProxy.Create("a@b.it"), null, null, "welcome", "s", "info", false, null, SA, true);
            // Right after an async SendMessage, the message counts as queued but not yet sent.
            Assert.Equal(1, m.TotalMessagesQueued);
            // Polls at most 100 times at 50 ms (about five seconds) until the sent event has fired
            // and the spooler has switched itself off.
            for (int i = 0; i < 100 && (sentEvents < 1 || m.SpoolerEnabled); i++) Thread.Sleep(50);
            Assert.Equal(1, sentEvents);
            Assert.Single(m.Sent);
            Assert.Equal(1, m.TotalMessagesSent);
            Assert.False(m.SpoolerEnabled);
        }

        [Fact]
        public void Messaging_TemplateWithoutStylesheetIsRejected()
        {
            MITEBEX_FileDAL store;
            var m = NewMessenger(out store);
            var tpl = new MITEBEX_MessageTemplate("empty", "t", "", m.MessageTemplateStylesSource);
            // This overload takes the template object instead of a key. A template with an empty
            // stylesheet name is refused with code 1249.
            var ex = Assert.Throws<MITEBEX_InvalidOperationException>(() => m.SendMessage(ContactProxy.Create("a@b.it"), null, null, tpl, "s", "i", false, null, false));
            Assert.Equal(1249, ex.Code);
            var list = new MITEBEX_MessageTemplatesList(m.MessageTemplateStylesSource) { tpl, new MITEBEX_MessageTemplate("k2", m.MessageTemplateStylesSource) };
            Assert.Same(tpl, list.GetByTemplateKey("empty"));
            // Template key lookup is case-sensitive.
            Assert.Null(list.GetByTemplateKey("EMPTY"));
        }

        // An assembly named like the caller's, with "<name>.AppRes.local.resources" embedded
        static Assembly ResourceAssembly(IDictionary<string, string> values)
        {
            // A new name on each call means every assembly is loaded fresh instead of resolving to
            // one already loaded.
            var name = "FtRes" + Guid.NewGuid().ToString("N");
            var dir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(dir);
            // Save access writes the module to dir so the assembly can be loaded back as an
            // ordinary file.
            var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            var mb = ab.DefineDynamicModule(name, name + ".dll");
            // The resource name follows the pattern the locale manager looks for, which
            // GetAssemblyBaseName confirms below.
            var w = mb.DefineResource(name + ".AppRes.local.resources", "", ResourceAttributes.Public);
            foreach (var kv in values) w.AddResource(kv.Key, kv.Value);
            ab.Save(name + ".dll");
            // Loading from the saved file gives an ordinary assembly whose manifest resources can
            // be read.
            return Assembly.LoadFrom(Path.Combine(dir, name + ".dll"));
        }

        // strings come from the assembly's AppRes.local resources
        [Fact]
        public void LocaleManager_ReadsEmbeddedStrings()
        {
            var asm = ResourceAssembly(new Dictionary<string, string> { { "Hello", "Ciao" } });
            var lm = new MITEBEX_LocaleManager(asm);
            Assert.Equal("Ciao", lm.GetLocalizedString("Hello"));
            // A missing key gives null here even though a default is passed, whereas the dynamic
            // resources manager returns the default.
            Assert.Null(lm.GetLocalizedString("Nope", "def"));
            Assert.Equal(asm.GetName().Name + ".AppRes.local", MITEBEX_LocaleManager.GetAssemblyBaseName(asm));
            // The test assembly has no such resources, so it is unusable and constructing a
            // manager over it throws.
            Assert.False(MITEBEX_LocaleManager.CanUseAssembly(typeof(LocalisationAndNotificationsTests).Assembly, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Throws<MITEBEX_LocaleManagerException>(() => new MITEBEX_LocaleManager(typeof(LocalisationAndNotificationsTests).Assembly));
        }

        [Fact]
        public void DynamicResources_SearchAcrossCachedAssemblies()
        {
            var app = ResourceAssembly(new Dictionary<string, string> { { "Hello", "Ciao" }, { "Both", "app" } });
            var lib = ResourceAssembly(new Dictionary<string, string> { { "Both", "lib" }, { "OnlyLib", "x" } });
            var drm = new MITEBEX_DynamicResourcesManager(new MITEBEX_RootService(), app, true);
            int cached = 0;
            drm.LocaleManagerCached += (s, e) => cached++;
            // A new assembly is cached and raises LocaleManagerCached. Adding it again returns
            // AlreadyCached without raising the event, hence the count of one.
            Assert.Equal(AddResourcesAssemblyResult.NewlyCached, drm.AddResourcesAssembly(lib));
            Assert.Equal(AddResourcesAssemblyResult.AlreadyCached, drm.AddResourcesAssembly(lib));
            Assert.Equal(1, cached);
            Assert.Throws<MITEBEX_DynamicResourcesManagerException>(() => drm.AddResourcesAssembly(typeof(LocalisationAndNotificationsTests).Assembly));
            // Every cached assembly holding the id answers, in order: app first, then lib. Setting
            // the first flag to true leaves only the added assembly's value.
            Assert.Equal(new object[] { "app", "lib" }, drm.GetLocalizedObject("Both", false, false).Select(r => r.ResourceObject));
            Assert.Equal(new object[] { "lib" }, drm.GetLocalizedObject("Both", true, false).Select(r => r.ResourceObject));
            Assert.Equal("x", drm.GetLocalizedString("OnlyLib"));
            Assert.Equal("d", drm.GetLocalizedString("Missing", "d"));
            // a first-hit search is cached per culture and id
            Assert.Equal("app", drm.GetLocalizedString("Both"));
            Assert.Contains(drm.CurrentCultureName + "_Both", drm.ObjectsCache.Keys);
        }

        [Fact]
        public void LocalizedStrings_PlainTextDefaultCultureAndFallback()
        {
            var ls = new MITEBEX_LocalizedStrings();
            // Text that is not XML is taken as the value for the default culture.
            ls.FromXmlString("hi", MITEBEX_EncodingXml.UTF8);
            Assert.Equal("hi", ls.DefaultCultureValue);
            var it = new MITEBEX_LocalizedStrings("it-IT", "ciao");
            it.Add("en-US", "hello");
            var node = it.ToXmlNode();
            var copy = new MITEBEX_LocalizedStrings(node, true);
            Assert.Equal("ciao", copy["it-IT"]);
            Assert.Equal("hello", copy["en-US"]);
            // the fallback is the first culture in the bag's sorted order
            Assert.Equal("hello", copy["fr-FR"]);
        }

        [Fact]
        public void CultureNames_ValidatedWithFallbackToFirst()
        {
            var l = new MITEBEX_CultureNamesList();
            l.Add("it-IT");
            l.Add(new System.Globalization.CultureInfo("en-US"));
            Assert.ThrowsAny<Exception>(() => l.Add("no such culture"));
            Assert.Equal("en-US", l.GetCultureFallBack("en-US"));
            // A supported culture maps to itself. An unsupported one falls back to the first
            // culture added, it-IT, as does the empty name below.
            Assert.Equal("it-IT", l.GetCultureFallBack("fr-FR"));
            Assert.Equal("it-IT", l.SafeGetCultureInfoFallBack("").Name);
            // An empty list has no fallback and returns null instead of throwing.
            Assert.Null(new MITEBEX_CultureNamesList().GetCultureInfoFallBack("en-US"));
        }

        [Fact]
        public void GlobalizationService_SupportedCulturesRoundTrip()
        {
            var g = new MITEBEX_GlobalizationService(new MITEBEX_RootService());
            // After Reset, en-US is the current culture and, as the round trip shows, the only
            // supported culture.
            g.Reset();
            Assert.Equal("en-US", g.RFC1766CultureName);
            ((MITEBEX_CultureNamesList)g.SupportedCultures).Add("it-IT");
            var node = g.ToXmlNode();
            var copy = new MITEBEX_GlobalizationService(new MITEBEX_RootService());
            copy.Reset();
            // Reading the XML replaces the copy's supported cultures with both names, in their
            // saved order.
            copy.FromXmlNode(node);
            Assert.Equal(new[] { "en-US", "it-IT" }, copy.SupportedCultures.Cast<string>());
            ((MITEBEX_CultureNamesList)g.SupportedCultures).Clear();
            // A configuration with no supported cultures is refused with code 0x504.
            var ex = Assert.Throws<MITEBEX_InvalidOperationException>(() => copy.FromXmlNode(g.ToXmlNode()));
            Assert.Equal(0x504, ex.Code);
        }
    }
}
