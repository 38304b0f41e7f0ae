using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// Tests share the engine's and the game's static singletons, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from its own PlayerPrefs file, loads the example's scene against the game-server
/// stand-in on loopback, and ends by asserting that no exception was logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameServer.Server server;
    static string serverBanners;
    static readonly UnityEngine.Purchasing.IStore unpaidStore = UnityEngine.Purchasing.StandardPurchasingModule.store;
    protected static string serverUrl;
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        StartServer(null);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Debug.logEnabled = false;
        // The store's handles are static, as in one app process: each test's scene initializes its own.
        foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(InAppPurchase).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        UnityEngine.Purchasing.StandardPurchasingModule.store = unpaidStore;
    }

    protected static void StartServer(string bannerFile)
    {
        if (server != null && bannerFile == serverBanners) return;
        if (server != null) server.Stop();
        serverBanners = bannerFile;
        int port = FreePort();
        server = GameServer.Server.Start(port, bannerFile);
        serverUrl = "http://127.0.0.1:" + port;
        ServerAPI.Domain = serverUrl;
    }

    protected static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    protected static string[] Posts()
    {
        lock (server.Posts) return server.Posts.ToArray();
    }

    /// <summary>Loads the scene with these PlayerPrefs already saved, and lets it settle.</summary>
    protected void Launch(params (string key, int value)[] prefs)
    {
        Host.Reset(1);
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        Scene.Load();
        Host.Run(0.5f);
    }

    /// <summary>Launches with the tutorial done and every character owned (no free-use popup), taps Play and waits out the countdown.</summary>
    protected void StartRun(params (string key, int value)[] prefs)
    {
        var all = new System.Collections.Generic.List<(string, int)> { ("isTutorialDone", 1) };
        for (int i = 1; i < 6; i++) all.Add(("HasPlayer" + i, 1));
        all.AddRange(prefs);
        Launch(all.ToArray());
        Do("tap IntroPopup.OnClickPlayGame");
        for (int i = 0; i < 100 && !GameManager.instance.isGaming; i++) Do("wait 0.1");
    }

    /// <summary>Lets time pass with the player kept immortal (and left so), so no guard or bird ends the run.</summary>
    protected static void Survive(float seconds)
    {
        for (int i = 0; i < seconds * 10; i++)
        {
            PlayerController.instance.isImmortal = true;
            Do("wait 0.1");
        }
        PlayerController.instance.isImmortal = true;
    }

    /// <summary>Stands still until a guard or bird ends the run and the finish popup is open.</summary>
    protected static void WaitForFinishPopup()
    {
        // A finish popup still sliding out after Retry is the last run's.
        for (int i = 0; i < 10 && PopupManager.instance.finishPopup.gameObject.activeSelf; i++) Do("wait 0.1");
        for (int i = 0; i < 600 && !PopupManager.instance.finishPopup.gameObject.activeSelf; i++) Do("wait 0.1");
        Do("wait 0.5");
    }

    protected static GameObject SpawnItem(GameObject prefab, Vector2 position)
    {
        GameObject item = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        item.transform.SetParent(ItemManager.instance.itemInField.transform);
        ItemManager.instance.itemsInField.Add(item);
        return item;
    }

    protected static void Do(string command) { Commands.Execute(command, TextWriter.Null); }

    protected static Vector2 PlayerPosition { get { return PlayerController.instance.playerWrapper.transform.localPosition; } }

    /// <summary>Swipes the player toward a point, a quarter unit a swipe, until it is there.</summary>
    protected static void WalkTo(Vector2 target, float within = 0.1f)
    {
        for (int i = 0; i < 300; i++)
        {
            // An item banner stops time: wait for it.
            for (int wait = 0; wait < 600 && Time.timeScale == 0; wait++) Host.Step();
            Vector2 d = target - PlayerPosition;
            if (d.magnitude < within) return;
            float step = Math.Min(d.magnitude, 0.25f);
            float pixels = step * 48f / (PlayerController.instance.player.speed * 0.1f) / Time.timeScale;
            Vector2 delta = d.normalized * pixels;
            Commands.Swipe(delta.x, delta.y, 1);
        }
    }

    public virtual void Dispose()
    {
        File.Delete(prefsFile);
        Assert.Empty(Host.exceptions);
    }
}
