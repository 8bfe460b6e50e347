using System.Net;

namespace Lanbevel.Communication.ProxyCCT
{
    /// <summary>
    /// Delegate to handle the callback from the web server.
    /// </summary>
    /// <param name="succeeded">true, if connection to server was ok.</param>
    public delegate void ConnectionCheckedHandler(bool succeeded);

    /// <summary>
    /// Delegate to handle the callback from the web server.
    /// </summary>
    /// <param name="httpWebResponse">HttpWebResponse.</param>
    public delegate void HttpWebResponseEvent(HttpWebResponse httpWebResponse);

    /// <summary>
    /// IProxy interface. checks the settings and the connection to the webserver.
    /// </summary>
    public interface IProxyCCT
    {
        /// <summary>
        /// Checks the connectivity to the Internet using the proxy settings.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        void ProxyCheckConnectivity(ConnectionCheckedHandler callback);

        /// <summary>
        /// Testet the connectivity to the Internet using the proxy settings, but don´t show the wait dialog.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        void ProxyCheckConnectivityWithoutWaitingDialog(ConnectionCheckedHandler callback);

        /// <summary>
        /// Checks the connectivity to the Internet using the proxy settings and fallback mode turned on, that means no sync windows are displayed that could cause deadlocks resp. aborts in LicenseServer-Update-Process.
        /// Note that this method is designed for silent background updates only and therefore takes not parameters that could lead to errors when called in non-silent background context.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        void ProxyCheckConnectivityFallBackMode(ConnectionCheckedHandler callback);

        /// <summary>
        /// Returns whether the proxy is enabled in settings.
        /// </summary>
        bool ProxyIsEnabled();

        /// <summary>
        /// Returns the webProxy object, from the settings. If there are no settings, null is returned.
        /// </summary>
        WebProxy GetProxyCCT();
    }
}
