using System;

namespace Lanbevel.Support.NetworkUtils
{
    public static class NetworkUtils
    {
        /// <summary>
        /// Splits "host:port". A host without a port, or with more than one colon (an IPv6
        /// address), keeps the default port.
        /// </summary>
        public static (string, int) SplitHostPort(string host, int defaultPort)
        {
            int i = host.IndexOf(':');
            if (i > 0 && i == host.LastIndexOf(':'))
                return (host.Substring(0, i), int.Parse(host.Substring(i + 1)));
            return (host, defaultPort);
        }
    }
}
