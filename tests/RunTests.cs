/*
 * Plays runs in the live scene and checks the flow of a game. It covers the countdown before play,
 * swipes that move and tire the player, and the rain and corners past forty seconds. It also
 * covers what a hit does: the run kept after a self-continue, and the slowdown into a finish popup
 * that saves, posts and reports. GameOverTests also counts interstitial ads over a series of
 * retries, with and without the no-ads pref.
 */
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void PlayGame_CountsDownThenSpawnsAndScores()
    {
        // Launches without StartRun so the countdown itself can be watched.
        Launch(("isTutorialDone", 1), ("HasPlayer1", 1), ("HasPlayer2", 1), ("HasPlayer3", 1), ("HasPlayer4", 1), ("HasPlayer5", 1));
        Do("tap IntroPopup.OnClickPlayGame");
        Assert.False(PopupManager.instance.introPopup.gameObject.activeSelf);
        // Pressing play freezes time and shows the banner.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(BannerView.isShown);
        // Still counting down at 3.5 seconds, in play by 7.5.
        Do("wait 3.5");
        Assert.True(PopupManager.instance.countDownPopup.gameObject.activeSelf);
        Assert.False(GameManager.instance.isGaming);
        Do("wait 4");
        Assert.False(PopupManager.instance.countDownPopup.gameObject.activeSelf);
        Assert.True(GameManager.instance.isGaming);
        Assert.NotEmpty(SecurityGuardManager.instance.usingPool);
        Assert.Single(CoinManager.instance.coinInField.GetComponentsInChildren<Coin>());
        float score = ScoreManager.instance.nowScore;
        Survive(10);
        // Ten seconds add more than 9 to the score.
        Assert.True(ScoreManager.instance.nowScore > score + 9);
        Assert.True(BirdManager.instance.usingPool.Count + ItemManager.instance.itemsInField.Count > 0);
    }

    [Fact]
    public void Swipe_MovesTurnsAndDrainsStaminaUntilHalfSpeed()
    {
        StartRun();
        Vector2 start = PlayerPosition;
        Do("swipe 30 0 5");
        Assert.True(PlayerPosition.x > start.x + 1);
        // A z angle above 180 is a negative, clockwise turn.
        Assert.True(PlayerController.instance.transform.rotation.eulerAngles.z > 180);
        Assert.True(PlayerController.instance.current_stamina < PlayerController.instance.max_stamina);

        // Nearly empty stamina runs out during this swipe, emptying the bar and switching the
        // music.
        PlayerController.instance.current_stamina = 0.1f;
        Do("swipe -30 0 5");
        Assert.Equal(0f, PlayerController.instance.filledStaminaBar.fillAmount);
        Assert.Equal(GlobalBgmManager.Bgm.StaminaZero, GlobalBgmManager.instance.currentBgm);
        Vector2 before = PlayerPosition;
        Do("swipe -30 0 1");
        Assert.True(PlayerController.instance.staminaZoneArrow.activeSelf);
        // With no stamina a one-count swipe moves between 0.2 and 0.4 units.
        Assert.InRange(before.x - PlayerPosition.x, 0.2f, 0.4f);
    }

    [Fact]
    public void PastFortySeconds_RainsThenNextStageWithTwoCorners()
    {
        StartRun();
        Survive(39.5f);
        Assert.False(GameManager.instance.isRaining);
        Survive(1);
        Assert.True(GameManager.instance.isRaining);
        Assert.Contains("ACHIEVEMENT_ID_SCORE_NOW_40", PlayGamesPlatform.Instance.reportedAchievements);
        // The rain starts at exactly 40 seconds of elapsed time.
        Assert.Equal(40f, GameManager.instance.elapsedTime);
        Survive(2);
        Assert.True(GameManager.instance.rain.RainIntensity > 0.5f);
        Survive(3);
        Assert.False(GameManager.instance.isRaining);
        CornManager corns = GameManager.instance.cornManager;
        // Once the rain ends, the next stage opens two of the four corners.
        Assert.Equal(2, new[] { corns.topLeftCorn, corns.topRightCorn, corns.botLeftCorn, corns.botRightCorn }.Count(c => c.activeSelf));
        Survive(1);
        // Stage 1 is the hakikjin pattern: normal guards at 1.5 times their speed.
        Assert.Contains(SecurityGuardManager.instance.usingPool, g => g.securityGuard.speed == 3f);

        // Past twenty minutes of play the hakikjin waves still come at least a second apart.
        GameManager.instance.elapsedTime = 1401;
        int guards = SecurityGuardManager.instance.usingPool.Count;
        // Steps frame by frame until a new wave adds guards, so the half second that follows
        // starts just after a wave.
        for (int i = 0; i < 600 && SecurityGuardManager.instance.usingPool.Count <= guards; i++) Host.Step();
        guards = SecurityGuardManager.instance.usingPool.Count;
        Survive(0.5f);
        // No guards were added within that half second.
        Assert.True(SecurityGuardManager.instance.usingPool.Count <= guards);
    }

    [Fact]
    public void HitInTheRain_TheRunGoesOnAtItsStage()
    {
        StartRun(("PlayerId", 5));
        Survive(40.5f);
        Assert.True(GameManager.instance.isRaining);
        // The hit; character 5 continues by itself.
        GameManager.instance.GameOver();
        Survive(12);
        Assert.True(GameManager.instance.isGaming);
        CornManager corns = GameManager.instance.cornManager;
        // After the hit one corner is open and no guard moves at speed 3.
        Assert.Single(new[] { corns.topLeftCorn, corns.topRightCorn, corns.botLeftCorn, corns.botRightCorn }, c => c.activeSelf);
        Assert.DoesNotContain(SecurityGuardManager.instance.usingPool, g => g.securityGuard.speed == 3f);
    }
}

public class GameOverTests : GameTest
{
    [Fact]
    public void Hit_SlowsDownThenFinishPopupSavesPostsAndReports()
    {
        StartRun(("BestScore", 0));
        int posts = Posts().Length;
        PlayerController.instance.isImmortal = false;
        // Frame-steps, up to 1200 times, until a hit ends play.
        for (int i = 0; i < 1200 && GameManager.instance.isGaming; i++) Host.Step();
        Assert.False(GameManager.instance.isGaming);
        // The hit drops time to slow motion at 0.3.
        Assert.Equal(0.3f, Time.timeScale);
        Do("wait 1.8");
        Assert.True(GameManager.instance.failTextImage.activeSelf);
        WaitForFinishPopup();

        FinishPopup finish = PopupManager.instance.finishPopup;
        float score = ScoreManager.instance.nowScore;
        Assert.Equal(ScoreManager.instance.GetNowScore(), finish.nowScoreText.text);
        Assert.Equal("Best " + ScoreManager.instance.GetNowScore(), finish.bestScoreText.text);
        // Starting from a best of 0, this run's score becomes the saved best.
        Assert.Equal(score, PlayerPrefs.GetFloat("BestScore"));
        Assert.Contains(Posts().Skip(posts), p => p.StartsWith("invader/play/finish") && p.Contains("score=" + score) && p.EndsWith("is_retry=0"));
        // The leaderboard gets the score times 100 as an integer, for example 12.34 becomes 1234.
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("LEADERBOARD_ID_GENERAL", (int)(score * 100)), PlayGamesPlatform.Instance.reportedScores);
        Assert.Contains("ACHIEVEMENT_ID_GAME_COUNT_1", PlayGamesPlatform.Instance.reportedAchievements);
        Assert.Equal(0, InterstitialAd.shownCount - interstitials);
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this holds the ad count when that test starts.
    /// </summary>
    int interstitials = InterstitialAd.shownCount;

    [Fact]
    public void Interstitial_NeverAfterFirstGame_SometimesLater_NeverWithNoAds()
    {
        StartRun();
        WaitForFinishPopup();
        Assert.Equal(interstitials, InterstitialAd.shownCount);
        for (int game = 0; game < 6; game++)
        {
            Do("tap FinishPopup.OnClickRetry");
            WaitForFinishPopup();
        }
        // Six more games show between one and five interstitials.
        Assert.InRange(InterstitialAd.shownCount - interstitials, 1, 5);

        // With isNoAd set, no retry shows the banner and no further interstitial is shown.
        StartRun(("isNoAd", 1));
        for (int game = 0; game < 5; game++)
        {
            WaitForFinishPopup();
            Do("tap FinishPopup.OnClickRetry");
            Assert.False(BannerView.isShown);
        }
        int shown = InterstitialAd.shownCount;
        WaitForFinishPopup();
        Assert.Equal(shown, InterstitialAd.shownCount);
    }
}
