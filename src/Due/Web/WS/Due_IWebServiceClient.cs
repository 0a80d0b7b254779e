/*
 * Holds a settable base URI, ServiceUid and ServicePwd, and derives a full service URI from a
 * given base URL.
 */
using System.Runtime.InteropServices;
using Due.Utils;

namespace Due.Web.WS
{
    [ComVisible(true)]
    public interface Due_IWebServiceClient
    {
        string ServiceBaseUri { get; set; }
        string ServiceUid { get; set; }
        string ServicePwd { get; set; }
        string GetServiceFullUri(string baseUrl);
    }
}
