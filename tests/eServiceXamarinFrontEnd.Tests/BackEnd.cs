using System;
using System.Net;
using System.Net.Sockets;
using eServiceServer;
using eServiceXamarinFrontEnd.Constants;
using Microsoft.AspNetCore.Builder;

namespace eServiceXamarinFrontEnd.Tests
{
	/// <summary>
	/// A fresh server stand-in on a free loopback port, with the app's base URL pointed at it, and
	/// the host's platform with empty caches.
	/// </summary>
	public sealed class BackEnd : IDisposable
	{
		readonly WebApplication server;

		public BackEnd()
		{
			Environment.SetEnvironmentVariable("ESERVICE_CACHE_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "eservice-tests-" + Environment.ProcessId));
			AndroidHost.Platform.Init();
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = ServerApp.Start(port);
			Store = ServerApp.Store;
			PatternStrings.resturl = "http://127.0.0.1:" + port;
			Akavache.BlobCache.LocalMachine.InvalidateAll();
			Akavache.BlobCache.UserAccount.InvalidateAll();
		}

		public Store Store { get; }

		public void Dispose() => server.StopAsync().Wait();
	}
}
