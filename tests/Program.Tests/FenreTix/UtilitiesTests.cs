/*
 * Checks assorted utility classes: event and command records that round-trip through XML, a
 * process driver and manager that keep their launch settings across serialization, current-user
 * registry access, reflection and assembly-cache lookups, an object-to-DataSet adapter, a
 * two-entry LRU cache, name=value argument parsing, a sequence processor with events, image
 * fitting, web string helpers, HTTP fetches against a local listener, a wake-on-LAN packet and
 * coded exceptions. The tests share no state except the registry and the network. Several of them
 * start /bin/sh and /bin/echo and open a random local port, so they need a Unix-like host with
 * those programs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using FenreTix.Classes.Application;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.DesignPatterns.Command;
using FenreTix.Classes.Diagnostics;
using FenreTix.Classes.Events;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.SequenceProcessor;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Web;
using FenreTix.Classes.Windows;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.FenreTix
{
    public class GridRow
    {
        /// <summary>
        /// Only Name carries this attribute; DataAdapter_BuildsTables expects Name to become a
        /// column and Hidden not to.
        /// </summary>
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        public string Name { get; set; }
        public int Hidden { get; set; }
    }

    public class UtilitiesTests
    {
        // event records round-trip through XML
        [Fact]
        public void Event_RoundTripsThroughXml()
        {
            var e = new MITEBEX_Event("s", "d");
            e.ExtendedProperties["k"] = "v";
            var e2 = new MITEBEX_Event();
            // Serializes to a UTF-8 XML string and reads it back into a blank event; the Code
            // compared below is the one e got at construction.
            e2.FromXmlString(e.ToXmlString(MITEBEX_EncodingXml.UTF8), MITEBEX_EncodingXml.UTF8);
            Assert.Equal("s", e2.ShortDescription);
            Assert.Equal("d", e2.Description);
            Assert.Equal("v", e2.ExtendedProperties["k"]);
            Assert.Equal(e.Code.Value, e2.Code.Value);
        }

        // process driver
        [Fact]
        public void ProcessDriver_StartsAndReportsExit()
        {
            var d = new MITEBEX_ProcessDriver();
            // Runs through /bin/sh -c so the child exits with a known status, 3, which ExitCode
            // reports after WaitForExit.
            d.Setup("e", "echo", "/bin/sh", "-c \"exit 3\"", false);
            var p = d.Start();
            p.WaitForExit();
            Assert.Equal(3, d.ExitCode);
            Assert.Equal("e", d.Name);
            var copy = new MITEBEX_ProcessDriver();
            // The node carries name, description and the launch settings; the copy later starts
            // the same command and also exits with 3.
            copy.FromXmlNode(d.ToXmlNode());
            Assert.Equal("e", copy.Name);
            Assert.Equal("echo", copy.Description);
            var pm = new MITEBEX_ProcessesManager { d };
            var pm2 = new MITEBEX_ProcessesManager();
            // A manager serializes the drivers it holds; the rebuilt one holds exactly one, named
            // "e".
            pm2.FromXmlNode(pm.ToXmlNode());
            Assert.Equal("e", Assert.Single(pm2).Name);
            // the copy launches the same command line
            copy.Start().WaitForExit();
            Assert.Equal(3, copy.ExitCode);
            var bad = new MITEBEX_ProcessDriver();
            bad.Setup("x", "x", "/no/such/program");
            // Starting a program that doesn't exist throws rather than returning a process.
            Assert.ThrowsAny<Exception>(() => bad.Start());
        }

        [Fact]
        public void ProcessDriver_RedirectionAndEncodingSurviveXml()
        {
            // Redirecting standard output requires UseShellExecute false; UTF-8 is set so the
            // copy's encoding can be checked.
            var psi = new ProcessStartInfo("/bin/echo", "hi") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
            var d = new MITEBEX_ProcessDriver();
            // CopyAllPropertiesToInnerReference takes the settings from psi; the asserts below
            // show the redirection and encoding survive the XML round trip.
            d.Setup("o", "out", psi, MITEBEX_ProcessDriver.SetupBehaviour.CopyAllPropertiesToInnerReference, true);
            var copy = new MITEBEX_ProcessDriver();
            copy.FromXmlNode(d.ToXmlNode());
            copy.Start();
            // Trim drops the newline that echo appends.
            Assert.Equal("hi", copy.StandardOutput.ReadToEnd().Trim());
            Assert.Equal(System.Text.Encoding.UTF8.WebName, copy.StandardOutput.CurrentEncoding.WebName);
        }

        // registry helper (Mono keeps HKCU under ~/.mono/registry)
        [Fact]
        public void RegistryHelper_AddReadRemoveCurrentUser()
        {
            // A GUID suffix keeps runs from colliding with each other or with existing keys.
            var key = "SOFTWARE\\FenTest" + Guid.NewGuid().ToString("N");
            MITEBEX_RegistryHelper.AddCurrentUserEntry(key, "k", "v");
            Assert.Equal("v", MITEBEX_RegistryHelper.GetCurrentUserEntryValue(key, "k"));
            MITEBEX_RegistryHelper.RemoveCurrentUserEntry(key, "k");
            // Reading a removed value yields null rather than throwing.
            Assert.Null(MITEBEX_RegistryHelper.GetCurrentUserEntryValue(key, "k"));
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(key);
        }

        // reflection, enum flags, namespaces, assembly cache
        [Fact]
        public void Reflection_Helpers()
        {
            Assert.True(MITEBEX_UtilsReflection.IsTypeDerivedFromType(typeof(MITEBEX_FileDAL), typeof(MITEBEX_DAL)));
            Assert.False(MITEBEX_UtilsReflection.IsTypeDerivedFromType(typeof(MITEBEX_DAL), typeof(MITEBEX_FileDAL)));
            // Read (1) is inside ReadWrite (3), but not the other way round.
            Assert.True(MITEBEX_EnumFlagsSetHelper.IsAInB(FileAccess.Read, FileAccess.ReadWrite));
            Assert.False(MITEBEX_EnumFlagsSetHelper.IsAInB(FileAccess.ReadWrite, FileAccess.Read));
            // Drops the last dot-separated segment: "A.B.C" gives "A.B".
            Assert.Equal("A.B", MITEBEX_NameSpacesHelper.getNameSpaceDaFullName("A.B.C"));
            var cache = new MITEBEX_DynamicAssembliesCache(new MITEBEX_RootService());
            cache.CacheAssembly(typeof(Uri).Assembly);
            // Caching the assembly that holds Uri is enough for a lookup by full name.
            Assert.Equal(typeof(Uri), cache.GetType("System.Uri", false));
            var fired = 0;
            cache.AssemblyCached += (s, e) => fired++;
            // Caching by file path raises AssemblyCached; the handler was added after the first
            // CacheAssembly, so only this call is counted.
            cache.CacheAssembly(typeof(MITEBEX_DAL).Assembly.Location);
            Assert.Equal(1, fired);
            // an assembly whose types can't be read is skipped, and the search goes on in the next one
            var broken = AppDomain.CurrentDomain.DefineDynamicAssembly(new System.Reflection.AssemblyName("Broken"), System.Reflection.Emit.AssemblyBuilderAccess.Run);
            broken.DefineDynamicModule("Broken").DefineType("Broken.T");
            cache.CacheAssembly(broken);
            cache.CacheAssembly(typeof(UtilitiesTests).Assembly);
            Assert.Equal(typeof(UtilitiesTests), cache.GetTypeFromCachedAssemblies(typeof(UtilitiesTests).FullName, false));
            // Only checked to be a strict subclass of MITEBEX_DAL from that assembly, not which
            // one.
            Assert.True(MITEBEX_UtilsReflection.FindImplementorClassInAssembly(typeof(MITEBEX_DAL).Assembly, typeof(MITEBEX_DAL)).IsSubclassOf(typeof(MITEBEX_DAL)));
        }

        // object-to-DataSet adapter
        [Fact]
        public void DataAdapter_BuildsTables()
        {
            var a = new MITEBEX_DataAdapter();
            // Two key/value pairs become one table with one row each.
            Assert.Equal(2, a.GetDataSet(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }).Tables[0].Rows.Count);
            var t = a.GetDataTable(new[] { new GridRow { Name = "n", Hidden = 1 } });
            Assert.Equal("n", t.Rows[0]["Name"]);
            Assert.False(t.Columns.Contains("Hidden"));
            // A sequence of plain doubles becomes a table whose first column holds each value: 1.5
            // is in row 0, column 0.
            Assert.Equal(1.5, a.GetDataTable(new[] { 1.5 }).Rows[0][0]);
        }

        // LRU cache
        [Fact]
        public void Cache_EvictsLeastRecentlyUsed()
        {
            // Capacity 2. Reading key 1 with TryGetValue counts as a use, so adding 3 evicts key
            // 2, the least recently used; keys 1 and 3 remain and the cache is full.
            var c = new MITEBEX_Cache<int, string>(2);
            c.Add(1, "a"); c.Add(2, "b");
            string v;
            Assert.True(c.TryGetValue(1, out v));
            c.Add(3, "c");
            Assert.False(c.ContainsKey(2));
            Assert.True(c.ContainsKey(1));
            Assert.Equal(2, c.Count);
            Assert.True(c.IsFull);
        }

        // name=value arguments
        [Fact]
        public void Arguments_ParsedTyped()
        {
            // "flag" has no '=' and "x=1=2" has two, so neither is kept and Arguments holds only
            // port and debug; a name that isn't there gives the default passed in.
            var a = new MITEBEX_ApplicationArgumentsProcessor(new[] { "port=80", "debug=true", "flag", "x=1=2" });
            Assert.Equal(80, a.GetArgumentValue_Int32("port", 0));
            Assert.True(a.GetArgumentValue_Boolean("debug", false));
            Assert.Equal(2, a.Arguments.Count);
            Assert.Equal("d", a.GetArgumentValue_String("flag", "d"));
            // A repeated name throws at construction.
            Assert.ThrowsAny<Exception>(() => new MITEBEX_ApplicationArgumentsProcessor(new[] { "a=1", "a=2" }));
        }

        // sequence processor
        [Fact]
        public void SequenceProcessor_RunsFunctionWithEvents()
        {
            var sp = new MITEBEX_SequenceProcessor_Double();
            int started = 0, items = 0, finished = 0;
            sp.ProcessingSequenceStarted += (s, e) => started++;
            sp.ProcessingItemFinished += (s, e) => items++;
            sp.ProcessingSequenceFinished += (s, e) => finished++;
            // The function gets the source, the result list and the index, appends its own output
            // and returns 0; 1, 2, 3 doubled give 2, 4, 6.
            var r = sp.ProcessSequence(new[] { 1.0, 2, 3 }, (src, res, i) => { res.Add(src[i] * 2); return 0; });
            Assert.Equal(new[] { 2.0, 4, 6 }, r);
            // Events fire once at the start, once per item (three here) and once at the end.
            Assert.Equal(new[] { 1, 3, 1 }, new[] { started, items, finished });
            Assert.False(sp.IsWorking);
            // the function passed to one call is not kept for the calls without one
            Assert.Null(sp.OuterProcessingFunction);
            // An empty input sequence throws.
            Assert.ThrowsAny<Exception>(() => new MITEBEX_SequenceProcessor_Double().ProcessSequence(new double[0], (a, b, i) => 0));
        }

        // letterboxed resampling and image bytes
        [Fact]
        public void HelperDrawing_FitsAndLetterboxes()
        {
            // Fitting 400x200 into 100x100 keeps the 2:1 ratio: the scale 100/400 = 0.25 gives
            // 100x50.
            Assert.Equal(new System.Drawing.Size(100, 50), global::FenreTix.Classes.Drawing.MITEBEX_HelperDrawing.FitTargetInSource(new System.Drawing.Size(400, 200), new System.Drawing.Size(100, 100)));
            using (var src = new System.Drawing.Bitmap(400, 200))
            {
                using (var g = System.Drawing.Graphics.FromImage(src)) g.Clear(System.Drawing.Color.Red);
                // White fills the part of the 100x100 target that the 100x50 fitted picture
                // leaves; pixel (50,10) is expected white and (50,50) red.
                var r = global::FenreTix.Classes.Drawing.MITEBEX_HelperDrawing.ResampleImageToFitToNewSize(src, System.Drawing.Color.White, new System.Drawing.Size(100, 100));
                Assert.Equal(System.Drawing.Color.White.ToArgb(), r.GetPixel(50, 10).ToArgb());
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), r.GetPixel(50, 50).ToArgb());
                var png = global::FenreTix.Classes.Drawing.MITEBEX_HelperDrawing.ToBytes(r, System.Drawing.Imaging.ImageFormat.Png);
                // A PNG file starts with 0x89 followed by the letters PNG, so these four bytes
                // show that the requested format was written.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            }
        }

        // URL, e-mail and IP helpers; URL builder
        [Fact]
        public void WebStrings_AndUrlBuilder()
        {
            Assert.True(MITEBEX_UtilsWeb.checkEmail("a@b.it"));
            Assert.False(MITEBEX_UtilsWeb.checkEmail("a@"));
            Assert.True(MITEBEX_UtilsWeb.checkIP("10.1.1.1"));
            // 300 is outside the 0-255 range of an IPv4 octet.
            Assert.False(MITEBEX_UtilsWeb.checkIP("300.1.1.1"));
            // For host a.b.example.com the expected subdomain is "a.b", the labels before
            // example.com.
            Assert.Equal("a.b", MITEBEX_UtilsWeb.GetSubDomain(new Uri("http://a.b.example.com")));
            // Appends '&' to a URL that already has a query and '?' to one without, so a
            // name=value pair can follow directly.
            Assert.Equal("page?a=1&", MITEBEX_UtilsWeb.addTokenizersToURL("page?a=1"));
            Assert.Equal("page?", MITEBEX_UtilsWeb.addTokenizersToURL("page"));
            var u = new MITEBEX_UrlBuilder("http://h/p.aspx");
            u["x"] = "1";
            // Setting a value through the indexer adds it as the query string.
            Assert.Contains("?x=1", u.ToString());
        }

        // fetch and status against a local listener; wake-on-LAN packet
        [Fact]
        public void WebFetch_LocalListenerAndMagicPacket()
        {
            // Random.Next(20000) gives 0-19999, so the port falls in 20000-39999, which lowers the
            // chance of a clash.
            var port = 20000 + new Random().Next(20000);
            var url = "http://127.0.0.1:" + port + "/";
            using (var l = new HttpListener())
            {
                l.Prefixes.Add(url);
                l.Start();
                var th = new Thread(() =>
                {
                    // Answers exactly two requests, one for GetUriContent and one for HttpStatus;
                    // IsBackground lets the process end if a request never comes.
                    for (int i = 0; i < 2; i++)
                    {
                        var ctx = l.GetContext();
                        var b = System.Text.Encoding.UTF8.GetBytes("ok");
                        ctx.Response.OutputStream.Write(b, 0, b.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true };
                th.Start();
                Assert.Equal("ok", MITEBEX_UtilsWeb.GetUriContent(new Uri(url)));
                Assert.Equal(HttpStatusCode.OK, MITEBEX_UtilsWeb.HttpStatus(url));
            }
            var p = new MITEBEX_MagicPacket("01:23:45:67:89:ab").Packet;
            // Six 0xFF bytes, then the 6-byte MAC 16 times: 6 + 96 = 102 bytes, the last copy
            // starting at offset 96.
            Assert.Equal(102, p.Length);
            Assert.True(p.Take(6).All(b => b == 0xFF));
            Assert.Equal(new byte[] { 1, 0x23, 0x45, 0x67, 0x89, 0xAB }, p.Skip(96).ToArray());
            // A MAC that can't be parsed gives -1 rather than an exception.
            Assert.Equal(-1, MITEBEX_WakeOnLan.WakeUp("zz"));
            bool lanUp = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
            // The check is expected to match whether any non-loopback interface is up, so the test
            // holds on and off a network.
            Assert.Equal(lanUp, MITEBEX_InternetCS.verificaConnessioneInternet());
        }

        // coded exceptions
        [Fact]
        public void Exceptions_CarryCode()
        {
            var e = new MITEBEX_InvalidOperationException(5, "Busy");
            // The code is put in front of the message as [ErrorCode=n].
            Assert.Equal("[ErrorCode=5] Busy", e.Message);
            Assert.Equal(5, e.Code);
        }

        // parametric command round trip
        [Fact]
        public void ParametricCommand_RoundTrips()
        {
            var c = new MITEBEX_ParametricCommand { Name = "run", Code = new MITEBEX_StringCode("c1") };
            c.Parameters.Add("p");
            // c2 starts with a different code, "x", so reading "c1" back shows that FromXmlNode
            // replaces it.
            var c2 = new MITEBEX_ParametricCommand { Code = new MITEBEX_StringCode("x") };
            c2.FromXmlNode(c.ToXmlNode());
            Assert.Equal("run", c2.Name);
            Assert.Equal("c1", c2.Code.Value);
            Assert.Equal("p", c2.Parameters[0]);
        }
    }
}
