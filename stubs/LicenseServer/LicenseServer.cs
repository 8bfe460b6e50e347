// Stand-in for the licence server the licence administration (046) calls over SOAP (web services
// Transaction and TransactionSecure). The server itself is not rebuilt: this stand-in listens on
// 127.0.0.1 and refuses every call with a SOAP fault that names the operation it received.
using System;
using System.Net;
using System.Text;

namespace LicenseServerStandIn
{
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Operations received (SOAPAction), in order.</summary>
        public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

        public LicenseServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/LicenseService/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Refuse, null);
        }

        public string Url { get; private set; }

        private void Refuse(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Refuse, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            string operation = (context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
            operation = operation.Substring(operation.LastIndexOf('/') + 1);
            lock (Calls)
            {
                Calls.Add(operation);
            }
            byte[] body = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + operation + " refused</faultstring></soap:Fault>" +
                "</soap:Body></soap:Envelope>");
            context.Response.StatusCode = 500;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
