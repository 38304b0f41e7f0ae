// Stand-in for the game's server: its command line (port, optional banner file); see Server.cs.
namespace GameServer;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: GameServer <port> [bannerFile.json]");
            return 2;
        }
        var server = Server.Start(port, args.Length > 1 ? args[1] : null);
        Console.WriteLine($"GameServer listening on http://127.0.0.1:{port}/rest/game-server/");
        Console.Out.Flush();

        // Runs until Ctrl-C / SIGTERM (stdin is not watched, so </dev/null keeps it running).
        var done = new ManualResetEvent(false);
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
        done.WaitOne();
        server.Stop();
        return 0;
    }
}
