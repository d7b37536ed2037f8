// Stand-in for a Seq log server: starts SeqServer on loopback, port from --Port (default 5341).
using SeqStandIn;

var port = args.Length == 2 && args[0] == "--Port" ? int.Parse(args[1]) : 5341;
using var server = new SeqServer(port);
Console.WriteLine($"Seq stand-in listening on {server.Url}/api/events/raw (Ctrl+C stops it)");
var stopped = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.TrySetResult(); };
await stopped.Task;
