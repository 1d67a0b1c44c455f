// Stand-in for the game's server (daily challenge, its files, scores and leaderboard), not the real server.
// The scores are kept in a JSON file, each with the challenge it was sent for.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Answers the daily challenge's HTTP calls with an HttpListener on a prefix (localhost port 3005
/// unless given), handling each request on its own task: a connection check, today's challenge
/// built from the local date, level files read from the ServerFiles folder, posting or updating a
/// score, and a leaderboard of today's scores, highest first. Scores are kept in memory under one
/// lock, loaded from the scores file at start if it exists and rewritten after each add or update.
/// Bad JSON replies 400, an unknown route or missing file or score 404, any other exception 500.
/// Main runs the server until Ctrl+C or process exit.
/// </summary>
public sealed class ChallengeServer : IDisposable {
    const string DateFormat = "yyyy-MM-ddTHH:mm:ss";
    static readonly object Error = new { ok = "error" };

    readonly HttpListener listener = new HttpListener();
    List<ScoreEntry> scores = new List<ScoreEntry>();
    string scoresFile;
    readonly object gate = new object();
    readonly string filesDir = Path.Combine(AppContext.BaseDirectory, "ServerFiles");

    ChallengeServer() { }

    public static ChallengeServer Start(string scoresFile, string prefix = "http://localhost:3005/") {
        if (!prefix.EndsWith('/')) prefix += "/";
        var server = new ChallengeServer { scoresFile = scoresFile };
        if (File.Exists(scoresFile)) server.scores = JsonSerializer.Deserialize<List<ScoreEntry>>(File.ReadAllText(scoresFile));
        server.listener.Prefixes.Add(prefix);
        server.listener.Start();
        Task.Run(server.Loop);
        return server;
    }

    public void Dispose() {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }

    async Task Loop() {
        while (listener.IsListening) {
            HttpListenerContext context;
            try {
                context = await listener.GetContextAsync();
            } catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
                break;
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context) {
        var response = context.Response;
        try {
            Route(context.Request, response);
        } catch (JsonException) {
            TryReply(response, 400);
        } catch (Exception e) {
            Console.Error.WriteLine(e);
            TryReply(response, 500);
        } finally {
            try { response.Close(); } catch (Exception) { }
        }
    }

    void Route(HttpListenerRequest request, HttpListenerResponse response) {
        string path = Uri.UnescapeDataString(request.Url.AbsolutePath).Substring(1);
        switch (request.HttpMethod, path) {
            case ("GET", "connection"):
                Reply(response, 200, new { ok = "ok" });
                break;
            case ("GET", "challenge/today"):
                Reply(response, 200, Today());
                break;
            case ("GET", _) when path.StartsWith("files/"):
                SendFile(response, path.Substring("files/".Length));
                break;
            case ("POST", "score"):
                AddScore(response, ReadEntry(request));
                break;
            case ("PUT", "score"):
                UpdateScore(response, ReadEntry(request));
                break;
            case ("GET", "leaderboard"):
                lock (gate) {
                    Reply(response, 200, new { ok = "ok", scoresDB = scores.Where(s => s.Challenge == TodayId()).OrderByDescending(s => s.Score).ToArray() });
                }
                break;
            default:
                Reply(response, 404, Error);
                break;
        }
    }

    static string Day() => DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

    static string TodayId() => "challenge-" + Day();

    static object Today() {
        DateTime now = DateTime.Now;
        string day = Day();
        var level = new {
            _id = "level-" + day, name = "Daily cubes", file = "challenge_level.json",
            img_color = "challenge_color.png", img_bw = "challenge_bw.png"
        };
        var challenge = new {
            _id = TodayId(), date_start = now.Date.ToString(DateFormat, CultureInfo.InvariantCulture),
            level, img = "challenge_banner.png"
        };
        return new { ok = "ok", challengeDB = new[] { challenge }, time = now.ToString(DateFormat, CultureInfo.InvariantCulture) };
    }

    void SendFile(HttpListenerResponse response, string name) {
        string file = Path.Combine(filesDir, name);
        if (name.Length == 0 || name.Contains('/') || name.Contains('\\') || name.Contains("..") || !File.Exists(file)) {
            Reply(response, 404, Error);
            return;
        }
        byte[] bytes = File.ReadAllBytes(file);
        string extension = Path.GetExtension(name).ToLowerInvariant();
        response.ContentType = extension == ".png" ? "image/png" : extension == ".json" ? "application/json" : "application/octet-stream";
        Write(response, 200, bytes);
    }

    void AddScore(HttpListenerResponse response, ScoreEntry entry) {
        lock (gate) {
            var stored = new ScoreEntry { Id = Guid.NewGuid().ToString("N"), Nick = entry.Nick, Score = entry.Score, Challenge = TodayId() };
            scores.Add(stored);
            Save();
            Reply(response, 200, new { ok = "ok", scoreDB = stored });
        }
    }

    void UpdateScore(HttpListenerResponse response, ScoreEntry entry) {
        lock (gate) {
            var stored = scores.Find(s => s.Id == entry.Id);
            if (stored == null) {
                Reply(response, 404, Error);
                return;
            }
            stored.Nick = entry.Nick;
            stored.Score = entry.Score;
            Save();
            Reply(response, 200, new { ok = "ok", scoreDB = stored });
        }
    }

    void Save() => File.WriteAllText(scoresFile, JsonSerializer.Serialize(scores));

    static ScoreEntry ReadEntry(HttpListenerRequest request) {
        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        return JsonSerializer.Deserialize<ScoreEntry>(reader.ReadToEnd()) ?? throw new JsonException("Empty body");
    }

    static void Reply(HttpListenerResponse response, int status, object body) {
        response.ContentType = "application/json";
        Write(response, status, JsonSerializer.SerializeToUtf8Bytes(body));
    }

    static void TryReply(HttpListenerResponse response, int status) {
        try { Reply(response, status, Error); } catch (Exception) { }
    }

    static void Write(HttpListenerResponse response, int status, byte[] bytes) {
        response.StatusCode = status;
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static void Main(string[] args) {
        string prefix = args.Length > 0 ? args[0] : "http://localhost:3005/";
        string scoresFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "scores.json");
        using var server = Start(scoresFile, prefix);
        Console.WriteLine("Challenge server listening on " + prefix);
        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
        stop.WaitOne();
    }

    sealed class ScoreEntry {
        [JsonPropertyName("_id")] public string Id { get; set; }
        [JsonPropertyName("nick")] public string Nick { get; set; }
        [JsonPropertyName("score")] public int Score { get; set; }
        [JsonPropertyName("challenge")] public string Challenge { get; set; }
    }
}
