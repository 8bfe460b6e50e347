/*
 * Keeps a local HTTP proxy in one shared static field. Starting first stops and disposes any
 * previous server, so a new start replaces the old one. The async methods only run the synchronous
 * ones on a thread-pool thread.
 */
using Lanbevel.Support.Logging;
using System;
using System.Net;
using System.Threading.Tasks;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.Models;

namespace Lanbevel.TS.rcis_ctl
{
	public static class HttpProxy
	{
		private static ProxyServer proxyServer;
		public static async Task StartLocalHttpProxyAsync(int Port)
		{
			await Task.Run(delegate
			{
				HttpProxy.StartLocalHttpProxy(Port);
			});
		}

		public static void StartLocalHttpProxy(int Port)
		{
			HttpProxy.StopLocalHttpProxy();
			try
			{
				Log.Debug(HttpProxy.proxyServer, $"creating proxy on port {Port}");
				HttpProxy.proxyServer = new ProxyServer();
				// Listens on the loopback address only, so only local clients can connect; false
				// turns off SSL decryption.
				ExplicitProxyEndPoint endPoint = new ExplicitProxyEndPoint(IPAddress.Loopback, Port, false);
				HttpProxy.proxyServer.AddEndPoint(endPoint);
				HttpProxy.proxyServer.Start();
				Log.Debug(HttpProxy.proxyServer, "proxy started successfully");
			}
			catch (Exception exception)
			{
				// Errors are only logged, so a caller cannot tell from the return that the proxy
				// failed to start.
				Log.Exception(HttpProxy.proxyServer, exception);
			}
		}

		public static async Task StopLocalHttpProxyAsync()
		{
			await Task.Run(delegate
			{
				HttpProxy.StopLocalHttpProxy();
			});
		}

		public static void StopLocalHttpProxy()
		{
			try
			{
				if (HttpProxy.proxyServer != null)
				{
					Log.Debug(HttpProxy.proxyServer, "stopping proxy");
					HttpProxy.proxyServer.Stop();
					HttpProxy.proxyServer.Dispose();
					// Clearing the field turns a later stop into a no-op.
					HttpProxy.proxyServer = null;
					Log.Debug(HttpProxy.proxyServer, "proxy stopped");
				}
			}
			catch (Exception exception)
			{
				Log.Exception(HttpProxy.proxyServer, exception);
			}
		}
	}
}
