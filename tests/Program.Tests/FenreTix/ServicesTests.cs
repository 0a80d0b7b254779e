/*
 * Exercises the service tree and the subsystems built on it: attaching, finding and detaching
 * services, a system core that reads its settings from a file DAL and loads the plugins listed
 * there, plugin connect failures, repeating timers, a push-once repository and XML scripting with
 * an event log. NewDal and NewCore build the fixtures. NewCore writes a core config and a
 * repository config into a fresh temporary-folder DAL, then initializes a new core from the code
 * "core", so a plugin the config lists finds its own config in the same DAL. SA is the identity
 * passed to the saves, initialization, connects and script runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Events;
using FenreTix.Classes.Plugins;
using FenreTix.Classes.Scheduling;
using FenreTix.Classes.Scripting;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.SharedRepository;
using FenreTix.Classes.SystemCore;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.FenreTix
{
    /// <summary>The caller's scripting provider: one "echo" command.</summary>
    public class EchoScripts : MITEBEX_IHasXmlScriptingCapabilities
    {
        /// <summary>
        /// Counts how often the echo handler ran; the scripting test expects 1 after a single
        /// &lt;echo/&gt; node.
        /// </summary>
        public int Calls;
        public SortedList<string, MITEBEX_ScriptNodeCommandHandler> GetXmlScriptingHandlers()
        {
            // Handlers are keyed by element name; the lambda ignores its three arguments and only
            // bumps Calls.
            return new SortedList<string, MITEBEX_ScriptNodeCommandHandler> { { "echo", (i, n, l) => Calls++ } };
        }
    }

    /// <summary>A caller's plugin that fails to connect.</summary>
    public class BrokenPlugin : MITEBEX_Plugin
    {
        public BrokenPlugin(MITEBEX_IPluginsHost h, string c) : base(h, c) { }
        /// <summary>
        /// Throwing here makes Connect fail; Plugin_ConnectAttachesSubsystem expects that to
        /// surface as a MITEBEX_ServiceException with code 1174.
        /// </summary>
        protected override void ExecuteConnect(MITEBEX_IIdentityProfile identity) { throw new InvalidOperationException("boom"); }
    }

    public class ServicesTests
    {
        internal static readonly MITEBEX_IdentityProfile SA = MITEBEX_IdentityProfile.CreateSuperAdministrator();

        internal static MITEBEX_FileDAL NewDal()
        {
            // A fresh folder per call keeps the tests from seeing each other's saved items; format
            // "N" gives 32 hex digits with no dashes.
            var d = Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            // CodeType is MITEBEX_StringCode, matching the codes NewCore saves under.
            return new MITEBEX_FileDAL(new MITEBEX_RootService(), d, MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath)
            { ItemFileExtension = ".xml", BackupFileExtension = ".bak", CodeType = typeof(MITEBEX_StringCode) };
        }

        // A core whose config (saved in a file DAL under "core") names the given plugins
        internal static MITEBEX_ClientSystemCore NewCore(params Type[] plugins)
        {
            var dal = NewDal();
            // The config starts from a default core serialized with ToXmlNode, so it already has
            // the productName and plugins elements selected next; SelectSingleNode returns null
            // when nothing matches, and the following InnerText or AppendChild would then throw.
            var cfg = new MITEBEX_ClientSystemCore(typeof(ServicesTests).Assembly).ToXmlNode();
            cfg.SelectSingleNode("productName").InnerText = "Demo";
            var list = cfg.SelectSingleNode("plugins");
            foreach (var p in plugins)
            {
                var e = list.OwnerDocument.CreateElement("plugin");
                // typeof(void) acts as a marker: it writes the unresolvable name "No.Such, Type"
                // in place of a real assembly-qualified name, which
                // SystemCore_UnknownPluginTypeFails relies on; the key is the type's short name.
                e.InnerXml = "<key>" + p.Name + "</key><assemblyQualifiedName>" + (p == typeof(void) ? "No.Such, Type" : p.AssemblyQualifiedName) + "</assemblyQualifiedName>";
                list.AppendChild(e);
            }
            // the subsystems that plugins attach keep their config in the core's DAL too
            dal.SaveData(new MITEBEX_SharedRepositoryService(new MITEBEX_RootService()).ToXmlNode(), new MITEBEX_StringCode("MITEBEX_SharedRepositoryService"), MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            // The core config goes in under the code "core", the same code passed to Initialize
            // below.
            dal.SaveData(cfg, new MITEBEX_StringCode("core"), MITEBEX_DataSourceSaveMode.AllowOverwrite, SA);
            // A second core, not the one serialized above, is initialized, so its settings come
            // only from the saved XML.
            var core = new MITEBEX_ClientSystemCore(typeof(ServicesTests).Assembly);
            core.Initialize(new MITEBEX_StringCode("core"), dal, SA);
            return core;
        }

        // service tree
        [Fact]
        public void ServiceTree_AttachFindDetach()
        {
            var root = new MITEBEX_RootService();
            var t = new MITEBEX_TimerSubSystem(root) { Code = new MITEBEX_StringCode("timers") };
            root.Attach(t);
            // The same service is found three ways: by generic type, by code value and by a Type
            // object.
            Assert.Same(t, root.FindService<MITEBEX_TimerSubSystem>());
            Assert.Same(t, root.FindService("timers"));
            Assert.Same(t, root.FindService(typeof(MITEBEX_TimerSubSystem)));
            // a method descriptor needs the method too, not the identifier alone
            var byMethod = new MITEBEX_ServiceSubSystemMethodDescriptor { ServiceIdentifierType = MITEBEX_ServiceSubSystemIdentifierType.CodeValue, ServiceIdentifier = "timers", MethodName = "NoSuchMethod" };
            Assert.False(byMethod.Match(t));
            root.Detach(t);
            // After Detach, a lookup by code gives null rather than throwing.
            Assert.Null(root.FindService("timers"));
        }

        // system core loads the plugins named in its config
        [Fact]
        public void SystemCore_LoadsConfiguredPlugins()
        {
            var core = NewCore(typeof(MITEBEX_SharedRepositoryServicePlugin));
            Assert.NotNull(core.FindService<MITEBEX_SharedRepositoryService>());
            // Only checked to be non-negative, since the exact value depends on timing.
            Assert.True(core.Uptime >= TimeSpan.Zero);
            // Comes from the productName element NewCore wrote into the saved config.
            Assert.Equal("Demo", core.ProductName);
        }

        [Fact]
        public void SystemCore_UnknownPluginTypeFails()
        {
            // The config names "No.Such, Type"; initialization is expected to fail rather than
            // skip the entry.
            Assert.Throws<MITEBEX_ServiceException>(() => NewCore(typeof(void)));
        }

        // plugins connect their subsystem to the host
        [Fact]
        public void Plugin_ConnectAttachesSubsystem()
        {
            // This config lists no plugins, so the repository service found afterwards can only
            // come from the Connect call.
            var core = NewCore();
            new MITEBEX_SharedRepositoryServicePlugin(core, "shr").Connect(SA);
            Assert.NotNull(core.FindService<MITEBEX_SharedRepositoryService>());
            var e = Assert.Throws<MITEBEX_ServiceException>(() => new BrokenPlugin(core, "b").Connect(SA));
            Assert.Equal(1174, e.Code);
        }

        // timers
        [Fact]
        public void TimerSubSystem_RunsCallbacks()
        {
            var t = new MITEBEX_TimerSubSystem(new MITEBEX_RootService());
            int n = 0; object state = null;
            t.AddTimer("k", TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(30), s => { state = s; Interlocked.Increment(ref n); });
            int m = 0;
            // A throwing callback is added before a counting one; m reaching 3 shows that the
            // exception does not stop the later callbacks for the same key.
            t.AddCallback("k", s => { throw new Exception("skipped"); });
            t.AddCallback("k", s => Interlocked.Increment(ref m));
            // Polls every 50 ms for at most 100 rounds, about 5 seconds, and stops once both
            // counters reach 3.
            for (int i = 0; i < 100 && (n < 3 || m < 3); i++) Thread.Sleep(50);
            Assert.True(n >= 3, "n=" + n);
            Assert.True(m >= 3, "m=" + m);
            // The state each callback receives is the timer subsystem itself.
            Assert.Same(t, state);
            Assert.True(t.ExistsTimer("k"));
            // A callback needs an existing key, and a timer key can't be added twice.
            Assert.ThrowsAny<Exception>(() => t.AddCallback("nokey", s => { }));
            Assert.ThrowsAny<Exception>(() => t.AddTimer("k", TimeSpan.Zero, TimeSpan.FromSeconds(1)));
        }

        // shared repository
        [Fact]
        public void SharedRepository_PushPopOnce()
        {
            var r = new MITEBEX_SharedRepositoryService(new MITEBEX_RootService());
            var o = new object();
            r.Push("a", o);
            Assert.Equal(new[] { "a" }, r.GetKeys());
            // Each key holds one object: a second Push under "a" fails, Pop removes the entry so a
            // second Pop fails, and a null value is refused.
            Assert.ThrowsAny<Exception>(() => r.Push("a", o));
            Assert.Same(o, r.Pop("a"));
            Assert.ThrowsAny<Exception>(() => r.Pop("a"));
            Assert.ThrowsAny<Exception>(() => r.Push("b", null));
        }

        // XML scripting
        [Fact]
        public void Scripting_RunsBoundCommandsAndLogs()
        {
            var s = new MITEBEX_ScriptingSubSystem(new MITEBEX_RootService());
            var echo = new EchoScripts();
            s.SubscribeScriptingCapabilities(echo);
            var d = new XmlDocument();
            // <zzz/> has no handler, so only <echo/> runs; the script is still expected to
            // complete and log.
            d.LoadXml("<commandsGroup name='g'><echo/><zzz/></commandsGroup>");
            var log = new MITEBEX_EventsList();
            s.ExecuteXmlScript(SA, d.DocumentElement, log);
            Assert.Equal(1, echo.Calls);
            // Six events for one group of two commands; the first records the group being found
            // and the last its end.
            Assert.Equal(6, log.Count);
            Assert.Equal("Found command commandsGroup", log[0].ShortDescription);
            Assert.Equal("End executing commands group", log[5].ShortDescription);
            // Subscribing the same provider a second time throws.
            Assert.ThrowsAny<Exception>(() => s.SubscribeScriptingCapabilities(echo));
        }
    }
}
