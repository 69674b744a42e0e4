// Stands in for the insurer's back end: builds and starts the server, in memory, on 127.0.0.1.
using System.Net;

namespace eServiceServer;

public static class ServerApp
{
	/// <summary>The store of the server started last (each started server has its own).</summary>
	public static Store Store { get; private set; }

	/// <summary>Starts a server with fresh seed data on 127.0.0.1:port; stop it with StopAsync.</summary>
	public static WebApplication Start(int port)
	{
		// No configuration file watchers: tests may start many servers in one process.
		var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
		builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
		var store = new Store();
		builder.Services.AddSingleton(store);
		var app = builder.Build();
		// Errors always have a JSON body, as the app's error readers need.
		app.UseExceptionHandler(e => e.Run(c => c.Response.WriteAsJsonAsync(new { Message = "An error has occurred." })));
		app.UseStatusCodePages(c => c.HttpContext.Response.WriteAsJsonAsync(new { Message = "No resource was found that matches the request." }));
		Endpoints.Map(app, store);
		app.StartAsync().GetAwaiter().GetResult();
		Store = store;
		Console.WriteLine($"eService server stand-in listening on http://127.0.0.1:{port}");
		return app;
	}
}
