using log4net;
using System;
using System.Net;
using System.Xml;

namespace Lanbevel.Communication.ProxyCCT
{
    /// <summary>
    /// Proxy-Server-Settings, which are needed for connecting to the license server.
    /// </summary>
    public class Proxy : IProxyCCT
    {
        /// <summary>
        /// contains info, whether the proxy is enabled in the settings, or not.
        /// </summary>
        private bool proxyEnabled;
        private string proxyIP = string.Empty;
        private string proxyPort = string.Empty;
        private string proxyPwd = string.Empty;
        private string proxyUser = string.Empty;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Proxy));
        private static string UriString = "http://licensing.example/LicenseService/Transaction.asmx";
        private byte major;
        private string lanbevelSettingsFile = "LanbevelSettings.xml";
        private byte minor;

        /// <summary>
        /// Constructor for the proxySettings of the given version.
        /// </summary>
        /// <param name="Major">Major version</param>
        /// <param name="Minor">Minor version</param>
        public Proxy(byte Major, byte Minor)
        {
            major = Major;
            minor = Minor;
            // The result is not checked; on failure the proxy stays disabled and fields stay empty
            // unless partly read.
            ParseDataFromXML();
        }

        /// <summary>
        /// Returns whether the proxy is enabled in settings.
        /// </summary>
        public bool ProxyIsEnabled()
        {
            return proxyEnabled;
        }

        /// <summary>
        /// Creates a WebProxy object from the proxy settings from the XML-File.
        /// </summary>
        /// <returns>the webProxy object</returns>
        private WebProxy GetWebProxy()
        {
            WebProxy webProxy = null;

            try
            {
                if (proxyEnabled == true)
                {
                    // The proxy is only built when both address and port are set; otherwise null
                    // is returned and the request goes out without this proxy.
                    if (proxyIP != string.Empty && proxyPort != string.Empty)
                    {
                        webProxy = new WebProxy();
                        Uri newUri = new Uri("http://" + proxyIP + ":" + proxyPort);
                        webProxy.Address = newUri;
                        // Credentials are attached only when both user and password are present;
                        // otherwise the proxy is used without login.
                        if (proxyPwd != string.Empty && proxyUser != string.Empty)
                        {
                            //maybe domain\user
                            if (proxyUser.Contains(@"\") == true)
                            {
                                // "CORP\jdoe" splits into domain CORP and user jdoe; any further
                                // backslash parts are dropped.
                                string[] userAndDomain = proxyUser.Split(new[] { @"\" }, StringSplitOptions.None);
                                string domain = userAndDomain[0];
                                string user = userAndDomain[1];
                                webProxy.Credentials = new NetworkCredential(user, proxyPwd, domain);
                            }
                            else
                            {
                                //normal user
                                webProxy.Credentials = new NetworkCredential(proxyUser, proxyPwd);
                            }
                        }
                    }
                }
                return webProxy;
            }
            catch (Exception exc)
            {
                Logger.Error("Creating Proxy failed due to error in settings.", exc);
                return null;
            }
        }

        private bool ParseDataFromXML()
        {
            try
            {
                // Major 3, minor 2 gives "3.2\", so the file is read from the per-version folder
                // under local application data.
                string version = string.Concat(major.ToString() + "." + minor.ToString() + @"\");
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lanbevel\CCT\" + version + lanbevelSettingsFile;
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                if (doc == null) return false;
                var nodes = doc.SelectNodes("/lanbevel/app/group");
                // Values are overwritten per matching entry, so a repeated setting keeps the last
                // one in the file, and fields not found keep their earlier values.
                foreach (XmlNode node in nodes)
                {
                    foreach (XmlNode childNode in node)
                    {
                        // Only the first attribute of each entry is used as its name, regardless
                        // of the attribute's own name.
                        if (childNode.Attributes == null || childNode.Attributes.Count == 0) continue;
                        string name = childNode.Attributes.Item(0).Value;
                        if (name.CompareTo("ProxyServerEnabled") == 0)
                        {
                            // Only the exact text "1" enables the proxy; any other value disables
                            // it.
                            if (childNode.InnerText.CompareTo("1") == 0) { proxyEnabled = true; }
                            else { proxyEnabled = false; }
                        }
                        else if (name.CompareTo("ProxyServerIP") == 0) { proxyIP = childNode.InnerText; }
                        else if (name.CompareTo("ProxyServerPort") == 0) { proxyPort = childNode.InnerText; }
                        else if (name.CompareTo("ProxyServerPwd") == 0) { proxyPwd = childNode.InnerText; }
                        else if (name.CompareTo("ProxyServerUser") == 0) { proxyUser = childNode.InnerText; }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                // A missing or malformed file lands here; fields already read keep their values.
                Logger.Error("Loading Proxy settings from file failed.", exc);
                return false;
            }
        }

        /// <summary>
        /// Checks the connectivity to the Internet using the proxy settings and fallback mode turned on, that means no sync windows are displayed that could cause deadlocks resp. aborts in LicenseServer-Update-Process.
        /// Note that this method is designed for silent background updates only and therefore takes not parameters that could lead to errors when called in non-silent background context.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        public void ProxyCheckConnectivityFallBackMode(ConnectionCheckedHandler callback)
        {
            //uses the HTTP-GET method to check the connectivity in an async mode
            
            AsyncRequest asyncRequest = new AsyncRequest(new Uri(UriString), callback);

            try
            {
                // A settings file that cannot be read cancels (reporting false); the request that
                // follows cannot report a second time.
                if (ParseDataFromXML() == false)
                {
                    asyncRequest.Cancel();
                }
                // As in ProxyCheckConnectivity, the proxy from the settings file is used when
                // it is enabled.
                if (proxyEnabled == true)
                {
                    asyncRequest.Proxy = GetWebProxy();
                }
                asyncRequest.GetResponseAsync();
            }
            catch (Exception exc)
            {
                Logger.Error("Testing Proxy settings failed.", exc);
                asyncRequest.Cancel();
            }
        }

        /// <summary>
        /// Checks the connectivity to the Internet using the proxy settings turned on, but no wait dialog is displayed.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        public void ProxyCheckConnectivityWithoutWaitingDialog(ConnectionCheckedHandler callback)
        {
            ProxyCheckConnectivity(callback);
        }

        /// <summary>
        /// Checks the connectivity to the Internet using the proxy settings.
        /// </summary>
        /// <param name="callback">the ConnectionCheckedHandler that reports back to the SimpleProxy, whether the connectivity is given or not.</param>
        public void ProxyCheckConnectivity(ConnectionCheckedHandler callback)
        {
            //uses the HTTP-GET method to check the proxy-settings in an async mode

            AsyncRequest asyncRequest = new AsyncRequest(new Uri(UriString), callback);

            try
            {
                if (ParseDataFromXML() == false)
                {
                    asyncRequest.Cancel();
                }
                // The settings are re-read on each call, so edits to the file since construction
                // take effect here.
                if (proxyEnabled == true)
                {
                    // When GetWebProxy returns null the Proxy setter ignores it and the request
                    // keeps its default proxy.
                    asyncRequest.Proxy = GetWebProxy();
                }
                asyncRequest.GetResponseAsync();

            }
            catch (Exception exc)
            {
                Logger.Error("Testing Proxy settings failed.", exc);
                asyncRequest.Cancel();
            }
        }

        /// <summary>
        /// Returns the webProxy-Object.
        /// </summary>
        /// <returns>the webProxy object</returns>
        public WebProxy GetProxyCCT()
        {
            return GetWebProxy();
        }

    }

    /// <summary>
    /// Wrapper async request class
    /// </summary>
    public class AsyncRequest
    {
        private readonly ConnectionCheckedHandler callback;
        private System.Threading.ManualResetEvent allDone;
        private System.AsyncCallback asyncCallBack;
        private HttpWebRequest request;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AsyncRequest));

        private System.Timers.Timer responseTimeout;
        private int completed;

        public WebProxy Proxy
        {
            set
            {
                // Null is ignored so that a failed or incomplete proxy configuration leaves the
                // default proxy in place.
                if (value != null)
                {
                    request.Proxy = value;
                }
            }
        }

        //Class Constructor
        public AsyncRequest(Uri uri, ConnectionCheckedHandler callback)
        {
            this.callback = callback;

            request = (HttpWebRequest)WebRequest.Create(uri);

            // The timer is created enabled and then stopped at once, so the ten seconds only start
            // counting in GetResponseAsync; a timeout fires Cancel, which reports false through
            // the callback.
            responseTimeout = new System.Timers.Timer(10000);
            responseTimeout.Elapsed += new System.Timers.ElapsedEventHandler(HttpResponseTimedOut);
            responseTimeout.Enabled = true;
            responseTimeout.Stop();

            allDone = new System.Threading.ManualResetEvent(false);
        }

        // Releases the timeout timer and the callback
        public void Dispose()
        {
            if (responseTimeout != null)
            {
                responseTimeout.Stop();
                responseTimeout.Dispose();
                responseTimeout = null;
            }

            if (asyncCallBack != null)
            {
                // Only the reference is dropped; the event and request are not disposed here.
                asyncCallBack = null;
            }
        }

        public void GetResponseAsync()
        {
            try
            {
                responseTimeout.Start();
                asyncCallBack = new System.AsyncCallback(OnResponse);
                request.BeginGetResponse(asyncCallBack, null);
                // Blocks the calling thread until OnResponse or Cancel sets the event, so the
                // check only looks asynchronous and the caller waits up to the ten-second timeout.
                allDone.WaitOne();
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in AsyncResponse-GetResponseAsync.", exc);
                if (allDone != null)
                {
                    allDone.Set();
                }
            }
        }

        private void HttpResponseTimedOut(object source, System.Timers.ElapsedEventArgs e)
        {
            request.Abort();
            Cancel();
        }

        private void OnResponse(IAsyncResult result)
        {
            System.Net.WebResponse response;

            try
            {
                response = request.EndGetResponse(result);
            }
            catch (Exception ex)
            {
                Logger.Error("Testing Proxy settings failed.", ex);
                // A failed EndGetResponse, including a non-success HTTP status that the framework
                // raises as a WebException, ends up here and is reported as false.
                Cancel();
                return;
            }
            try
            {
                bool connectionIsOk = false;
                // Only status 200 counts as reachable; any other successful status still reports
                // false.
                if (response is HttpWebResponse && ((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                {
                    connectionIsOk = true;
                }

                if (System.Threading.Interlocked.Exchange(ref completed, 1) == 1)
                {
                    response.Close();
                    return;
                }

                // Signal the waiting thread.      
                allDone.Set();
                // Dispose stops the timer before the callback runs, so a slow callback cannot let
                // the timeout fire a second, false report.
                Dispose();

                //do the callback
                if (callback != null)
                {
                    callback(connectionIsOk);
                }
                response.Close();
            }
            catch (Exception exc)
            {
                Logger.Error("Testing Proxy settings failed.", exc);
                Cancel();
            }
        }

        /// <summary>
        /// Can run from the timeout, a failed response or the caller; only the first completion
        /// of a request invokes the callback.
        /// </summary>
        public void Cancel()
        {

            try
            {
                // Signal the waiting thread.      
                if (allDone != null)
                {
                    allDone.Set();
                }
                if (System.Threading.Interlocked.Exchange(ref completed, 1) == 1)
                {
                    return;
                }
                Dispose();
                //do the callback
                if (callback != null)
                {
                    callback(false);
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Testing Proxy settings failed.", exc);
                if (allDone != null)
                {
                    allDone.Set();
                }
            }
        }
    }
}
