using System;
using System.Net;
using System.Web.Services.Protocols;

namespace FenreTix.Classes.Web
{
    /// <summary>
    /// Generic and abstract class for creating custom Web Services Proxies
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class MITEBEX_BaseWebServiceProxy<T> : IDisposable where T : SoapHttpClientProtocol, new()
    {
        /// <summary>
        /// Despite the name, the proxy is created eagerly in the constructor, not on first use.
        /// </summary>
        private T _lazyService = null;


        /// <summary>
        /// Concrete constructor
        /// </summary>
        /// <param name="url"></param>
        /// <param name="timeout"></param>
        public MITEBEX_BaseWebServiceProxy(string url, int timeout)
        {
			            // The proxy is created before Initialize because Initialize writes
			            // straight into Service. A subclass that overrides GetNewProxy runs before
			            // its own constructor body has run.
			            _lazyService = GetNewProxy();
            Initialize(url, timeout);
        }

        /// <summary>
        /// This returns null only if a subclass overrides it that way, and then Initialize throws.
        /// </summary>
        protected virtual T GetNewProxy()
        {
            return new T();
        }

        /// <summary>
        /// our internal service accessor
        /// </summary>
        public T Service
        {
            get
               {
                  return _lazyService;
               }
        }


        /// <summary>
        /// Initializes the proxy
        /// </summary>
        /// <param name="webSiteUrl"></param>
        /// <param name="timeout"></param>
        public void Initialize(string webSiteUrl, int timeout)
        {
            Service.Url = webSiteUrl;
            // The timeout is in milliseconds, as SoapHttpClientProtocol expects. Example: 30000 is
            // 30 seconds.
            Service.Timeout = timeout;
            Service.AllowAutoRedirect = true;
            Service.EnableDecompression = true;

            // An existing container is kept when the proxy is initialized again, so session
            // cookies survive a change of URL.
            if (Service.CookieContainer == null)
            {
                Service.CookieContainer = new CookieContainer();
            }
        }

        /// <summary>
        /// Disposes the service
        /// </summary>
        public void Dispose()
        {
            // The proxy is not cleared after disposal, so calling Dispose twice disposes it twice,
            // and Service still returns the disposed proxy.
            if (_lazyService != null)
            {
                _lazyService.Dispose();
            }
        }
    }
}
