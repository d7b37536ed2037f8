// Stand-in for a Seq log server's ingestion endpoint (a host that cannot be had here), for local runs and tests.
// It takes POST /api/events/raw on loopback, keeps and prints each body with its X-Seq-ApiKey header, and answers 201.
using System.Collections.Concurrent;
using System.Net;

namespace SeqStandIn;

public sealed class SeqServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public SeqServer(int port)
    {
        Url = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        _ = AcceptLoop();
    }

    public string Url { get; }

    public BlockingCollection<(string ApiKey, string Body)> Received { get; } = new();

    private async Task AcceptLoop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }
            if (ctx.Request.HttpMethod == "POST" && ctx.Request.Url!.AbsolutePath == "/api/events/raw")
            {
                var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
                var apiKey = ctx.Request.Headers["X-Seq-ApiKey"] ?? string.Empty;
                Console.WriteLine($"event (api key '{apiKey}'): {body}");
                Received.Add((apiKey, body));
                ctx.Response.StatusCode = 201;
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
            ctx.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
