/*
 * Loads the scene from given PlayerPrefs and checks what launch alone does. It checks whether the
 * intro or the tutorial opens, whether music plays and how saved coins and best score are shown.
 * It also checks that launch posts a user lookup and signs in to Play Games.
 */
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void Launch_OpensIntroWithMusicScoresAndLookup()
    {
        // Counted before Launch so the lookup that launch posts is among the posts searched.
        int posts = Posts().Length;
        Launch(("isTutorialDone", 1), ("totalCoin", 1234));
        PlayerPrefs.SetFloat("BestScore", 0);

        Assert.True(PopupManager.instance.introPopup.gameObject.activeSelf);
        Assert.False(TutorialManager.instance.tutorialPanel.activeSelf);
        Assert.False(BannerView.isShown);
        Assert.True(GlobalBgmManager.instance.audioSource.isPlaying);
        Assert.Equal("Game", GlobalBgmManager.instance.audioSource.clip.name);
        // 1234 saved coins display with a thousands comma.
        Assert.Equal("1,234", CoinManager.instance.coinText.text);
        Assert.Equal("0.00", ScoreManager.instance.bestScoreText.text);
        Assert.Contains(Posts().Skip(posts), p => p.StartsWith("user_login/lookup game_id=2&mac_address="));
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
    }

    [Fact]
    public void FirstLaunch_OpensTutorialInsteadOfIntro()
    {
        Launch();
        Assert.True(TutorialManager.instance.tutorialPanel.activeSelf);
        Assert.False(PopupManager.instance.introPopup.gameObject.activeSelf);
        // With no tutorial flag saved the game starts in tutorial mode.
        Assert.True(GameManager.instance.isTutorial);
    }

    [Fact]
    public void MusicTurnedOff_StaysSilentAtLaunch()
    {
        Launch(("isTutorialDone", 1), ("BgmOn", 0));
        Assert.False(GlobalBgmManager.instance.audioSource.isPlaying);
    }
}
