/*
 * Checks number rules through the game's managers: score-mark windows, the score cap and coin
 * text. It also covers the daily present's reset and the running totals of score and games behind
 * their achievements. Saved values go in through PlayerPrefs before or during a run and are read
 * back once the finish popup opens.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void ScoreMarks_UnlockOnlyWithinTheirWindow()
    {
        Launch(("isTutorialDone", 1));
        var reported = PlayGamesPlatform.Instance.reportedAchievements;
        ScoreManager.instance.nowScore = 79.95f;
        // 79.95 plus 0.03 reports the 80 mark, and the reported list holds only that id.
        ScoreManager.instance.SetNowScore(0.03f);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_SCORE_NOW_80" }, reported);
        ScoreManager.instance.nowScore = 119.96f;
        // 119.96 plus 0.1 is 120.06, past 120, yet nothing more is reported.
        ScoreManager.instance.SetNowScore(0.1f);
        Assert.Single(reported);
        ScoreManager.instance.SetNowScore(2000000);
        // A 2,000,000 step shows 1,000,000.00, so the shown score stops at one million.
        Assert.Equal("1,000,000.00", ScoreManager.instance.nowScoreText.text);
    }

    [Fact]
    public void CoinText_PlainUpTo999_ThousandsWithCommas()
    {
        Launch(("isTutorialDone", 1));
        CoinManager coins = CoinManager.instance;
        Assert.Equal("0", coins.GetThousandCommaText(0));
        Assert.Equal("999", coins.GetThousandCommaText(999));
        Assert.Equal("1,000", coins.GetThousandCommaText(1000));
        Assert.Equal("1,234,567", coins.GetThousandCommaText(1234567));
    }

    [Fact]
    public void Present_ResetsOnANewDay_AndStaysAtTheLastAmount()
    {
        // Nine presents taken and a take time of now give a locked present of 150 coins.
        StartRun(("PresentGottenCount", 9));
        PlayerPrefs.SetString("PresentGottenTime", DateTime.Now.ToString());
        WaitForFinishPopup();
        FinishPopup finish = PopupManager.instance.finishPopup;
        Assert.Equal("150", finish.presentCoin.text);
        Assert.False(finish.presentButton.enabled);

        Do("tap FinishPopup.OnClickRetry");
        // Dated a day back, the count resets: 25 coins, enabled, and the saved count removed.
        PlayerPrefs.SetString("PresentGottenTime", DateTime.Now.AddDays(-1).ToString());
        WaitForFinishPopup();
        Assert.Equal("25", finish.presentCoin.text);
        Assert.True(finish.presentButton.enabled);
        Assert.False(PlayerPrefs.HasKey("PresentGottenCount"));
    }

    [Fact]
    public void AccumulatedScoreAndGameCount_ReachTheirAchievements_ContinueCountsOnce()
    {
        // 95 plus the run's floored score passes 100, and this run is the 10th game.
        StartRun(("accumScore", 95), ("gameCount", 9));
        Survive(6);
        PlayerController.instance.isImmortal = false;
        WaitForFinishPopup();
        int first = Mathf.FloorToInt(ScoreManager.instance.nowScore);
        Assert.Equal(95 + first, PlayerPrefs.GetInt("accumScore"));
        Assert.Equal(10, PlayerPrefs.GetInt("gameCount"));
        Assert.Contains("ACHIEVEMENT_ID_SCORE_100", PlayGamesPlatform.Instance.reportedAchievements);
        Assert.Contains("ACHIEVEMENT_ID_GAME_COUNT_10", PlayGamesPlatform.Instance.reportedAchievements);

        // After a continue the run's score so far is not counted twice.
        Do("tap FinishPopup.oneMoreButton");
        WaitForFinishPopup();
        // The total is 95 plus the final floored score, so the score before the continue is not
        // counted twice.
        Assert.Equal(95 + Mathf.FloorToInt(ScoreManager.instance.nowScore), PlayerPrefs.GetInt("accumScore"));
    }
}
