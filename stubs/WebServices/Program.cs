// Stand-in for the vendor's SOAP services (upgrade server Lookup.asmx and download service, demo
// management service, errors service): one HttpListener on 127.0.0.1:PORT answering from DATAFOLDER.
// Usage: mono WebServices.exe PORT DATAFOLDER [LOOKUP_VERSION]
// DATAFOLDER: packages/{prerequisites,sqlserver,fullsetup}/<productId>[/<reseller>]/*, packages/upgrades/<version>.*,
// demos/<productId>[/<reseller>]/*; writes notifications/ and reports/. Files are served at /files/<path>.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

/// <summary>
/// One HttpListener loop hands each request to a thread-pool worker. GET requests under /files/
/// return raw bytes from the data folder; any other request is parsed as a SOAP envelope, and the
/// first child of its Body names the method. Answer dispatches on that name, reading from or
/// writing to the data folder, and its result is wrapped in a &lt;method&gt;Response element. An
/// exception inside Answer becomes a SOAP Fault with status 500, and any other failure gives a bare
/// 400. Report numbering runs under a lock.
/// </summary>
static class Program
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Tns = "http://tempuri.org/";
    static string _data, _base, _version;
    static readonly object _lock = new object();

    static void Main(string[] args)
    {
        _data = Path.GetFullPath(args[1]);
        _version = args.Length > 2 ? args[2] : "47";
        _base = "http://127.0.0.1:" + args[0] + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(_base);
        listener.Start();
        Console.WriteLine("Listening on " + _base);
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        try
        {
            var path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/files/"))
            {
                var file = Path.GetFullPath(Path.Combine(_data, path.Substring(7)));
                if (!file.StartsWith(_data) || !File.Exists(file)) { ctx.Response.StatusCode = 404; ctx.Response.Close(); return; }
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.Close(File.ReadAllBytes(file), false);
                return;
            }
            var call = XDocument.Load(ctx.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            XElement result;
            try { result = Answer(call.Name.LocalName, call); }
            catch (Exception exc)
            {
                Write(ctx, 500, new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", exc.Message), new XElement("detail")));
                return;
            }
            Write(ctx, 200, new XElement(Tns + call.Name.LocalName + "Response", result));
        }
        catch (Exception exc) { Console.Error.WriteLine(exc); ctx.Response.StatusCode = 400; ctx.Response.Close(); }
    }

    static XElement Answer(string method, XElement call)
    {
        var info = Child(call, "info");
        var result = new XElement(Tns + method + "Result");
        switch (method)
        {
            case "IsWorking": result.Value = "true"; return result;
            case "GetVersion": result.Value = _version; return result;
            case "SearchUpgrade": throw new Exception("Licensed customer not found using -License Key = " + Value(info, "LicenseKey"));
            case "FixingSqlCommandKnowledge":
            case "NotifyUpgradeCompletion":
            case "NotifyInstallerDownloadCompletion":
                Save(Path.Combine(_data, "notifications"), method + "-" + DateTime.Now.Ticks + ".xml", call.ToString());
                return null;
            case "GetPrerequisitesDownloadInfoFor": return Prerequisites(result, "prerequisites", call, info);
            case "GetSqlServerDownloadInfoFor": return Prerequisites(result, "sqlserver", call, info);
            case "GetFullSetupDownloadInfoFor": return Prerequisites(result, "fullsetup", call, info);
            case "Execute":
                var have = new Version(Value(info, "VersionMajor") + "." + Value(info, "VersionMinor") + "." + Value(info, "VersionBuild") + "." + Value(info, "VersionRevision"));
                var upgrade = Files(Path.Combine(_data, "packages", "upgrades")).Select(f => new { f, v = ParseVersion(Path.GetFileNameWithoutExtension(f)) })
                    .Where(x => x.v != null && x.v > have).OrderByDescending(x => x.v).FirstOrDefault();
                if (upgrade != null) result.Add(new XElement(Tns + "Content", Convert.ToBase64String(File.ReadAllBytes(upgrade.f))));
                return result;
            case "GetAvailableDemos":
                foreach (var f in Files(Folder("demos", Value(call, "productId"), Value(call, "reseller"))))
                    result.Add(new XElement(Tns + "Demo", new XElement(Tns + "InstallationPackage", new XElement(Tns + "ProductId", Value(call, "productId")),
                        new XElement(Tns + "Name", Path.GetFileName(f)), new XElement(Tns + "Size", new FileInfo(f).Length))));
                return result;
            case "GetDownloadUrlFor":
                var demo = Path.Combine(Folder("demos", Value(call, "productId"), Value(call, "reseller")), Path.GetFileName(Value(call, "fileName")));
                if (!File.Exists(demo)) throw new Exception("Demo not found: " + Value(call, "fileName"));
                result.Value = Url(demo);
                return result;
            case "ReportError":
                lock (_lock)
                {
                    var reports = Path.Combine(_data, "reports");
                    int n = Directory.Exists(reports) ? Directory.GetDirectories(reports).Length + 1 : 1;
                    var dir = Path.Combine(reports, n.ToString());
                    var report = Child(call, "report");
                    Save(dir, "report.xml", report.ToString());
                    foreach (var doc in Child(report, "Documents")?.Elements() ?? Enumerable.Empty<XElement>())
                        Save(dir, Path.GetFileName(Value(doc, "Name") ?? "document"), Value(doc, "Content") ?? "");
                    result.Value = n.ToString();
                }
                return result;
            default: throw new Exception("Unknown method " + method);
        }
    }

    static XElement Prerequisites(XElement result, string kind, XElement call, XElement info)
    {
        var files = Files(Folder(Path.Combine("packages", kind), Value(call, "productId"), Value(call, "reseller")));
        var arch = Value(Child(info, "PlatformInfo"), "CPUArchitecture");
        var file = files.FirstOrDefault(f => !string.IsNullOrEmpty(arch) && Path.GetFileName(f).IndexOf(arch, StringComparison.OrdinalIgnoreCase) >= 0) ?? files.FirstOrDefault();
        if (file == null) throw new Exception("No " + kind + " package for product " + Value(call, "productId"));
        result.Add(new XElement(Tns + "DownloadUri", Url(file)));
        return result;
    }

    static string Folder(string area, string productId, string reseller)
    {
        var dir = Path.Combine(_data, area, productId ?? "");
        return !string.IsNullOrEmpty(reseller) && Directory.Exists(Path.Combine(dir, reseller)) ? Path.Combine(dir, reseller) : dir;
    }

    static string[] Files(string dir) { return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : new string[0]; }

    static Version ParseVersion(string s) { Version v; return Version.TryParse(s, out v) ? v : null; }

    static string Url(string file)
    {
        return _base + "files/" + string.Join("/", file.Substring(_data.Length + 1).Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));
    }

    static XElement Child(XElement e, string name) { return e?.Elements().FirstOrDefault(c => c.Name.LocalName == name); }

    static string Value(XElement e, string name) { return Child(e, name)?.Value; }

    static void Save(string dir, string name, string content)
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name), content);
    }

    static void Write(HttpListenerContext ctx, int status, XElement body)
    {
        var xml = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body)));
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.Close(Encoding.UTF8.GetBytes(xml.ToString()), false);
    }
}
