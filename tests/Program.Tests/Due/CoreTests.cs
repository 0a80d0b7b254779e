/*
 * Tests that change process-wide Due_ state: the managers pool, the settings handler, registry
 * options, the executed-versions history, log4net, localisation and file storage. All of them
 * share one xUnit collection, so they run one after another instead of racing on that state. Tests
 * that change a shared value put it back in a finally block or at their end, so later tests see
 * the usual settings, pool and log threshold. The nested types at the top are small subclasses
 * that expose protected members or register a type for the tests to drive.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Due.Events;
using Due.Globalization;
using Due.Integration;
using Due.Sys;
using Due.Sys.Diagnosys;
using Due.Utils;
using Due.Windows.Forms;
using FenreTix.Classes.Xml;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.CSharp;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>Managers, settings, registry, diagnostics, logs, errors, events, localisation.</summary>
    [Collection("Due process-wide state")]
    public class CoreTests
    {
        /// <summary>
        /// Empty subclass used only as a key type in the pool; ContainsManager is checked against
        /// its full type name.
        /// </summary>
        public class PoolTestManager : Due_BaseManager { }
        public class Dto { public int X { get; set; } }
        /// <summary>
        /// Fixes the folder name and exposes the protected save and sync calls; the test expects a
        /// save under key k to produce "k.data" in WorkingFolder.
        /// </summary>
        public class Storage : Due_DoubleStorageManager<string, Dto>
        {
            protected override string GetStorageFolderName() { return "DueTestsStorage"; }
            public void Save(string key, Dto dto) { SaveToFileAndCache(key, dto); }
            public Dto Sync(string key) { return SyncDataStorage(key); }
        }
        public class Foo { }
        /// <summary>
        /// Registers Foo as the only supported type, so a lookup by any other key is expected to
        /// give null.
        /// </summary>
        public class FooFactory : Due_SimpleFactory<object> { public FooFactory() { SupportedTypes.Add(typeof(Foo)); } }

        [Fact]
        public void ManagersAreRegisteredAndLookedUp()
        {
            var m = Due_ManagersPool.AddManager(new PoolTestManager());
            try
            {
                Assert.Same(m, Due_ManagersPool.GetManager<PoolTestManager>());
                Assert.True(Due_ManagersPool.ContainsManager(typeof(PoolTestManager).FullName));
                // A second instance of the same type, added without a behaviour, is expected to be
                // rejected; the Overwrite behaviour on the next line replaces the first instance
                // instead.
                Assert.Throws<ArgumentException>(() => Due_ManagersPool.AddManager(new PoolTestManager()));
                var replacement = Due_ManagersPool.AddManager(new PoolTestManager(), Due_ManagersPoolBehaviourOnInsert.Overwrite);
                Assert.Same(replacement, Due_ManagersPool.GetManager<PoolTestManager>());
                // After the replacement is removed, no manager of this type is left, because the
                // overwrite dropped the first one.
                Due_ManagersPool.RemoveManager(replacement);
                Assert.Null(Due_ManagersPool.GetManager<PoolTestManager>());
            }
            finally { Due_ManagersPool.RemoveManager(m); }
        }

        [Fact]
        public void ManagerSettingsComeFromApplicationSettings()
        {
            Due_SettingsHandler.Initialize(new DueTestSettings());
            var maps = new Due_GoogleMapsApiManager();
            // The expected key K, and the URL ending in key=K, come from the DueTestSettings just
            // passed to Initialize.
            Assert.Equal("K", maps.ApiKey);
            Assert.EndsWith("key=K", maps.ApiUrl);
            Assert.True(maps.IsUsingApiKey);
            // A value written to the managers' collection reaches the application settings only
            // after the explicit copy, where it is expected inside the DynamicSettings property
            // bag.
            Due_SettingsHandler.CurrentSettingsForManagers["X"] = "1";
            Due_SettingsHandler.CopySettingsFromManagersCollectionToApplicationSettings();
            Assert.Equal("1", ((MITEBEX_XmlSerializablePropertyBag)Due_SettingsHandler.CurrentSettings["DynamicSettings"])["X"]);
        }

        [Fact] // no key falls back to the placeholder
        public void MapsUrlFallsBackToThePlaceholderKey()
        {
            // An empty key is expected to switch IsUsingApiKey off and make ApiSafeUrl carry the
            // placeholder key.
            Due_SettingsHandler.Initialize(new DueTestSettings { Due_Integration_Due_GoogleMapsApiManager_ApiKey = "" });
            var maps = new Due_GoogleMapsApiManager();
            Assert.False(maps.IsUsingApiKey);
            Assert.Equal("http://www.google.com/jsapi?key=YOUR_GOOGLE_MAPS_API_KEY", maps.ApiSafeUrl);
        }

        [Fact] // import of an app.config's user settings
        public void SettingsAreImportedFromAConfigFile()
        {
            Due_SettingsHandler.Initialize(new DueTestSettings());
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><userSettings><S>" +
                "<setting name=\"Due_Integration_Due_GoogleMapsApiManager_ApiKey\" serializeAs=\"String\"><value>FROMFILE</value></setting>" +
                "</S></userSettings></configuration>");
            try
            {
                // The test expects one setting loaded and one discarded, and the imported value to
                // be visible afterwards through CurrentSettingsForManagers.
                var result = Due_SettingsHandler.LoadSettingsFromFile(file, false, new System.Collections.Generic.List<string> { "DynamicSettings" });
                Assert.Equal(1, result.Loaded);
                Assert.Equal(1, result.Discarded);
                Assert.Equal("FROMFILE", Due_SettingsHandler.CurrentSettingsForManagers["Due_Integration_Due_GoogleMapsApiManager_ApiKey"]);
            }
            finally { Due_SettingsHandler.CurrentSettings.Reset(); } // the import saved the user settings
        }

        /// <summary>
        /// A TimeSpan user setting with a five-second default. It checks that a value stored as a
        /// string in the file is converted to the property's type: 00:03:00 becomes three minutes.
        /// </summary>
        public class SpanSettings : System.Configuration.ApplicationSettingsBase
        {
            [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("00:00:05")]
            public TimeSpan Span { get { return (TimeSpan)this["Span"]; } set { this["Span"] = value; } }
        }

        [Fact]
        public void SettingThatIsNotConvertibleIsImportedFromAConfigFile()
        {
            var settings = new SpanSettings();
            Due_SettingsHandler.Initialize(settings);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><userSettings><S>" +
                "<setting name=\"Span\" serializeAs=\"String\"><value>00:03:00</value></setting>" +
                "</S></userSettings></configuration>");
            // The finally block resets the setting and initialises the handler again with
            // DueTestSettings, so later tests do not run against SpanSettings.
            try
            {
                Due_SettingsHandler.LoadSettingsFromFile(file, false);
                Assert.Equal(TimeSpan.FromMinutes(3), settings.Span);
            }
            finally { settings.Reset(); Due_SettingsHandler.Initialize(new DueTestSettings()); }
        }

        [Fact]
        public void RegistryOptionsAreWrittenAndRead()
        {
            using (new MachineState())
            {
                // A value written under ZZTEST is expected to read back unchanged. A value name
                // that was never written, and the NSIS lookup under the same key, are expected to
                // give null.
                Due_SettingsUtils.SetConfigurationValueFromRegistry("ZZTEST", "server", "S1");
                Assert.Equal("S1", Due_SettingsUtils.GetConfigurationValueFromRegistry("ZZTEST", "server"));
                Assert.Null(Due_SettingsUtils.GetConfigurationValueFromRegistry("ZZTEST", "nope"));
                Assert.Null(Due_SettingsUtils.GetNSISValueFromRegistry("ZZTEST", "x"));
            }
        }

        /// <summary>
        /// Compiles a one-class assembly with the given AssemblyVersion into dir as A.dll and
        /// asserts that compilation reported no errors. It loads the assembly from that file, so
        /// its Location points into dir. Each call needs its own folder because the output name is
        /// fixed.
        /// </summary>
        private static Assembly CompileVersioned(string dir, string version)
        {
            Directory.CreateDirectory(dir);
            var options = new CompilerParameters { OutputAssembly = Path.Combine(dir, "A.dll"), GenerateExecutable = false };
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "[assembly: System.Reflection.AssemblyVersion(\"" + version + "\")] public class A {}");
            Assert.Empty(results.Errors);
            return Assembly.LoadFile(options.OutputAssembly);
        }

        [Fact]
        public void ExecutedVersionsAreRemembered()
        {
            // A fresh random folder under the temp path holds both builds.
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var a = CompileVersioned(Path.Combine(root, "1"), "1.2.3.4");
            Assert.False(Due_ReflectionUtils.IsLastExecutedVersion(a));
            Due_ReflectionUtils.SetLastExecutedVersion(a);
            // Marking the same version twice is expected to leave a single history entry, 1.2.3.4.
            Due_ReflectionUtils.SetLastExecutedVersion(a);
            Assert.True(Due_ReflectionUtils.IsLastExecutedVersion(a));
            Assert.Equal(new[] { new Version(1, 2, 3, 4) }, Due_ReflectionUtils.GetExecutedVersionsHistory(a));

            // the upgraded assembly finds the history and adds its own version
            var b = CompileVersioned(Path.Combine(root, "2"), "1.2.3.5");
            File.Copy(Due_ReflectionUtils.GetVersionsHistoryFilePath(a), Due_ReflectionUtils.GetVersionsHistoryFilePath(b));
            Assert.True(new Due_ConfigurationManager().IsNeededApplicationSettingsImport(b));
            new Due_ConfigurationManager().MarkCurrentApplicationSettingsAsImported(b);
            Assert.Equal(new[] { new Version(1, 2, 3, 4), new Version(1, 2, 3, 5) }, Due_ReflectionUtils.GetExecutedVersionsHistory(b));
            Assert.False(new Due_ConfigurationManager().IsNeededApplicationSettingsImport(b));
        }

        [Fact]
        public void DiagnosticsReportChecksAndWriteFiles()
        {
            // A check that throws is expected to leave the descriptor in the Failed state rather
            // than let the exception escape.
            var failed = new Due_DiagnosysDescriptor(null, "T", "d", (s, e) => { throw new Exception("x"); });
            Assert.Equal(Due_DiagnosysResult.Failed, failed.Result);
            var list = new Due_DiagnosysDescriptorsList { failed, new Due_DiagnosysDescriptor(null, "U", "d", (s, e) => e.Result = Due_DiagnosysResult.Succeeded) };
            // Only failed descriptors are named in FailedShortDescription: T appears and the
            // succeeded U does not.
            Assert.Contains("T", list.FailedShortDescription);
            Assert.DoesNotContain("U", list.FailedShortDescription);

            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            var descriptor = new Due_ExecutingAssemblyDescriptor(typeof(Due_BaseManager).Assembly);
            // Both generators write into the random folder. The text file must not be empty, and
            // the XML file must contain an AssemblyTitle element.
            var text = new Due_AssemblyEnvironmentInfoFileGenerator().Execute(descriptor, dir);
            Assert.True(text.Exists && text.Length > 0);
            var xml = new Due_AssemblyDescriptorDiagnosticFileGenerator().Execute(descriptor, dir);
            Assert.Contains("<AssemblyTitle>", File.ReadAllText(xml.FullName));
        }

        [Fact]
        public void StartupIsLoggedAndThresholdSet()
        {
            var log = Due_LogUtils.GetLastStartupLogLocation();
            var before = log.Exists ? File.ReadAllLines(log.FullName).Length : 0;
            // Each call is expected to append exactly one line starting with "Startup: ". The next
            // assertion also places this log in the same folder as Due.dll.
            Due_LogUtils.LogStartup();
            var lines = File.ReadAllLines(log.FullName);
            Assert.Equal(before + 1, lines.Length);
            Assert.StartsWith("Startup: ", lines.Last());
            Assert.Equal(typeof(Due_LogUtils).Assembly.Location, Path.Combine(log.DirectoryName, "Due.dll"));
            // The level set here is expected on the repository's Threshold; the threshold is put
            // back to Debug afterwards so later logging is not filtered.
            Due_LogUtils.SetLogThreshold(Due_LogLevels.Error);
            Assert.Equal(Level.Error, LogManager.GetRepository().Threshold);
            Due_LogUtils.SetLogThreshold(Due_LogLevels.Debug);
        }

        [Fact] // the error reports carry the log that the file appender keeps open
        public void LogContentIsReadFromTheFileAppender()
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // The file sits in a random folder so the test never reads an older log.
            // ActivateOptions must run before the appender can write.
            var appender = new RollingFileAppender { File = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "ZennoFen.log"), Layout = new PatternLayout("%message%newline") };
            appender.ActivateOptions();
            hierarchy.Root.AddAppender(appender);
            try
            {
                // Appending straight to the appender bypasses the loggers, so the line reaches the
                // file whatever the logger levels are.
                appender.DoAppend(new LoggingEvent(typeof(CoreTests), hierarchy, "t", Level.Error, "report me", null));
                Assert.Contains("report me", Due_LogUtils.GetLogContent());
            }
            finally { hierarchy.Root.RemoveAppender(appender); appender.Close(); }
        }

        [Fact]
        public void ErrorsAreDescribedForTheUser()
        {
            // The description is expected to label title, cause and exception as "Errore:",
            // "Causa:" and "Eccezione:", each label followed by a newline and its value.
            // ShortDescription is expected to be the title alone.
            var error = new Due_ErrorDescriptor("T", "M", null, new Exception("boom"));
            Assert.Contains("Errore:" + Environment.NewLine + "T", error.Description);
            Assert.Contains("Causa:" + Environment.NewLine + "M", error.Description);
            Assert.Contains("Eccezione:", error.Description);
            Assert.Contains("boom", error.Description);
            Assert.Equal("T", error.ShortDescription);
            var result = new Due_OperationResult { Success = false, Error = error };
            // In Advanced mode the result's text is expected to include the exception message.
            Assert.Contains("boom", result.ToString(Due_UXMode.Advanced));
        }

        [Fact]
        public void StringsFollowTheCulture()
        {
            var asm = typeof(CoreTests).Assembly;
            // The resource is found by its suffix; the provider takes the base name without
            // ".resources".
            var baseName = asm.GetManifestResourceNames().Single(n => n.EndsWith("DueStrings.resources"));
            var saved = CultureInfo.CurrentUICulture;
            Due_LocalizationManager.CurrentCulture = CultureInfo.InvariantCulture;
            var provider = new Due_ResourceFileProvider(baseName.Substring(0, baseName.Length - ".resources".Length), asm);
            Due_LocalizationManager.LocalizationProviders.Add(provider);
            try
            {
                // With the invariant culture the neutral value Hi is expected, and with it-IT the
                // value Ciao. A key missing from the resources gives back the default, "?".
                Assert.Equal("Hi", Due_LocalizationManager.GetString("Hello", "?"));
                Due_LocalizationManager.CurrentCulture = new CultureInfo("it-IT");
                Assert.Equal("Ciao", Due_LocalizationManager.GetString("Hello", "?"));
                Assert.Equal("?", Due_LocalizationManager.GetString("Nope", "?"));
            }
            finally
            {
                Due_LocalizationManager.LocalizationProviders.Remove(provider);
                Due_LocalizationManager.CurrentCulture = saved;
            }
        }

        [Fact]
        public void MemoryIsTracedWhenEnabled()
        {
            // Settings are initialised before the manager is created.
            DueTestSettings.EnsureInitialized();
            var m = new Due_MemoryTrackingManager();
            // Overwrite replaces any manager of this type already in the pool, so SafeTraceMemory
            // below goes through m.
            Due_ManagersPool.AddManager(m, Due_ManagersPoolBehaviourOnInsert.Overwrite);
            try
            {
                m.Enabled = false;
                // A disabled manager is expected to return null; once enabled, the trace text must
                // match "<text> | <digits> | ctx. d".
                Assert.Null(m.Trace("ctx", "d"));
                m.Enabled = true;
                Assert.Matches(@"^.+ \| \d+ \| ctx\. d$", m.Trace("ctx", "d").ToString());
                Assert.True(Due_MemoryTrackingManagerHandler.SafeTraceMemory("a", "b"));
            }
            finally { m.Enabled = false; Due_ManagersPool.RemoveManager(m); }
        }

        [Fact]
        public void DataIsKeptInMemoryAndFile()
        {
            var first = new Storage();
            // Reset first, so files left from earlier runs cannot satisfy the assertions.
            first.Reset();
            first.Save("k", new Dto { X = 1 });
            Assert.True(File.Exists(Path.Combine(first.WorkingFolder, "k.data")));
            // Reading through a fresh instance checks that the saved value is found outside the
            // object that wrote it.
            Assert.Equal(1, new Storage().Sync("k").X);
            first.Reset();
            // After Reset the folder is expected to be empty, and a sync of the same key to give
            // null.
            Assert.Empty(Directory.GetFiles(first.WorkingFolder));
            Assert.Null(new Storage().Sync("k"));
        }

        [Fact]
        public void FactoryAndUxManagerScaffolding()
        {
            var factory = new FooFactory();
            // Items are looked up by full type name; a second lookup is expected to return the
            // same instance.
            var foo = factory.GetItemInstanceByKey(typeof(Foo).FullName);
            Assert.IsType<Foo>(foo);
            Assert.Same(foo, factory.GetItemInstanceByKey(typeof(Foo).FullName));
            Assert.Null(factory.GetItemInstanceByKey("Nope"));

            var ux = new Due_UXManager();
            int raised = 0;
            ux.UXModeChanged += (s, e) => raised++;
            // Setting the same mode twice is expected to raise UXModeChanged only once, so the
            // event fires only when the mode actually changes.
            ux.UserExperienceMode = Due_UXMode.Advanced;
            ux.UserExperienceMode = Due_UXMode.Advanced;
            Assert.Equal(1, raised);
        }
    }
}
