// Stand-in for Titanium.Web.Proxy (not served here): the types HttpProxy.cs uses. No proxy is
// rebuilt: Start refuses, and HttpProxy logs that the local proxy could not start.
using System;
using System.Net;

namespace Titanium.Web.Proxy.Models
{
    public class ExplicitProxyEndPoint
    {
        public ExplicitProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl) { }
    }
}

namespace Titanium.Web.Proxy
{
    public class ProxyServer : IDisposable
    {
        public void AddEndPoint(Models.ExplicitProxyEndPoint endPoint) { }

        public void Start()
        {
            throw new NotSupportedException("Titanium.Web.Proxy is not available in this build");
        }

        public void Stop() { }

        public void Dispose() { }
    }
}
