/*
 * Drives the finish popup's buttons end to end. Each test starts a run from chosen PlayerPrefs and
 * lets a guard or bird end it. It then taps continue, double coins, present, retry, home or share
 * by command. Assertions read the game's singletons, the popup's widgets and the posts the
 * loopback server has recorded. Only posts after a saved index count, so earlier launch traffic
 * cannot match.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class FinishTests : GameTest
{
    /// <summary>
    /// Read through the singleton on every access rather than stored, so it follows whatever scene
    /// the current test has loaded.
    /// </summary>
    FinishPopup Finish { get { return PopupManager.instance.finishPopup; } }

    [Fact]
    public void Continue_WatchesAdAndGoesOnAtItsStage_OncePerRun()
    {
        // Fifty saved coins let the last assertion show the continue took no coins.
        StartRun(("totalCoin", 50));
        // Three immortal seconds give the run a score and elapsed time above zero. Clearing
        // immortality next lets the following guard or bird end the run.
        Survive(3);
        PlayerController.instance.isImmortal = false;
        WaitForFinishPopup();
        // Saved so the values after the continue can be compared with them. A run that went on has
        // grown past them, and a restart would begin again from zero.
        float score = ScoreManager.instance.nowScore;
        float elapsed = GameManager.instance.elapsedTime;
        int posts = Posts().Length;

        Do("tap FinishPopup.oneMoreButton");
        Do("wait 0.1");
        // The tap logs an action whose query ends in type=7. Skip(posts) limits the search to
        // posts made since the tap.
        Assert.Contains(Posts().Skip(posts), p => p.StartsWith("action/log") && p.EndsWith("type=7"));
        Assert.True(GameManager.instance.isAlreadyOneMore);
        Do("wait 8");
        Assert.False(Finish.gameObject.activeSelf);
        Assert.True(GameManager.instance.isGaming);
        // Both values above the saved ones show the same run went on.
        Assert.True(ScoreManager.instance.nowScore > score);
        Assert.True(GameManager.instance.elapsedTime > elapsed);
        Assert.Equal(50, CoinManager.instance.totalCoin);

        // At the run's second finish continue is disabled, and tapping it leaves the popup open,
        // so a run continues once.
        WaitForFinishPopup();
        Assert.False(Finish.oneMoreButton.enabled);
        Do("tap FinishPopup.oneMoreButton");
        Assert.True(Finish.gameObject.activeSelf);
    }

    [Fact]
    public void Chicken_ContinuesOnceByItself()
    {
        // Character 5 continues by itself at its first hit, so the popup that opens afterwards
        // still offers the ad continue.
        StartRun(("PlayerId", 5));
        int posts = Posts().Length;
        WaitForFinishPopup();
        Assert.True(GameManager.instance.isAlreadyOneMoreChanceSkill);
        Assert.False(GameManager.instance.isAlreadyOneMore);
        Assert.True(Finish.oneMoreButton.enabled);
        // Exactly one finish post shows the self-continued hit was not reported as a finish.
        Assert.Single(Posts().Skip(posts), p => p.StartsWith("invader/play/finish"));
    }

    [Fact]
    public void CoinsX2_AddsTheRunsCoinsAgainByAd_ThenTurnsOff()
    {
        StartRun(("totalCoin", 10));
        // A fresh run has exactly one coin in the field. Single fails on none or several.
        Coin coin = CoinManager.instance.coinInField.GetComponentsInChildren<Coin>().Single();
        WalkTo(coin.transform.position);
        PlayerController.instance.isImmortal = false;
        WaitForFinishPopup();
        // 10 saved plus the one picked up gives 11.
        Assert.Equal(11, CoinManager.instance.totalCoin);
        Assert.True(Finish.coinX2Button.enabled);
        int more = int.Parse(Finish.moreCoin.text);
        Assert.Contains(more, new[] { 2, 3 });

        Do("tap FinishPopup.coinX2Button");
        // The bonus adds the label's amount on top, for example 11 + 2 = 13.
        Assert.Equal(11 + more, CoinManager.instance.totalCoin);
        Assert.True(PopupManager.instance.modalPopup.gameObject.activeSelf);
        Assert.Equal("You've got " + more + " coins!", PopupManager.instance.modalPopup.description.text);
        Assert.False(Finish.coinX2Button.enabled);
        Do("tap ModalPopup.confirmBtn");
        Do("wait 0.5");
        Assert.False(PopupManager.instance.modalPopup.gameObject.activeSelf);
    }

    [Fact]
    public void Present_GivesCoinsThenCountsDownToTheNext()
    {
        StartRun(("totalCoin", 0));
        WaitForFinishPopup();
        Assert.True(Finish.presentButton.enabled);
        Assert.Equal("25", Finish.presentCoin.text);

        Do("tap FinishPopup.presentButton");
        Assert.Equal(25, CoinManager.instance.totalCoin);
        // The present goes to the total but not to the run's gotten-coin count, which stays 0.
        Assert.Equal(0, CoinManager.instance.gottenCoinAmount);
        Assert.False(Finish.presentButton.enabled);
        Assert.Equal("50", Finish.presentCoin.text);
        Assert.True(Finish.presentTimeCount.gameObject.activeSelf);
        // The wait until the next present shows as minutes and seconds, from 4:00 to 5:59.
        Assert.Matches("^[45]:[0-5][0-9]$", Finish.presentTimeCount.text);
        // A second tap during the countdown gives nothing: the total stays 25.
        Do("tap FinishPopup.presentButton");
        Assert.Equal(25, CoinManager.instance.totalCoin);
    }

    [Fact]
    public void RetryStartsANewRun_HomeOpensTheIntro()
    {
        StartRun();
        WaitForFinishPopup();
        Do("tap FinishPopup.OnClickRetry");
        Do("wait 7.5");
        Assert.False(Finish.gameObject.activeSelf);
        Assert.True(GameManager.instance.isGaming);
        // A score under 1 after 7.5 seconds shows a new run began rather than the old one going
        // on.
        Assert.True(ScoreManager.instance.nowScore < 1);

        WaitForFinishPopup();
        Do("tap FinishPopup.OnClickHome");
        Do("wait 0.5");
        Assert.False(Finish.gameObject.activeSelf);
        Assert.True(PopupManager.instance.introPopup.gameObject.activeSelf);
        Assert.False(BannerView.isShown);
    }

    [Fact]
    public void Share_LogsTheActionAndSharesASnapshot()
    {
        StartRun();
        WaitForFinishPopup();
        int posts = Posts().Length;
        Do("tap FinishPopup.OnClickShare");
        Do("wait 0.1");
        Assert.Contains(Posts().Skip(posts), p => p.StartsWith("action/log") && p.EndsWith("type=2"));
        Assert.Contains("1080x1920", GeneralShare.lastShared);
        Assert.StartsWith("Invader: Catch me if you can", GeneralShare.lastShared);
    }
}
