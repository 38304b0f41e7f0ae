/*
 * Walks the intro's menus by tap and back-key commands. Settings pause time and switch sound and
 * music, and the back key closes stacked popups from the top before asking to quit. Links, Play
 * Games screens, a promotion banner served by a restarted loopback server and a tutorial replay
 * each get a test. Quit requests and opened URLs are read from Host.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Checks only the popup's own active flag, whatever its parents' state.
    /// </summary>
    static bool Open(Component popup) { return popup.gameObject.activeSelf; }

    [Fact]
    public void Settings_PausesTogglesSoundAndMusic_Credits_Restore_Exit()
    {
        Launch(("isTutorialDone", 1));
        Do("tap PopupManager.OpenSettingPopup");
        // Opening settings pauses the game by setting time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Do("tap SettingPopup.BgmOnOff");
        Assert.False(GlobalBgmManager.instance.audioSource.isPlaying);
        // Each toggle saves its state to PlayerPrefs, 0 meaning off.
        Assert.Equal(0, PlayerPrefs.GetInt("BgmOn"));
        Do("tap SettingPopup.SoundOnOff");
        Assert.False(GlobalSFXManager.instance.isSFXOn);
        Assert.Equal(0, PlayerPrefs.GetInt("SFXOn"));
        // A second music tap starts it again, so the button flips the setting rather than only
        // muting.
        Do("tap SettingPopup.BgmOnOff");
        Assert.True(GlobalBgmManager.instance.audioSource.isPlaying);

        Do("tap SettingPopup.OnClickCredit");
        Assert.True(Open(PopupManager.instance.creditPopup));
        Do("tap CreditPopup.ClosePopup");
        Do("tap SettingPopup.OnClickRestore");
        Assert.False(PopupManager.instance.loadingPopup.activeSelf);

        Do("tap SettingPopup.ClosePopup");
        Do("wait 0.5");
        Assert.False(Open(PopupManager.instance.settingPopup));
        // Closing settings puts time back to normal.
        Assert.Equal(1f, Time.timeScale);

        Do("tap PopupManager.OpenSettingPopup");
        Do("tap SettingPopup.OnClickExitGame");
        // Exit only asks; the quit is requested after the modal's yes.
        Assert.False(Host.quitRequested);
        Do("tap ModalPopup.yesBtn");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void BackKey_ClosesTheTopmostPopupInOrder_ThenAsksToQuit()
    {
        Launch(("isTutorialDone", 1));
        PopupManager popups = PopupManager.instance;
        // Four popups opened in this order, credits last, so the back key must close them in
        // reverse.
        Do("tap PopupManager.OpenPlayerShopPopup");
        Do("tap PopupManager.OpenCoinShopPopup");
        Do("tap PopupManager.OpenSettingPopup");
        Do("tap SettingPopup.OnClickCredit");
        Do("wait 0.5");
        var order = new Component[] { popups.creditPopup, popups.settingPopup, popups.coinShopPopup, popups.playerShopPopup };
        foreach (Component popup in order)
        {
            Do("back");
            Do("wait 0.5");
            Assert.False(Open(popup));
            // After each back, every popup later in the list, that is, below the one just closed,
            // is still open.
            Assert.All(order.SkipWhile(p => p != popup).Skip(1), p => Assert.True(Open(p)));
        }

        // With nothing left open, back asks to quit. A second back dismisses that question without
        // quitting, and a third asks again.
        Do("back");
        Assert.Equal("Are you sure you want to quit?", popups.modalPopup.description.text);
        Do("back");
        Do("wait 0.5");
        Assert.False(Open(popups.modalPopup));
        Assert.False(Host.quitRequested);
        Do("back");
        Do("tap ModalPopup.yesBtn");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void BackKey_OnFinishPopupGoesHome()
    {
        StartRun();
        WaitForFinishPopup();
        Do("back");
        Do("wait 0.5");
        // On the finish popup the back key goes home instead of asking to quit.
        Assert.False(Open(PopupManager.instance.finishPopup));
        Assert.True(Open(PopupManager.instance.introPopup));
    }

    [Fact]
    public void PlayGames_SignsInAndOpensLeaderboardAndAchievements()
    {
        Launch(("isTutorialDone", 1));
        Assert.True(Social.localUser.authenticated);
        Do("tap IntroPopup.OnClickRank");
        // Counters of 1 show each tap opened its screen exactly once.
        Assert.Equal(1, PlayGamesPlatform.Instance.leaderboardUIShown);
        Do("tap GooglePlayGameService.ShowAchievementUI");
        Assert.Equal(1, PlayGamesPlatform.Instance.achievementsUIShown);
    }

    [Fact]
    public void Links_OpenTheirURLs_RateAndFacebookPostActions()
    {
        Launch(("isTutorialDone", 1));
        int posts = Posts().Length;
        Do("tap IntroPopup.OnClickMoreGames");
        Do("tap IntroPopup.OnClickRate");
        Do("tap IntroPopup.OnClickFacebook");
        Do("wait 0.1");
        // The three taps open three URLs, in tap order.
        Assert.Equal(3, Host.openedURLs.Count);
        Assert.Contains("developer?id=", Host.openedURLs[0]);
        Assert.Contains("details?id=", Host.openedURLs[1]);
        Assert.Contains("facebook.com", Host.openedURLs[2]);
        // Two action posts are expected among the taps, one ending in type=3 and one in type=4.
        string[] actions = Posts().Skip(posts).Where(p => p.StartsWith("action/log")).ToArray();
        Assert.Contains(actions, p => p.EndsWith("type=3"));
        Assert.Contains(actions, p => p.EndsWith("type=4"));
    }

    [Fact]
    public void PromotionBanner_OncePerDayWithItsImageAndLink()
    {
        // A GUID in the name keeps the image from clashing with other temp files.
        string png = Path.Combine(Path.GetTempPath(), "banner-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAADklEQVR4nGP4jwQYkDkANvEX6SAXxcIAAAAASUVORK5CYII="));
        string banners = png + ".json";
        // The server's banner list: one entry pointing at the image by file URL, with one link per
        // platform.
        File.WriteAllText(banners, "[{\"img_path\":\"file://" + png + "\",\"link_android\":\"https://promo.example/android\",\"link_ios\":\"https://promo.example/ios\"}]");
        try
        {
            // Restarts the server with this list. The finally block restarts it without one, so
            // later tests see no banner.
            StartServer(banners);
            Launch(("isTutorialDone", 1));
            Assert.True(Open(PopupManager.instance.promotionBannerPopup));
            Assert.Equal(4, PopupManager.instance.promotionBannerPopup.GetComponentsInChildren<UnityEngine.UI.Image>().Single().sprite.texture.width);
            Do("tap PromotionBannerManager.OpenBannerLink");
            // Only the Android link of the two is opened.
            Assert.Equal("https://promo.example/android", Host.openedURLs.Single());
            Do("tap PromotionBannerPopup.ClosePopup");
            Do("wait 0.5");
            Assert.False(Open(PopupManager.instance.promotionBannerPopup));

            // A second launch with the same prefs file shows no banner, as the test name says the
            // banner comes once per day.
            Launch(("isTutorialDone", 1));
            Assert.False(Open(PopupManager.instance.promotionBannerPopup));
        }
        finally
        {
            StartServer(null);
            File.Delete(png);
            File.Delete(banners);
        }
    }

    [Fact]
    public void TutorialButton_ReplaysTheTutorialAndEndsAtTheIntro()
    {
        Launch(("isTutorialDone", 1));
        Do("tap PopupManager.OpenTutorial");
        Assert.True(TutorialManager.instance.tutorialPanel.activeSelf);
        Assert.False(Open(PopupManager.instance.introPopup));
        // Each step's report, as the zones, guards and bird send them.
        TutorialManager tutorial = TutorialManager.instance;
        // Calls the step reports directly, in tutorial order, instead of playing each step out.
        tutorial.CheckGetGold();
        tutorial.EnterSlowZone();
        tutorial.ExitSlowZone();
        tutorial.EnterStaminaZone();
        tutorial.EnterTimeZone();
        tutorial.ExitTimeZone();
        tutorial.GuardLifeTimeOver();
        // Eight immortal seconds bring the tutorial to its steroid step.
        Survive(8);
        Assert.StartsWith("Eat the steroid", tutorial.instructionText.text);
        tutorial.GuardDownBySteroidItem();
        Do("wait 0.5");
        // Finishing the last step closes the tutorial straight back to the intro.
        Assert.False(tutorial.tutorialPanel.activeSelf);
        Assert.False(Open(PopupManager.instance.characterGotPopup));
        Assert.True(Open(PopupManager.instance.introPopup));
    }
}
