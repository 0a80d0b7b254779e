/*
 * Tests network helpers against LocalHttp, a small HTTP server on a free loopback port that
 * answers every request through a handler the caller supplies. The facts drive probes, web and UDP
 * helpers, redirect handling, the downloader and the upgrade server proxy manager. Probes raise
 * Executed from a timer, and the facts collect those results in a BlockingCollection, waiting up
 * to five seconds per result. A port taken from FreePort and released has no listener, and the
 * facts use it wherever a server must be unreachable. UpgradeServerProxyTests uses the
 * WebServicesStandIn fixture and joins the process-wide collection.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Due.Net;
using Due.Sys;
using Due.UpgradeServer.Proxy;
using Due.Utils;
using Due.Web;
using Program.Tests.WebServices;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>A local HTTP server for one test: answers every request through the given handler.</summary>
    public sealed class LocalHttp : IDisposable
    {
        /// <summary>
        /// Listens only on Url; Dispose closes it, which also ends the accept loop.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Chosen once at construction by FreePort, so Url stays the same for the server's
        /// lifetime.
        /// </summary>
        public readonly int Port = FreePort();
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        public LocalHttp(Action<HttpListenerContext> handler)
        {
            // The listener is started before the loop so that requests sent right after
            // construction are accepted.
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The accept loop runs on a pool thread: GetContext blocks until a request comes, and
            // it throws once the listener is closed, which returns from the loop.
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = _listener.GetContext(); } catch { return; }
                    // Handler errors are swallowed so one bad request cannot stop the loop; the
                    // response is then closed, sending whatever status the handler set.
                    try { handler(c); } catch { }
                    try { c.Response.Close(); } catch { }
                }
            });
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick any free loopback port; the listener is stopped at once so
            // the caller can bind that port or leave it closed.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose() { _listener.Close(); }
    }

    /// <summary>Probes, web helpers, download, upgrade server proxy manager.</summary>
    public class NetTests
    {
        /// <summary>
        /// Subscribes before starting so the first tick is not missed, waits up to 5000 ms for one
        /// result, and stops the probe even if the wait fails.
        /// </summary>
        private static Due_ProbeResult FirstResult(Due_TimerBaseProbe probe)
        {
            var results = new BlockingCollection<Due_ProbeResult>();
            probe.Executed += (s, r) => results.Add(r);
            probe.Start();
            try
            {
                Due_ProbeResult result;
                Assert.True(results.TryTake(out result, 5000));
                return result;
            }
            finally { probe.Stop(); }
        }

        [Fact]
        public void ProbesReportOnTheirTimer()
        {
            // A 200 ms interval puts the first tick well inside the 5 s wait.
            var nic = FirstResult(new Due_NetworkInterfaceAvailableProbe("n", null, TimeSpan.FromMilliseconds(200)));
            Assert.True(nic.IsValid);
            Assert.Equal("OK", nic.Description);
            // Nothing listens on the fresh port, so the request fails; the probe reports invalid
            // and carries the WebException as Value.
            var closed = FirstResult(new Due_HttpWebRequestProbe("h", null, TimeSpan.FromMilliseconds(200), new Uri("http://127.0.0.1:" + LocalHttp.FreePort() + "/"), TimeSpan.FromSeconds(2)));
            Assert.False(closed.IsValid);
            Assert.IsType<WebException>(closed.Value);
        }

        [Fact] // every tick asks the server again
        public void HttpProbeSeesTheServerGoDown()
        {
            var server = new LocalHttp(c => c.Response.StatusCode = 200);
            var probe = new Due_HttpWebRequestProbe("h", null, TimeSpan.FromMilliseconds(200), new Uri(server.Url), TimeSpan.FromSeconds(2));
            var results = new BlockingCollection<Due_ProbeResult>();
            probe.Executed += (s, r) => results.Add(r);
            probe.Start();
            try
            {
                Due_ProbeResult r;
                // The first tick against the live server is valid.
                Assert.True(results.TryTake(out r, 5000));
                Assert.True(r.IsValid);
                server.Dispose();
                // Results queued while the server was up are drained, so the next take comes from
                // a tick after Dispose.
                while (results.TryTake(out r)) { }
                Assert.True(results.TryTake(out r, 5000));
                Assert.False(r.IsValid);
            }
            finally { probe.Stop(); server.Dispose(); }
        }

        [Fact]
        public void WebHelpersComposeAndSend()
        {
            Assert.Equal("http://h:8080/Modules/x.asmx", Due_UtilsWeb.UriCombine("http://h:8080", "Modules/x.asmx"));
            Assert.Equal("http://localhost:81/app", Due_UtilsWeb.GetLocalHostVirtualDirectoryUri("app", 81));
            // IsCurrentPc is a string extension; an upper-case LOCALHOST must still count as this
            // machine.
            Assert.True("LOCALHOST".IsCurrentPc());
            Assert.False(Due_UtilsWeb.IsAbsoluteUri("Modules/x.asmx"));
            // Binding a free loopback UDP port first gives SendMessage a receiver; the 5 s
            // ReceiveTimeout keeps Receive from blocking forever.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
                // The three false flags are passed as they stand; the message arrives as its ASCII
                // bytes.
                Assert.True(Due_NetUtils.SendMessage("127.0.0.1", port, "hi", false, false, false));
                var from = new IPEndPoint(IPAddress.Any, 0);
                udp.Client.ReceiveTimeout = 5000;
                Assert.Equal("hi", Encoding.ASCII.GetString(udp.Receive(ref from)));
            }
        }

        [Fact] // each check gives its connection back
        public void ValidUriIsCheckedAgainAndAgain()
        {
            // Three checks run in a row against one server, each with a 5000 ms timeout, and all
            // three must succeed.
            using (var server = new LocalHttp(c => c.Response.StatusCode = 200))
                for (int i = 0; i < 3; i++) Assert.True(Due_UtilsWeb.IsValidUri(server.Url, 5000));
        }

        [Fact] // a 302 moves the caller to the new address
        public void RedirectIsFollowed()
        {
            using (var server = new LocalHttp(c => { c.Response.StatusCode = 302; c.Response.RedirectLocation = "/moved/here"; }))
            {
                // with redirects off the 302 comes back as the response that a WebException carries
                var request = (HttpWebRequest)WebRequest.Create(server.Url + "old");
                request.AllowAutoRedirect = false;
                // ProtocolError status with the real response attached lets HandleRedirect read
                // RedirectLocation from it.
                var we = new WebException("302", null, WebExceptionStatus.ProtocolError, request.GetResponse());
                var url = new Uri(server.Url + "old");
                bool notified = false;
                // url is passed by ref: HandleRedirect rewrites it in place and calls the
                // callback.
                new Due_HTTPRedirect().HandleRedirect(this, EventArgs.Empty, ref url, we, (s, e) => notified = true);
                Assert.True(notified);
                Assert.Equal(server.Url + "moved/here", url.AbsoluteUri);
            }
        }

        [Fact]
        public void FileIsDownloadedWithProgress()
        {
            // 1 MiB of random bytes from a fixed seed, so the byte comparison catches any lost or
            // reordered data.
            var payload = new byte[1 << 20];
            new Random(1).NextBytes(payload);
            using (var server = new LocalHttp(c =>
            {
                // Only /file is served, and every other path gets 404; the second download relies
                // on this.
                if (c.Request.Url.AbsolutePath != "/file") { c.Response.StatusCode = 404; return; }
                // Content length is set before writing so the client knows the total size.
                c.Response.ContentLength64 = payload.Length;
                c.Response.OutputStream.Write(payload, 0, payload.Length);
            }))
            {
                var target = Path.GetTempFileName();
                var downloader = new Due_Downloader();
                long seen = 0;
                // Only the last progress value is kept; a value above zero proves progress was
                // raised at least once.
                downloader.DownloadProgressChanged += (s, e) => seen = e.BytesReceived;
                downloader.Download(server.Url + "file", target);
                // Download has finished when it returns, and failures land in Error instead of
                // being thrown.
                Assert.Null(downloader.Error);
                Assert.Equal(payload, File.ReadAllBytes(target));
                Assert.True(seen > 0);

                var missing = new Due_Downloader();
                missing.Download(server.Url + "nope", Path.GetTempFileName());
                // The 404 reply surfaces in Error as a WebException.
                Assert.IsType<WebException>(missing.Error);
            }
        }
    }

    /// <summary>The upgrade server proxy manager against the web-services stand-in.</summary>
    [Collection("Due process-wide state")]
    public class UpgradeServerProxyTests : IClassFixture<WebServicesStandIn>
    {
        private readonly WebServicesStandIn _ws;

        public UpgradeServerProxyTests(WebServicesStandIn ws) { _ws = ws; }

        [Fact]
        public void UpgradeServerIsFoundOnline()
        {
            // Configure is called before the proxy manager is built.
            _ws.Configure();
            var proxy = new Due_UpgradeServerProxyManager();
            // Trace: online on the configured port with lookup service version 47; offline once
            // moved to an unbound port.
            Assert.True(proxy.IsUpgradeServerOnline());
            Assert.Equal(47, proxy.GetLookupWebServiceVersion());
            proxy.UpgradeServerPort = LocalHttp.FreePort();
            Assert.False(proxy.IsUpgradeServerOnline());
            proxy.UpgradeServerUrl = "";
            // An empty URL throws rather than returning false.
            Assert.Throws<InvalidOperationException>(() => proxy.IsUpgradeServerOnline());
        }
    }
}
