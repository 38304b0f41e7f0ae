// The example host: loads the game's scene, steps frames of 1/60 s and reads commands from standard
// input (see Commands). GAME_SERVER_URL points the game at its server (the stand-in on this machine).
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        ServerAPI.Domain = string.IsNullOrEmpty(server) ? "http://127.0.0.1:8787" : server;
        Host.Reset(Environment.TickCount);
        Scene.Load();
        Host.Run(0.5f);

        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Commands.Execute(line, Console.Out)) break;
        }
        PlayerPrefs.Save();
        Console.WriteLine("exceptions logged: " + Host.exceptions.Count);
        return 0;
    }
}
