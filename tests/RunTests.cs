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
        Launch(("isTutorialDone", 1), ("HasPlayer1", 1), ("HasPlayer2", 1), ("HasPlayer3", 1), ("HasPlayer4", 1), ("HasPlayer5", 1));
        Do("tap IntroPopup.OnClickPlayGame");
        Assert.False(PopupManager.instance.introPopup.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(BannerView.isShown);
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
        Assert.True(PlayerController.instance.transform.rotation.eulerAngles.z > 180);
        Assert.True(PlayerController.instance.current_stamina < PlayerController.instance.max_stamina);

        PlayerController.instance.current_stamina = 0.1f;
        Do("swipe -30 0 5");
        Assert.Equal(0f, PlayerController.instance.filledStaminaBar.fillAmount);
        Assert.Equal(GlobalBgmManager.Bgm.StaminaZero, GlobalBgmManager.instance.currentBgm);
        Vector2 before = PlayerPosition;
        Do("swipe -30 0 1");
        Assert.True(PlayerController.instance.staminaZoneArrow.activeSelf);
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
        Assert.Equal(40f, GameManager.instance.elapsedTime);
        Survive(2);
        Assert.True(GameManager.instance.rain.RainIntensity > 0.5f);
        Survive(3);
        Assert.False(GameManager.instance.isRaining);
        CornManager corns = GameManager.instance.cornManager;
        Assert.Equal(2, new[] { corns.topLeftCorn, corns.topRightCorn, corns.botLeftCorn, corns.botRightCorn }.Count(c => c.activeSelf));
        Survive(1);
        // Stage 1 is the hakikjin pattern: normal guards at 1.5 times their speed.
        Assert.Contains(SecurityGuardManager.instance.usingPool, g => g.securityGuard.speed == 3f);
    }
}
