// Stands in for the insurer's back end: starts the in-memory server on 127.0.0.1 at the port in
// ESERVICE_PORT (default 5080) and runs until stopped.
var port = int.TryParse(Environment.GetEnvironmentVariable("ESERVICE_PORT"), out var p) ? p : 5080;
eServiceServer.ServerApp.Start(port).WaitForShutdown();
