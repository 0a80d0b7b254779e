using System;
using System.Text;
using System.Runtime.InteropServices;

using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing;
using System.Net;

namespace FenreTix.Classes.Web
{
    /// <summary>
    /// Utility methods, specific for the web
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_UtilsWeb
    {
        /// <summary>
        /// Returns true if the userAgent value corresponds to a safari browser
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        public static bool UserAgentIsSafari(string userAgent)
        {
            // A null agent is reported as not Safari instead of raising an exception.
            if (userAgent == null)
            {
                return false;
            }

            // Any agent that contains "Safari" anywhere, in any letter case, counts as Safari.
            return userAgent.IndexOf("Safari", StringComparison.CurrentCultureIgnoreCase) != -1;
        }

        /// <summary>
        /// Check if an string is a well formed ip number
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool checkIP(string ip)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }

            string strRegexIPAddress = @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
            return Regex.Match(ip, strRegexIPAddress).Success;
        }

        /// <summary>
        ///  Check if the end of an URL contains the querystring tokenizers '?' and '&';
        ///    and add the are not present and corresponind according to the value of the URL end
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string addTokenizersToURL(string val)
        {
            // Null or empty input yields an empty string, never a bare "?".
            if (string.IsNullOrEmpty(val))
            {
                return string.Empty;
            }

            // Check if the URL already contains the query string char ('?')
            if (val.IndexOf("?") >= 0)
            {
                // URL contains the question mark - just check if the URL terminates with a & already 
                if (val.Trim().EndsWith("?"))
                {
                    return val;
                }

                // Chek if the URL termines with '&'
                if (val.Trim().EndsWith("&"))
                {
                    return val;
                }

                // Examples: "page" becomes "page?" and "page?a=1" becomes "page?a=1&". "page?" and
                // "page?a=1&" come back unchanged. Trimming only affects the check, and the
                // returned value keeps any trailing spaces.
                return val + "&";
            }

            // URL doesn't contain the tokenizer - add it
            return val + "?";
        }

        /// <summary>
        /// Check if the email contains at least one 'xxx@yyy.zzz' value
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool checkEmail(string email)
        {
            if (email == null)
            {
                return false;
            }

            string strRegex = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            Regex re = new Regex(strRegex);
            return re.Match(email).Success;
        }

        /// <summary>
        /// Resolve a file name against the root virtual path (it normally converts a physical
        /// file name into a virtual url).
        /// This is a workaround to the odd behaviour of the Page.Resolve, that doesn'] work
        /// if the file to process is not under the application's root directory
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="baseDirectory"></param>
        /// <param name="baseUrl"></param>
        /// <returns></returns>
        public static string ResolveVirtualFileNameAgainstPhysicalFileName(FileInfo fileInfo, DirectoryInfo baseDirectory, string baseUrl)
        {
            // Example: base "C:\site", file "C:\site\img\a.png" and baseUrl "/app/" give
            // "/app/img/a.png". baseUrl must end with a slash, since nothing is inserted between
            // it and the sub-directory.
            string subDir = (fileInfo.DirectoryName + "\\").Replace(baseDirectory.FullName + "\\", string.Empty).Replace("\\", "/");
            return (baseUrl + subDir + fileInfo.Name);
        }

        /// <summary>
        /// Return the sub-domain part of an http address. Return string.Empty if no sub-domain exists
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetSubDomain(Uri url)
        {
            // IP addresses and other non-DNS hosts never have a sub-domain.
            if (url.HostNameType == UriHostNameType.Dns)
            {
                string host = url.Host;

                // by direct sting split
                if ((host.Split('.')).Length > 2)
                {
                    // The last two labels count as the domain and everything before them is
                    // returned, so "a.b.example.com" gives "a.b". A host with only two labels,
                    // such as "example.com", gives an empty string.
                    int lastIndex = host.LastIndexOf(".");
                    int index = host.LastIndexOf(".", lastIndex - 1);
                    return host.Substring(0, index);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts the links contained in a string into an HTML link
        /// </summary>
        /// <param name="body"></param>
        public static string ResolveLinks(string body)
        {
            // A link runs up to the next space and ends at its last letter or digit, so trailing
            // punctuation such as a full stop stays outside the anchor.
            body = Regex.Replace(body, @"(http://[^ ]*[a-zA-Z0-9])", @"<a href=""$1"" target=""_blank"">$1</a>");
            body = Regex.Replace(body, @"(?<!http://)(www.[^ ]*[a-zA-Z0-9])", @"<a href=""http://$1"" target=""_blank"">$1</a>");
            return body;
        }

        /// <summary>
        /// Determine if an URL is accessible
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static HttpStatusCode HttpStatus(string url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            try
            {
                // The timeout is in milliseconds, so 5000 is 5 seconds.
                req.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    return response.StatusCode;
                }
            }
            catch (WebException)
            {
                // Every WebException is reported as NotFound, whether it comes from a timeout, a
                // name lookup failure or a non-success status. Callers cannot tell these cases
                // apart.
                return HttpStatusCode.NotFound;
            }
        }

        /// <summary>
        /// Get the content of an URL
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static string GetUriContent(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

            // 900000 ms is 15 minutes.
            request.Timeout = 900000;
            // Sends the credentials of the current process identity, so servers using integrated
            // authentication can accept the request.
            request.Credentials = CredentialCache.DefaultCredentials;

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Content can change if the resource is served over the network (dynamic resource)
                // Content is constant if the resource is read from the local file system (static resource)
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The body is decoded as UTF-8 regardless of the charset named in the response
                    // headers.
                    string body = reader.ReadToEnd();
                    reader.Close();
                    return body;
                }
            }
        }

        /// <summary>
        /// Download an image through a webrequest, and returns a System.Drawing.Image instance
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Image DownloadImage(string url)
        {
            HttpWebRequest asposeRequet = (HttpWebRequest)WebRequest.Create(url);
            asposeRequet.AllowWriteStreamBuffering = true;
            // Same 15-minute timeout as GetUriContent.
            asposeRequet.Timeout = 900000;

            using (WebResponse webResponse = asposeRequet.GetResponse())
            {
                return Image.FromStream(new MemoryStream(ReadFully(webResponse.GetResponseStream())));
            }
        }

        /// <summary>
        /// WebRequest Imager
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static Stream GetImageStream(Uri uri, out string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            // At most four redirects are followed. A longer chain makes the request fail.
            request.MaximumAutomaticRedirections = 4;
            request.MaximumResponseHeadersLength = 4;
            request.Credentials = CredentialCache.DefaultCredentials;

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                BinaryReader reader = new BinaryReader(response.GetResponseStream());
                MemoryStream stream = new MemoryStream();

                try
                {
                    // Copies byte by byte until the reader runs past the end of the response. The
                    // EndOfStreamException is the normal way out of this loop.
                    while (true)
                    {
                        byte b = reader.ReadByte();
                        stream.WriteByte(b);
                    }
                }
                catch (EndOfStreamException)
                {
                    // Rewind so the caller reads the image from its first byte. The caller owns
                    // the returned stream and must dispose it.
                    stream.Position = 0;
                }

                contentType = response.ContentType;
                response.Close();

                return stream;
            }
        }

        /// <summary>
        /// Get the content of an uri formatted as a byte array
        /// </summary>
        /// <param name="uriOrPath"></param>
        /// <returns></returns>
        public static byte[] GetContentBytes(string uriOrPath)
        {
            byte[] data = null;

            // An absolute URI is tried first, so a "file:" URI also goes through a web request.
            if (Uri.IsWellFormedUriString(uriOrPath, UriKind.Absolute))
            {
                data = GetUriContentBytes(new Uri(uriOrPath));
            }
            else if (File.Exists(uriOrPath))
            {
                data = ReadFully(uriOrPath);
            }

            // Null when the value is neither an absolute URI nor an existing file.
            return data;
        }

        /// <summary>
        /// Read the content of a file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] ReadFully(string filePath)
        {
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return ReadFully(stream);
            }
        }

        /// <summary>
        /// Read the content from a stream (no seek allowed)
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] ReadFully(Stream stream)
        {
            // Reads in 32 KB chunks from the current position to the end, so a non-seekable stream
            // works. A read of zero bytes marks the end.
            byte[] buffer = new byte[32768];
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        return ms.ToArray();
                    }
                    ms.Write(buffer, 0, read);
                }
            }
        }

        /// <summary>
        /// WebRequest Imager
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static byte[] GetUriContentBytes(Uri uri)
        {
            byte[] data = new byte[4096];
            WebRequest webRequest = WebRequest.Create(uri);
            using (WebResponse response = webRequest.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int count = 0;

                        do
                        {
                            count = responseStream.Read(data, 0, data.Length);
                            // The final zero-byte read writes nothing, so the loop can write
                            // before testing the count.
                            ms.Write(data, 0, count);
                        }
                        while (count != 0);

                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// WebRequest Imager
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="context"></param>
        /// <param name="addAuthenticationCookie"></param>
        /// <returns></returns>
        public static string GetUriContent(Uri uri, HttpContext context, bool addAuthenticationCookie)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = 900000;

            // context must not be null when addAuthenticationCookie is true.
            if (addAuthenticationCookie)
            {
                // Add authentication cookie to avoid a forms authentication error on SSL pages
                string cookieName = "ASP.NET_SessionId";
                HttpCookie cookie = context.Request.Cookies[cookieName];

                if (cookie != null)
                {
                    // The cookie is scoped to the host of the current
                    // request. When the browser sent no session cookie, the request goes out
                    // without any cookie container.
                    Cookie authenticationCookie = new Cookie(cookieName, cookie.Value, cookie.Path, context.Request.Url.Host);

                    request.CookieContainer = new CookieContainer();
                    request.CookieContainer.Add(authenticationCookie);
                }
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Content can change if the resource is served over the network (dynamic resource)
                // Content is constant if the resource is read from the local file system (static resource)
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    reader.Close();
                    return body;
                }
            }
        }
    }
}
