// Stand-in for the mining pool server: starts PoolServer on loopback with the settings given on the command line.
using Microsoft.Extensions.Configuration;
using PoolStandIn;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
using var server = new PoolServer(
    settings.GetValue("Port", 5050),
    settings["Token"] ?? "local-test-token",
    TimeSpan.FromSeconds(settings.GetValue("TickSeconds", 5)),
    settings.GetValue("SeedTicks", 12),
    settings["TrainerDelivery"] ?? "alternate");
Console.WriteLine($"Pool stand-in listening on ws://127.0.0.1:{server.Port}/ (Ctrl+C stops it)");
var stopped = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.TrySetResult(); };
await stopped.Task;
