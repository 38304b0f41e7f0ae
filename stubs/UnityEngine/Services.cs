// Stand-in for the Unity engine (UnityEngine): time, input, PlayerPrefs, Application, Screen,
// SystemInfo and Debug, as a phone would give them to the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }

        internal static void BeginFrame(float frame)
        {
            frameCount++;
            unscaledDelta = frame;
            // The frame is passed on whole; Unity caps deltaTime at Time.maximumDeltaTime, so one
            // long frame here can move time further than it would on a device.
            scaledDelta = frame * timeScale;
            time += scaledDelta;
            unscaledTime += frame;
        }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; time = unscaledTime = scaledDelta = unscaledDelta = 0; frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static KeyCode[] frameKeys = new KeyCode[0];
        public static Touch[] touches { get { return frameTouches; } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static bool GetKeyDown(KeyCode key) { return Array.IndexOf(frameKeys, key) >= 0; }

        internal static void SetFrame(Touch[] touches, KeyCode[] keys)
        {
            frameTouches = touches ?? new Touch[0];
            frameKeys = keys ?? new KeyCode[0];
        }
    }

    // Kept in a text file (one `type key value` a line) whose path comes from PLAYERPREFS_FILE,
    // default playerprefs.txt in the working folder; read at first use, written on Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string[]>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) values[Uri.UnescapeDataString(parts[1])] = new[] { parts[0], Uri.UnescapeDataString(parts[2]) };
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static string Get(string key, string type) { string[] v; return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null; }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) }; }
        public static void SetFloat(string key, float value) { Values[key] = new[] { "f", value.ToString("R", CultureInfo.InvariantCulture) }; }
        public static void SetString(string key, string value) { Values[key] = new[] { "s", value }; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
                sb.Append(pair.Value[0]).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(pair.Value[1])).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Fixed answers: always an Android build, never the editor, on a local-network connection,
        /// whatever machine runs it.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.example.game"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate = -1;

        public static void OpenURL(string url)
        {
            // Records the address for the host and logs it; no browser opens, as one would in
            // Unity.
            Host.openedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Only logs and raises a flag for the host; Unity's Quit ends the player.
            Host.quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always a 1080 by 1920 portrait screen; Unity reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        static string id;

        // Stable on one machine: a hash of its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                    using (SHA1 sha = SHA1.Create())
                        id = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
                return id;
            }
        }
    }

    public static class Debug
    {
        /// <summary>When false, Debug.Log prints nothing (errors still print).</summary>
        public static bool logEnabled = true;

        public static void Log(object message)
        {
            if (logEnabled) Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message) { Log(message); }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("ERROR: " + message);
        }
    }
}
