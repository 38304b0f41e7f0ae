/*
 * Each time it is enabled, shows the round's score and best score, reports the round to the server
 * and, on device, to the play-games service, and sets up the coin-multiplier, one-more and present
 * buttons. The multiplier is rolled once per enable and kept in isX3 and moreCoinValue, which
 * GetCoinX2 later pays out. The present reward is tracked in PlayerPrefs through a daily claim
 * count and the last claim time. CheckPresentStatus reads these and either enables the present
 * button or runs a countdown coroutine until the wait ends. Button handlers log actions with
 * server posts whose failures are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System;
using System.Collections.Generic;

public class FinishPopup : MonoBehaviour, PopupInterface {

    public UnityAdsManager unityAdsManager;

    public Text bestScoreText;
    public Text nowScoreText;
    public Text gottenCoin;

    public Button oneMoreButton;
    public Sprite oneMoreOnSprite;
    public Sprite oneMoreOffSprite;

    public Text moreCoin;
    public Button coinX2Button;
    public Image x2Image;
    public Sprite x2Sprite;
    public Sprite x3Sprite;
    public Sprite coinX2OnSprite;
    public Sprite coinX2OffSprite;

    public Text presentCoin;
    public Button presentButton;
    public Text presentTimeCount;
    public Sprite presentOnSprite;
    public Sprite presentOffSprite;

    /// <summary>
    /// Index into presentTimes and presentCoins, read from PlayerPrefs and kept between 0 and 5.
    /// </summary>
    private int presentGottenCount;
    /// <summary>
    /// Minutes to wait after the last claim before present n is available, paired by index with
    /// presentCoins. For example, after two claims today the third present waits 15 minutes and
    /// pays 75 coins.
    /// </summary>
    private int[] presentTimes = { 0, 5, 15, 30, 45, 60 };
    private int[] presentCoins = { 25, 50, 75, 100, 125, 150 };

    /// <summary>
    /// Floored score of the first play of a round, kept so that a one-more play does not add it to
    /// the accumulated score twice.
    /// </summary>
    private int beforeOneMoreScore;

    /// <summary>
    /// Set when the multiplier roll picks triple. It chooses the sprite and payout here and the
    /// logged action type in GetCoinX2.
    /// </summary>
    private bool isX3;

    /// <summary>
    /// Time of the last present claim, or now when none is stored; the countdown measures elapsed
    /// time from it.
    /// </summary>
    private DateTime beforeTime;

    public GameObject wrapper;

    /// <summary>
    /// Coins the multiplier button grants, fixed when the popup is enabled.
    /// </summary>
    private int moreCoinValue;

    void OnEnable()
    {
        // Reset so that a triple roll from an earlier showing never carries over.
        isX3 = false;
        //Best Score
        float nowScore = ScoreManager.instance.nowScore;
        // PlayerPrefs returns 0 when no best score is stored, so any first score counts as a new
        // best.
        float bestScore = PlayerPrefs.GetFloat("BestScore");
        nowScoreText.text = ScoreManager.instance.GetNowScore();
        // Pops the score to 1.5x over 0.4 s, then springs it back to normal size.
        LeanTween.scale(nowScoreText.gameObject, Vector3.one * 1.5f, 0.4f).setEaseOutExpo().setOnComplete(() =>
        {
            LeanTween.scale(nowScoreText.gameObject, Vector3.one, 0.4f).setEaseOutElastic();
        });

        int isRetry = 0;

        if (GameManager.instance.isAlreadyOneMore)
        {
            isRetry = 1;
        }

        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["score"] = nowScore.ToString();
        post["is_retry"] = isRetry.ToString();
        // The reply's response.affected value is only logged, and the failure callback does
        // nothing.
        ServerAPI.Post("invader/play/finish", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);


        // Report Score And Accum Socre
        if (!Application.isEditor)
        {
            // The score is reported as an integer in hundredths, so 12.34 becomes 1234.
            GooglePlayGameService.instance.ReportScore((int)(nowScore * 100));

            int accumScore = 0;
            // Adds the floored score to the stored running total, or starts the total with it when
            // no total exists.
            if (PlayerPrefs.HasKey("accumScore"))
            {
                accumScore = PlayerPrefs.GetInt("accumScore");
                accumScore += Mathf.FloorToInt(nowScore);
            }
            else
            {
                accumScore = Mathf.FloorToInt(nowScore);
            }

            // A first play stores its floored score, and the continued play subtracts it again.
            // Example: a first play of 40 raises the total from 100 to 140 and stores 40; a
            // continued play ending at 55 adds 55 and subtracts 40, giving 155.
            if (!GameManager.instance.isAlreadyOneMore)
            {
                beforeOneMoreScore = Mathf.FloorToInt(nowScore);
            }
            else
            {
                accumScore -= beforeOneMoreScore;
                isRetry = 1;
            }
            PlayerPrefs.SetInt("accumScore", accumScore);
            GooglePlayGameService.instance.UnlockAchievementScore(accumScore);

            // Increments the stored game count, starting from 1 when none is stored.
            int gameCount = 0;
            if (PlayerPrefs.HasKey("gameCount"))
            {
                gameCount = PlayerPrefs.GetInt("gameCount");
                gameCount++;
            }
            else
            {
                gameCount++;
            }
            PlayerPrefs.SetInt("gameCount", gameCount);
            GooglePlayGameService.instance.UnlockAchievementGameCount(gameCount);
        }

        //Best Score
        if (bestScore <= nowScore)
        {
            // Ties also count, so equalling the best rewrites it and replays the pop animation.
            PlayerPrefs.SetFloat("BestScore", nowScore);
            ScoreManager.instance.SetBestScore(nowScore);

            LeanTween.scale(bestScoreText.gameObject, Vector3.one * 1.5f, 0.4f).setEaseOutExpo().setOnComplete(() =>
            {
                LeanTween.scale(bestScoreText.gameObject, Vector3.one, 0.4f).setEaseOutElastic();
            });
        }
        bestScoreText.text = "Best " + ScoreManager.instance.GetBestScore();

        //Coin
        gottenCoin.text = CoinManager.instance.GetGottenCoinStr();

        //CoinX2
        if (CoinManager.instance.gottenCoinAmount == 0)
        {
            // With no coins collected, the multiplier button is disabled and dimmed to half alpha,
            // and the payout shows 0.
            coinX2Button.enabled = false;
            coinX2Button.image.sprite = coinX2OffSprite;
            Color color = x2Image.color;
            color.a = 0.5f;
            x2Image.color = color;

            moreCoin.text = "0";
        }
        else
        {
            // The integer Random.Range excludes its upper bound, giving 1 to 100. Values 1 to 25
            // give a 25% chance of triple and the rest give double, so 30 collected coins pay 90
            // or 60.
            int randomNum = UnityEngine.Random.Range(1, 101);

            if (randomNum <= 25)
            {
                isX3 = true;
                x2Image.sprite = x3Sprite;
                moreCoinValue = CoinManager.instance.gottenCoinAmount * 3;
                moreCoin.text = CoinManager.instance.GetThousandCommaText(moreCoinValue);
            }
            else
            {
                isX3 = false;
                x2Image.sprite = x2Sprite;
                moreCoinValue = CoinManager.instance.gottenCoinAmount * 2;
                moreCoin.text = CoinManager.instance.GetThousandCommaText(moreCoinValue);
            }

            coinX2Button.enabled = true;
            coinX2Button.image.sprite = coinX2OnSprite;
            Color color = x2Image.color;
            color.a = 1f;
            x2Image.color = color;
        }

        //oneMore
        if (GameManager.instance.isAlreadyOneMore)
        {
            // One-more is offered only while GameManager reports it unused, so once per round.
            oneMoreButton.enabled = false;
            oneMoreButton.image.sprite = oneMoreOffSprite;
        }
        else
        {
            oneMoreButton.enabled = true;
            oneMoreButton.image.sprite = oneMoreOnSprite;
        }

        //Present
        CheckPresentStatus();
    }

    /// <summary>
    /// Deactivation waits for the wrapper's close effect to complete.
    /// </summary>
    public void ClosePopup() {
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
        }
        PopupManager.instance.ClosePopupEffect(wrapper, () => {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Decides whether the next present can be claimed now or only after a wait. It resets the
    /// daily count when the last claim was on a different calendar day.
    /// </summary>
    private void CheckPresentStatus()
    {
        if (PlayerPrefs.HasKey("PresentGottenTime"))
        {
            // The stored value is the DateTime.ToString text written by OnClickPresent, parsed
            // back here.
            beforeTime = DateTime.Parse(PlayerPrefs.GetString("PresentGottenTime"));
        }
        else
        {
            // With no claim stored, elapsed time is about zero, which passes only the first tier's
            // zero wait.
            beforeTime = DateTime.Now;
        }

        presentGottenCount = PlayerPrefs.GetInt("PresentGottenCount");


        DateTime nowTime = DateTime.Now;

        // Clamped so that later claims keep using the last tier: 150 coins after a 60-minute wait.
        if (presentGottenCount > 5)
        {
            presentGottenCount = 5;
        }

        // Any change of day, month or year since the last claim starts the day over at count 0.
        if (beforeTime.Day != nowTime.Day || beforeTime.Month != nowTime.Month || beforeTime.Year != nowTime.Year)
        {
            PlayerPrefs.DeleteKey("PresentGottenTime");
            PlayerPrefs.DeleteKey("PresentGottenCount");
            presentGottenCount = 0;
        }

        presentCoin.text = presentCoins[presentGottenCount].ToString();

        // Takes the Minutes part of the elapsed span and compares it with the current tier's wait.
        int nowMin = nowTime.Subtract(beforeTime).Minutes;

        if (presentTimes[presentGottenCount] > nowMin)
        {
            SetPresentButton(false);
            // The current count is passed as an argument, shadowing the field inside the
            // coroutine.
            StartCoroutine(PresentCountDown(nowTime, presentGottenCount));
        }
        else
        {
            SetPresentButton(true);
        }
    }

    /// <summary>
    /// Shows the remaining wait as minutes:seconds and re-enables the button when it runs out.
    /// Remaining time is recomputed from the clock at every physics step.
    /// </summary>
    IEnumerator PresentCountDown(DateTime nowTime, int presentGottenCount)
    {
        // Example: a 15-minute tier gives 900 s; if 130 s have passed, 770 s remain, shown as
        // "12:50".
        int totalSec = presentTimes[presentGottenCount] * 60;
        int elapsedSec = (int)(nowTime.Subtract(beforeTime).TotalSeconds);

        int remainSec = totalSec - elapsedSec;
        Debug.Log("remainSec : " + remainSec);

        while (remainSec > 0)
        {
            // Seconds below 10 are zero-padded, so 65 s shows as "1:05".
            int secInt = remainSec % 60;
            string secStr;
            if (secInt < 10)
            {
                secStr = "0" + secInt.ToString();
            }
            else
            {
                secStr = secInt.ToString();
            }
            presentTimeCount.text = (remainSec / 60).ToString() + ":" + secStr;
            yield return new WaitForFixedUpdate();

            nowTime = DateTime.Now;
            elapsedSec = (int)(nowTime.Subtract(beforeTime).TotalSeconds);
            remainSec = totalSec - elapsedSec;
        }

        SetPresentButton(true);
    }

    /// <summary>
    /// Enables or disables the present button, swaps its sprite, and shows the countdown text only
    /// while the button is disabled.
    /// </summary>
    private void SetPresentButton(bool value)
    {
        presentButton.enabled = value;
        if (value)
        {
            presentButton.image.sprite = presentOnSprite;
        }
        else
        {
            presentButton.image.sprite = presentOffSprite;
        }
        presentTimeCount.gameObject.SetActive(!value);
    }

    /// <summary>
    /// Only starts a rewarded ad of type RewardVideo; the coins are paid by GetCoinX2.
    /// </summary>
    public void OnClickCoinX2()
    {
        unityAdsManager.ShowRewardedAd(UnityAdsManager.RewardVideoType.RewardVideo);
    }

    /// <summary>
    /// Disables and dims the multiplier button first, so it can't be pressed again while this popup
    /// stays open. It then logs a different action type for triple and double and adds
    /// moreCoinValue.
    /// </summary>
    public void GetCoinX2()
    {
        coinX2Button.enabled = false;
        coinX2Button.image.sprite = coinX2OffSprite;
        Color color = x2Image.color;
        color.a = 0.5f;
        x2Image.color = color;

        if (isX3)
        {
            var post = new Dictionary<string, string>();
            post["game_id"] = "2";
            post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
            post["type"] = "9";
            ServerAPI.Post("action/log", post, success => {
                JsonData json = JsonMapper.ToObject(success);
                JsonData response = json["response"];
                string affected = response["affected"].ToString();
                Debug.Log("affected: " + affected);
            }, fail => {
            }, false);
        }
        else
        {
            var post = new Dictionary<string, string>();
            post["game_id"] = "2";
            post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
            post["type"] = "8";
            ServerAPI.Post("action/log", post, success => {
                JsonData json = JsonMapper.ToObject(success);
                JsonData response = json["response"];
                string affected = response["affected"].ToString();
                Debug.Log("affected: " + affected);
            }, fail => {
            }, false);
        }

        // Passes false as AddCoin's second argument, whereas the present reward passes true.
        CoinManager.instance.AddCoin(moreCoinValue, false);
        PopupManager.instance.OpenModalPopup("You've got " + moreCoinValue + " coins!", null, () =>
        {

        });
    }

    /// <summary>
    /// Grants the present for the stored count, records the claim count and time, and rechecks the
    /// status so the button locks for the next tier's wait.
    /// </summary>
    public void OnClickPresent()
    {
        presentGottenCount = PlayerPrefs.GetInt("PresentGottenCount");
        if (presentGottenCount > 5)
        {
            presentGottenCount = 5;
        }
        // The count is re-read and clamped as in CheckPresentStatus, so the index stays within the
        // six-entry tables.
        CoinManager.instance.AddCoin(presentCoins[presentGottenCount], true);
        PopupManager.instance.OpenModalPopup("You've got " + presentCoins[presentGottenCount] + " coins!", null, () =>
        {

        });

        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["coin"] = presentCoins[presentGottenCount].ToString();
        ServerAPI.Post("invader/coin/get", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);

        // Storing count + 1 together with the current time starts the next tier's wait; after the
        // 25-coin present, the 50-coin present needs 5 minutes.
        PlayerPrefs.SetInt("PresentGottenCount", presentGottenCount + 1);
        PlayerPrefs.SetString("PresentGottenTime", DateTime.Now.ToString());
        // PlayerPrefs.Save writes the claim to disk immediately instead of waiting for a normal
        // application exit.
        PlayerPrefs.Save();
        // Rerunning the check shows the next reward and starts its countdown.
        CheckPresentStatus();
    }

    /// <summary>
    /// Closes this popup and starts a fresh game.
    /// </summary>
    public void OnClickRetry()
    {
        ClosePopup();
        GameManager.instance.StartNewGame();
    }

    public void OnClickHome()
    {
        ClosePopup();
        PopupManager.instance.OpenIntroPopup();
    }

    /// <summary>
    /// Logs the action, then shows a rewarded ad of type ContinueGame.
    /// </summary>
    public void OnClickViewAD()
    {
        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "7";
        ServerAPI.Post("action/log", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);

        unityAdsManager.ShowRewardedAd(UnityAdsManager.RewardVideoType.ContinueGame);
    }

    public void OnClickShare()
    {
        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "2";
        ServerAPI.Post("action/log", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);

        GeneralShare generalShare = new GeneralShare();
        // Shares a full-screen snapshot with a fixed caption and hashtag.
        generalShare.shareImageWithText("Invader: Catch me if you can", "#Invader_CatchMeIfYouCan", generalShare.TakeSnapshot(Screen.width, Screen.height));
    }
}
