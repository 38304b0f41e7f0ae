// The example host's typed input: tap, swipe, back, wait and show, one command a line. The tests
// drive the game through the same commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line; false once the host should stop.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Runs of spaces split as one, so a blank or space-only line yields no words and runs no
        // frame.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "tap": Tap(words[1], output); break;
            // dx and dy are pixels per frame and the frame count defaults to 1; "swipe 10 0 3"
            // steps five frames.
            case "swipe": Swipe(Parse(words[1]), Parse(words[2]), words.Length > 3 ? int.Parse(words[3]) : 1); break;
            // One frame with no touches and Escape held, which Unity reports for the Android back
            // button.
            case "back": Host.Step(null, new[] { KeyCode.Escape }); break;
            case "wait": Host.Run(Parse(words[1])); break;
            case "show": Show(output); break;
            case "quit": return false;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
        // The game can ask to quit during any command, so the host stops then too, not only on
        // "quit".
        return !Host.quitRequested;
    }

    /// <summary>
    /// Invariant culture reads "0.5" as a half under any system locale.
    /// </summary>
    static float Parse(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

    // All components of that type in the scene, in scene order, inactive ones too.
    public static List<Component> FindAll(string typeName)
    {
        var found = new List<Component>();
        // Matches the runtime type's short name exactly, ignoring base classes and namespaces; the
        // order follows Host.Objects, which is what Tap's index counts.
        foreach (GameObject go in Host.Objects())
            foreach (Component c in go.GetComponents<Component>())
                if (c.GetType().Name == typeName) found.Add(c);
        return found;
    }

    /// <summary>What a touch on that button does: `Component[index].member`, a Button field or a method.</summary>
    public static void Tap(string target, TextWriter output)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), member = target.Substring(dot + 1);
        int index = 0;
        List<Component> found = FindAll(typeName);
        // Trailing digits pick one of several instances. The split is at the last dot, so
        // "PlayerShopCard3.x" gives the type name "PlayerShopCard3". No type has that name, so
        // digits is "3" and the fourth PlayerShopCard is used. A name that matches as written
        // keeps index 0.
        string digits = new string(typeName.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
        if (found.Count == 0 && digits.Length > 0)
        {
            index = int.Parse(digits);
            found = FindAll(typeName.Substring(0, typeName.Length - digits.Length));
        }
        // Covers an unknown type (empty list, index 0) and an index past the last instance; this
        // return steps no frame.
        if (index >= found.Count) { output.WriteLine("no such component: " + typeName); return; }
        Component c = found[index];
        FieldInfo field = c.GetType().GetField(member);
        try
        {
            // A public Button field is pressed through onClick only while the Button is enabled
            // and active in the hierarchy, as a touch would need.
            if (field != null && field.FieldType == typeof(Button))
            {
                var button = (Button)field.GetValue(c);
                if (button.enabled && button.gameObject.activeInHierarchy) button.onClick.Invoke();
                else output.WriteLine(target + " is not active");
            }
            else
            {
                // Otherwise the member is a public or private method of the component's own type,
                // and each parameter gets its declared default value. An overloaded name makes
                // GetMethod throw, which the catch logs.
                MethodInfo method = c.GetType().GetMethod(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (method == null) output.WriteLine("no such member: " + target);
                else if (!c.gameObject.activeInHierarchy) output.WriteLine(target + " is not active");
                else method.Invoke(c, method.GetParameters().Select(p => p.DefaultValue).ToArray());
            }
        }
        catch (Exception e) { Host.LogException(e); }
        // Every tap that found its component steps one frame, even after a message or a logged
        // exception.
        Host.Step();
    }

    /// <summary>A finger goes down, moves (dx, dy) pixels each frame for that many frames, and is lifted.</summary>
    public static void Swipe(float dx, float dy, int frames)
    {
        // A swipe takes frames + 2 frames in all: "swipe 5 -5 4" gives Began, four Moved frames of
        // (5, -5), 20 pixels each way, then Ended.
        Host.Step(new[] { new Touch { phase = TouchPhase.Began } });
        for (int i = 0; i < frames; i++)
            Host.Step(new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy), deltaTime = Host.FrameTime } });
        Host.Step(new[] { new Touch { phase = TouchPhase.Ended } });
    }

    /// <summary>The open popups, every active Text that shows something, the player, what is on the field and the counters.</summary>
    public static void Show(TextWriter output)
    {
        var popups = new List<string>();
        // A PopupManager field holding a component or GameObject is listed while its own object is
        // active (activeSelf, not the hierarchy); the AdMobManager field is left out.
        foreach (FieldInfo f in typeof(PopupManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = f.GetValue(PopupManager.instance);
            GameObject go = v is Component ? ((Component)v).gameObject : v as GameObject;
            if (go != null && !(v is AdMobManager) && go.activeSelf) popups.Add(go.name);
        }
        if (TutorialManager.instance.tutorialPanel.activeSelf) popups.Add("Tutorial");
        output.WriteLine("popups: " + string.Join(", ", popups));
        // Non-empty Texts on objects active in the hierarchy print as parent/name: text, with line
        // breaks shown as " / " to keep one output line each.
        foreach (GameObject go in Host.Objects())
            foreach (Text text in go.GetComponents<Text>())
                if (go.activeInHierarchy && text.text != "") output.WriteLine("  " + (go.transform.parent == null ? "" : go.transform.parent.gameObject.name + "/") + go.name + ": " + text.text.Replace("\n", " / "));
        PlayerController player = PlayerController.instance;
        output.WriteLine(string.Format("player {0} facing {1:F0} stamina {2:F1}/{3}{4}", player.playerWrapper.transform.localPosition, player.transform.rotation.eulerAngles.z,
            player.current_stamina, player.max_stamina, player.staminaZoneArrow.activeSelf ? "  stamina-zone arrow" : ""));
        // A guard is "tired" when it no longer follows or its death coroutine runs, else "fleeing"
        // while either alert shows, else "chasing".
        foreach (SecurityGuardWrapper guard in SecurityGuardManager.instance.usingPool)
            output.WriteLine(string.Format("  guard {0} {1}", guard.transform.position, !guard.securityGuard.following || guard.justDieCoroutineRunning ? "tired"
                : guard.securityGuard.alert01.activeSelf || guard.securityGuard.alert02.activeSelf ? "fleeing" : "chasing"));
        // The bird's warning object sits in a private field, so it is read by reflection.
        FieldInfo warning = typeof(Bird).GetField("warning", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (Bird bird in BirdManager.instance.usingPool)
            output.WriteLine(string.Format("  bird {0} {1}", bird.transform.position, (warning.GetValue(bird) as GameObject) != null ? "warning" : "flying"));
        // Dropping four letters from the type name prints ItemBall as "ball".
        foreach (Items item in ItemManager.instance.itemInField.GetComponentsInChildren<Items>())
            output.WriteLine(string.Format("  item {0} {1}", item.GetType().Name.Substring(4).ToLower(), item.GetGameObject().transform.position));
        foreach (Coin coin in CoinManager.instance.coinInField.GetComponentsInChildren<Coin>())
            output.WriteLine("  coin " + coin.transform.position);
        CornManager corners = GameManager.instance.cornManager;
        // GoldZone prints as "gold"; corners whose object is inactive are left out.
        foreach (GameObject corner in new[] { corners.topLeftCorn, corners.topRightCorn, corners.botLeftCorn, corners.botRightCorn })
            if (corner.activeSelf) output.WriteLine(string.Format("  zone {0} {1}", corner.GetComponent<MonoBehaviour>().GetType().Name.Replace("Zone", "").ToLower(), corner.transform.position));
        if (EffectManager.instance.blackPanel.activeSelf) output.WriteLine("  banner " + EffectManager.instance.textImage.sprite.name);
        if (GameManager.instance.rain.RainIntensity > 0.001f) output.WriteLine(string.Format("  rain {0:F2}", GameManager.instance.rain.RainIntensity));
        AudioSource music = GlobalBgmManager.instance.audioSource;
        output.WriteLine("music " + (music.isPlaying ? music.clip.name : "off") + "  last sound " + (GlobalSFXManager.instance.sfxSource.lastOneShot == null ? "none" : GlobalSFXManager.instance.sfxSource.lastOneShot.name));
        output.WriteLine(string.Format("coins {0}  score {1:F2}  guards {2}  birds {3}  banner ad {4}  exceptions {5}",
            CoinManager.instance.totalCoin, ScoreManager.instance.nowScore, SecurityGuardManager.instance.usingPool.Count,
            BirdManager.instance.usingPool.Count, BannerView.isShown ? "shown" : "hidden", Host.exceptions.Count));
    }
}
