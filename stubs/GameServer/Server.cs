// Stand-in for the game's server: serves /rest/game-server/ on 127.0.0.1 with HttpListener.
//   GET  check          -> TRUE
//   POST <path>         -> records "path field=value&..." (values URL-decoded), answers {"response":{"affected":1}}
//   GET  banner/lookup  -> {"response":[...]} from the banner JSON file (array of objects), [] without one
//   anything else       -> 404
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer;

public class Server
{
    const string Root = "/rest/game-server/";

    public readonly List<string> Posts = new List<string>(); // lock (Posts) when reading

    readonly HttpListener listener = new HttpListener();
    readonly string bannerFile;

    Server(int port, string bannerFile)
    {
        this.bannerFile = bannerFile;
        listener.Prefixes.Add($"http://127.0.0.1:{port}{Root}");
    }

    public static Server Start(int port, string bannerFile)
    {
        var server = new Server(port, bannerFile);
        server.listener.Start();
        new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
        return server;
    }

    public void Stop()
    {
        try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
    }

    void Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; } // listener stopped
            try { Handle(ctx); }
            catch (Exception e) { Console.Error.WriteLine("GameServer error: " + e.Message); }
            finally { try { ctx.Response.Close(); } catch (Exception) { } }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string abs = req.Url.AbsolutePath;
        string path = abs.StartsWith(Root) ? abs.Substring(Root.Length) : abs;

        if (req.HttpMethod == "GET" && path == "check")
            Reply(ctx, 200, "text/plain", "TRUE");
        else if (req.HttpMethod == "POST" && path.Length > 0)
        {
            string body;
            using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
                body = reader.ReadToEnd();
            var fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair =>
            {
                int eq = pair.IndexOf('=');
                return eq < 0 ? WebUtility.UrlDecode(pair)
                    : WebUtility.UrlDecode(pair.Substring(0, eq)) + "=" + WebUtility.UrlDecode(pair.Substring(eq + 1));
            });
            string line = path + " " + string.Join("&", fields);
            lock (Posts) Posts.Add(line);
            lock (Console.Out) { Console.Out.WriteLine(line); Console.Out.Flush(); }
            Reply(ctx, 200, "application/json", "{\"response\":{\"affected\":1}}");
        }
        else if (req.HttpMethod == "GET" && path == "banner/lookup")
            Reply(ctx, 200, "application/json", "{\"response\":" + Banners() + "}");
        else
            Reply(ctx, 404, "text/plain", "Not Found");
    }

    string Banners()
    {
        if (string.IsNullOrEmpty(bannerFile)) return "[]";
        using var doc = JsonDocument.Parse(File.ReadAllText(bannerFile)); // re-read per request
        if (doc.RootElement.ValueKind != JsonValueKind.Array)
            throw new InvalidDataException(bannerFile + " does not hold a JSON array");
        return doc.RootElement.GetRawText();
    }

    static void Reply(HttpListenerContext ctx, int status, string type, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type + "; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
