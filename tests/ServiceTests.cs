/*
 * Exercises ServerAPI's Post and Get against the test server, and ICloudService's int and float
 * storage. Each request reports through exactly one of its two callbacks, and the test waits
 * before checking which one ran. Posts() returns what the server received, so the test can confirm
 * that a request was actually sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void ServerAPI_ChecksThenRequests_CallbacksGetReplyOrError()
    {
        Launch(("isTutorialDone", 1));
        string posted = null, got = null, failed = null;
        ServerAPI.Post("action/log", new Dictionary<string, string> { { "game_id", "2" }, { "type", "1" } }, s => posted = s, e => failed = e);
        ServerAPI.Get("banner/lookup?game_id=2", s => got = s, e => failed = e);
        // The callbacks only run once time passes, so every assertion on them follows a "wait
        // 0.1".
        Do("wait 0.1");
        Assert.Equal("{\"response\":{\"affected\":1}}", posted);
        Assert.Equal("{\"response\":[]}", got);
        Assert.Null(failed);
        // The recorded post is the path followed by the form fields joined with "&" in insertion
        // order, giving "game_id=2&type=1".
        Assert.Contains("action/log game_id=2&type=1", Posts());

        // The check passes but the request itself fails: the error callback gets it.
        got = null;
        ServerAPI.Get("no/such/path", s => got = s, e => failed = e);
        Do("wait 0.1");
        Assert.Null(got);
        Assert.Equal("404 Not Found", failed);

        // With no server, the check fails: the error callback runs and nothing is requested.
        ServerAPI.Domain = "http://127.0.0.1:" + FreePort();
        posted = failed = null;
        ServerAPI.Post("action/log", new Dictionary<string, string> { { "type", "1" } }, s => posted = s, e => failed = e);
        Do("wait 0.1");
        // Domain is restored before the assertions so that a failing assert cannot leave it
        // pointing at the dead port.
        ServerAPI.Domain = serverUrl;
        Assert.Null(posted);
        Assert.False(string.IsNullOrEmpty(failed));
    }

    [Fact]
    public void ICloud_StoresAndReadsBackThroughTheNativeStandIn()
    {
        // A GUID-based key has never been stored, so GetInt returns 0 for it and repeated runs do
        // not read each other's values.
        string key = "best" + Guid.NewGuid().ToString("N");
        Assert.Equal(0, ICloudService.GetInt(key));
        ICloudService.SetInt(key, 42);
        Assert.Equal(42, ICloudService.GetInt(key));
        ICloudService.SetFloat(key + "f", 2.5f);
        // Reading the float 2.5 back as an int yields 2.
        Assert.Equal(2, ICloudService.GetInt(key + "f"));
        // Kept in the file that a new process reads.
        Assert.Contains(key + " 42", File.ReadAllText(Environment.GetEnvironmentVariable("ICLOUD_KV_FILE") ?? "icloud_kv.txt"));
    }
}
