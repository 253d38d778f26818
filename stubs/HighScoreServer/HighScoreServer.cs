// Stand-in for the game's high-score server, which cannot be had here. It serves, on a loopback
// port it is given:
//   GET  /api/GetHighScores  the ten highest stored scores, as a JSON list of {Name, Amount, When}
//   POST /api/PostHighScore  stores the posted score and answers 1134
// Each refuses (401) a request whose x-api-key header is not the key in HIGH_SCORE_API_KEY. The
// scores are kept in a JSON file, so they last between runs.
// Usage: HighScoreServer PORT [FILE]
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

public sealed class HighScoreServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string file;
    readonly string key;

    public HighScoreServer(int port, string file, string key)
    {
        this.file = file;
        this.key = key;
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(Serve);
    }

    public static void Main(string[] args)
    {
        var port = int.Parse(args[0]);
        using var server = new HighScoreServer(port, args.Length > 1 ? args[1] : "high-scores.json", Environment.GetEnvironmentVariable("HIGH_SCORE_API_KEY"));
        Console.WriteLine($"Serving high scores on http://127.0.0.1:{port}/");
        Thread.Sleep(Timeout.Infinite);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            var (status, answer) = Answer(context.Request);
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    (int, string) Answer(HttpListenerRequest request)
    {
        if (string.IsNullOrEmpty(key) || request.Headers["x-api-key"] != key)
            return (401, "");
        lock (listener)
        {
            var scores = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsArray() : new JsonArray();
            switch (request.HttpMethod, request.Url.AbsolutePath)
            {
                case ("GET", "/api/GetHighScores"):
                    return (200, new JsonArray(scores.OrderByDescending(s => (int)s["Amount"]).Take(10).Select(s => s.DeepClone()).ToArray()).ToJsonString());
                case ("POST", "/api/PostHighScore"):
                    JsonObject score;
                    try
                    {
                        score = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd()).AsObject();
                        _ = (int)score["Amount"];
                    }
                    catch (Exception)
                    {
                        return (400, "");
                    }
                    scores.Add(score);
                    File.WriteAllText(file, scores.ToJsonString());
                    return (200, "1134");
                default:
                    return (404, "");
            }
        }
    }

    public void Dispose() => listener.Close();
}
