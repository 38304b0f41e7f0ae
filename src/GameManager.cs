using DigitalRuby.RainMaker;
using GoogleMobileAds.Api;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton that drives a run: countdown, stages timed by stageTime, rain between stages,
/// game over and continues.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public enum stageType
    {
        normal = 0,
        hakikjin = 1,
        line = 2
    };

    public AdMobManager adMobManager;

    public RainScript2D rain;

    public Text elapsedTimeText;    // the time which game has been played
    public float elapsedTime;       // float value of elapsedTime

    public CornManager cornManager;

    public GameObject itemsInField; // itemsInField object
    public GameObject coinsInField; // coinsInField object

    [HideInInspector]
    public bool isGaming;
    public bool isRaining;
    public bool isTutorial;
    private int stageCount;
    /// <summary>
    /// Seconds of play per stage. Rain begins at each multiple of this value.
    /// </summary>
    private int stageTime = 40;

    public bool isNoAd;
    public GameObject NoAdButton;
    public GameObject NoAdButtonInShop;

    public GameObject failTextImage;

    private int gameCount;

    void Awake()
    {
        // Set in Awake so other components can already reach instance in their Start.
        instance = this;
        Application.targetFrameRate = 60;
        // A missing key reads as 0, so ads stay on until SetNoAd(true) has been saved.
        isNoAd = PlayerPrefs.GetInt("isNoAd") == 1 ? true : false;
        SetNoAd(isNoAd);
    }

    void Start()
    {
        // Looks up this device on the game server, sending the game id and device identifier as
        // form fields. The success handler reads response.affected; failures are ignored.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["game_id"] = "2";
        param["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        ServerAPI.Post("user_login/lookup", param, ((string success) =>
        {
            JsonData jsonData = JsonMapper.ToObject(success);
            JsonData responseData = jsonData["response"];

            string affected = responseData["affected"].ToString();
            Debug.Log("affected: " + affected);
        }),
            (string Fail) =>
            {
            }
        );

        GlobalBgmManager.instance.LoadBgmState();
        GlobalBgmManager.instance.PlayBgmAudioClip(GlobalBgmManager.Bgm.Game);

        elapsedTime = 0.0f;

        elapsedTimeText.text = elapsedTime.ToString();

        ScoreManager.instance.InitScore();

        PopupManager.instance.OpenIntroPopup();

        int isTutorialDone = PlayerPrefs.GetInt("isTutorialDone");
        // 0 also covers a fresh install where the key was never written.
        if (isTutorialDone == 0)
        {
            PopupManager.instance.OpenTutorial(false);
        }

        gameCount = 0;
    }

    public void SetNoAd(bool value)
    {
        isNoAd = value;
        PlayerPrefs.SetInt("isNoAd", value ? 1 : 0);
        NoAdButton.SetActive(!value);
        NoAdButtonInShop.SetActive(!value);
    }

    // New Game is played after closing the InstructionPopup(You can close the instruction popup when you click button or after 2second)
    public void StartNewGame()
    {
        PlayerController.instance.staminaZoneArrow.SetActive(false);
        bool hasAllPlayer = true;
        // Characters 1 to 5 are checked. A HasPlayer value of 0 means that character is not owned.
        for (int i = 1; i < 6; ++i)
        {
            if (PlayerPrefs.GetInt("HasPlayer" + i) == 0)
                hasAllPlayer = false;
        }

        // Range(1, 11) yields 1 to 10, so rand <= 2 is a 20% chance. In that case the free-use
        // popup replaces the immediate start, but only while some character is unowned.
        int rand = UnityEngine.Random.Range(1, 11);

        if (rand <= 2)
        {
            if (!hasAllPlayer)
            {
                PopupManager.instance.OpenFreeUseChancePopup();
            }
            else
                StartCoroutine(IStartNewGame());
        }
        else
            StartCoroutine(IStartNewGame());

        adMobManager.ShowBannerAd();

        // Resetting both flags gives the next run its continue and its character-5 skill continue
        // again.
        isAlreadyOneMore = false;
        isAlreadyOneMoreChanceSkill = false;
    }

    /// <summary>
    /// With oneMoreChanceSkill false this is the ad continue: it sets isAlreadyOneMore and resets
    /// coins, while the skill path keeps coins. Both paths keep stageCount and elapsedTime.
    /// </summary>
    public void ContinueGame(bool oneMoreChanceSkill = false)
    {
        if (!oneMoreChanceSkill)
        {
            isAlreadyOneMore = true;
            CoinManager.instance.InitCoin();
        }
        PopupManager.instance.finishPopup.ClosePopup();
        StartCoroutine(IContinueGame());
    }

    // Start new game with character which gives free chance
    public void StartGameWithFreeChance()
    {
        StartCoroutine(IStartNewGame(true));
    }

    // Start new game with character which gives no free chance
    public void StartGameWithNoFreeChance()
    {
        StartCoroutine(IStartNewGame());
    }

    /// <summary>
    /// State is reset before the countdown. Spawning starts only after the countdown coroutine has
    /// finished.
    /// </summary>
    private IEnumerator IStartNewGame(bool isFreeChance = false)
    {
        // initialize all game property
        InitGame(isFreeChance);

        yield return StartCoroutine(PopupManager.instance.countDownPopup.OpenCountDownPopup());

        // start the game
        SetGameStart();

        // start generating coin
        CoinManager.instance.StartCoinGenerate();
    }

    /// <summary>
    /// Resumes at the current stage. Score, corners and elapsed time are not reset here.
    /// </summary>
    private IEnumerator IContinueGame()
    {
        PlayerController.instance.InitPlayerPosition();
        PlayerController.instance.SetStaminaBarFull();

        yield return StartCoroutine(PopupManager.instance.countDownPopup.OpenCountDownPopup());

        // start the game
        SetContinueGame();

        // start generating coin
        CoinManager.instance.StartCoinGenerate();
    }

    // initialize all game property 
    private void InitGame(bool isFreeChance = false)
    {
        // reset score
        ScoreManager.instance.InitScore();

        // reset player property and set player's location to be middle
        PlayerController.instance.InitPlayerStatus(isFreeChance);

        // reset corner transfrom
        cornManager.ResetCornPosition();

        // reset coin value
        CoinManager.instance.InitCoin();

        // remove coins in field if there are remained coins after finishing the game before.
        CoinManager.instance.RemoveCoinsInField();

        // remove all removing items in field
        Items[] items = itemsInField.GetComponentsInChildren<Items>();
        // Destroy takes effect at the end of the frame, so these objects still exist for the rest
        // of this frame.
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i].GetGameObject());
        }
        Coin[] coins = coinsInField.GetComponentsInChildren<Coin>();
        for (int i = 0; i < coins.Length; i++)
        {
            Destroy(coins[i].gameObject);
        }
    }

    // select random corn among four corn in each stage.
    private void SelectRandomCorn(int stageCount)
    {
        // add all corn in list for safe
        List<GameObject> allCornList = new List<GameObject> { cornManager.topLeftCorn, cornManager.topRightCorn, cornManager.botLeftCorn, cornManager.botRightCorn };

        int random = 0;

        // one corn door
        if (stageCount == 0)
        {
            // Stage 0 shows one of the four corners. The chosen corner is removed from the list,
            // and the rest are hidden.
            random = UnityEngine.Random.Range(0, 4);
            allCornList[random].SetActive(true);
            allCornList.RemoveAt(random);

            for (int i = 0; i < allCornList.Count; i++)
            {
                allCornList[i].SetActive(false);
            }
        }
        // two corn target
        else if (stageCount == 1)
        {
            random = UnityEngine.Random.Range(0, 4);
            allCornList[random].SetActive(true);
            allCornList.RemoveAt(random);

            // Range(0, 3) because three corners remain after the first removal, so two different
            // corners end up active.
            random = UnityEngine.Random.Range(0, 3);
            allCornList[random].SetActive(true);
            allCornList.RemoveAt(random);

            for (int i = 0; i < allCornList.Count; i++)
            {
                allCornList[i].SetActive(false);
            }
        }
        // three corn target
        else if (stageCount == 2)
        {
            // Stage 2 hides one corner and shows the other three. Stage 3 and later show all four.
            random = UnityEngine.Random.Range(0, 4);
            allCornList[random].SetActive(false);
            allCornList.RemoveAt(random);

            for (int i = 0; i < allCornList.Count; i++)
            {
                allCornList[i].SetActive(true);
            }
        }
        // four corn target
        else
        {
            cornManager.topLeftCorn.SetActive(true);
            cornManager.topRightCorn.SetActive(true);
            cornManager.botLeftCorn.SetActive(true);
            cornManager.botRightCorn.SetActive(true);
        }
    }

    // —————————————————————————— Game Flow Start ——————————————————————————
    // start the game(spawning guards, birds, and generating coin, items)
    private void SetGameStart()
    {
        // A fresh run restarts at stage 0 with the timer at zero. stageCount % 3 cycles the guard
        // pattern through normal, hakikjin and line.
        isGaming = true;
        isRaining = false;
        stageCount = 0;
        elapsedTime = 0.0f;

        SecurityGuardManager.instance.SpawningSecurityGuard((stageType)(stageCount % 3), stageCount);
        BirdManager.instance.SpawningBird(stageCount);

        ItemManager.instance.StartItemGenerating(stageCount);

        SelectRandomCorn(stageCount);

    }

    private void SetContinueGame()
    {
        // Same spawning as SetGameStart, but it keeps the current stage, the timer and the corners
        // as they are.
        isGaming = true;
        isRaining = false;

        SecurityGuardManager.instance.SpawningSecurityGuard((stageType)(stageCount % 3), stageCount);
        BirdManager.instance.SpawningBird(stageCount);

        ItemManager.instance.StartItemGenerating(stageCount);
    }

    public void GameOver()
    {
        // isGaming stops a second call from running the end of the same run twice. All spawning
        // and coin generation stop before the continue decision is made.
        if (isGaming)
        {
            PlayerController.instance.staminaZoneArrow.SetActive(false);
            isGaming = false;
            SecurityGuardManager.instance.StopSpawningGuards();
            BirdManager.instance.StopSpawningBirds();
            ItemManager.instance.StopItemGenerating();
            // stop generating coin
            CoinManager.instance.StopCoinGenerate();

            // 캐릭터 스킬을 사용하면 한 번 더 할 수 있다.
            if (PlayerController.instance.player.id == 5 && !isAlreadyOneMoreChanceSkill)
            {
                // Player id 5 gets one automatic continue per run, with no finish popup. isGaming
                // stays false until SetContinueGame, which blocks re-entry.
                ContinueGame(true);
                isAlreadyOneMoreChanceSkill = true;
            }
            else
            {
                if (GlobalSFXManager.instance != null)
                {
                    if (GlobalSFXManager.instance.isSFXOn)
                    {
                        GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.gameOver);
                    }
                }

                // remove the coins which exist in fields
                CoinManager.instance.RemoveCoinsInField();
                // remove items exist in field 
                ItemManager.instance.RemoveItemsInField();

                StartCoroutine(GameOverSlowEffect());
            }
        }
    }

    IEnumerator GameOverSlowEffect()
    {
        PlayerController.instance.isHideItemEnable = true;
        // Slow motion at 0.3x. WaitForSeconds uses scaled time, so the 0.5 s wait lasts about 1.67
        // real seconds.
        Time.timeScale = 0.3f;
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 1f;
        PlayerController.instance.isHideItemEnable = false;
        PlayerController.instance.InitPlayerPosition();
        failTextImage.SetActive(true);
        LeanTween.moveY(failTextImage, 0, 1f).setEaseOutBounce().setOnComplete(() =>
        {
            if (!Application.isEditor && !isNoAd)
            {
                // Range(1, 11) with > 5 is a 50% chance. Because gameCount starts at 0, the first
                // game of a session never shows an interstitial.
                int randomNumber = UnityEngine.Random.Range(1, 11);

                if (gameCount != 0 && randomNumber > 5)
                    adMobManager.ShowInterstitialAd();
            }

            ++gameCount;

            PopupManager.instance.OpenFinishPopup();

            failTextImage.SetActive(false);
            // Puts the fail image back at its start height so the next drop tween starts from the
            // same place.
            failTextImage.transform.localPosition = new Vector2(0, 6.08f);
            failTextImage.transform.localScale = Vector3.one;
        });
    }
    // —————————————————————————— Game Flow End ——————————————————————————
    public bool isAlreadyOneMore;
    public bool isAlreadyOneMoreChanceSkill;

    void FixedUpdate()
    {
        if (isGaming && !isRaining && !isTutorial)
        {
            elapsedTime += Time.fixedDeltaTime;

            ScoreManager.instance.SetNowScore(Time.fixedDeltaTime);

            // Rounds the timer to two decimals with the N format so the modulo test below can hit
            // exact multiples. With the default fixedDeltaTime of 0.02, 39.98 + 0.02 rounds to
            // 40.00.
            elapsedTime = float.Parse(string.Format("{0:N}", elapsedTime));

            // At 40, 80 and so on this sets isRaining, which pauses the timer until Rain ends.
            // That makes the test fire once per boundary.
            if (elapsedTime != 0 && elapsedTime % stageTime == 0)
            {
                isRaining = true;
                string tempTimer = string.Format("{0:N}", elapsedTime);
                tempTimer = tempTimer.Replace(tempTimer[tempTimer.Length - 1], '0');
                tempTimer = tempTimer.Replace(tempTimer[tempTimer.Length - 2], '0');

                elapsedTimeText.text = tempTimer;

                if (isGaming)
                    StartCoroutine(Rain());
            }
        }
    }

    // when the rain begin, stop all coroutine about generating
    private IEnumerator Rain()
    {
        // Spawning stops for the rain. Intensity ramps from 0 to 1 in 100 steps of 0.01, holds for
        // 1 s, then ramps back down. Each step waits at least 0.01 s.
        SecurityGuardManager.instance.StopSpawningGuards();
        BirdManager.instance.StopSpawningBirds();
        ItemManager.instance.StopItemGenerating();

        // make it to rain
        rain.RainIntensity = 0;

        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForSeconds(0.01f);
            rain.RainIntensity += 0.01f;
        }

        yield return new WaitForSeconds(1);

        // make the rain to stop
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForSeconds(0.01f);
            rain.RainIntensity -= 0.01f;
        }

        // The next stage begins only after the rain: guards, birds and corners change first, then
        // isRaining clears and the timer resumes. A run that ended in the rain keeps its stage, and a
        // start or continue that came meanwhile has already begun its own spawning.
        if (!isGaming || !isRaining)
        {
            yield break;
        }
        ++stageCount;

        SecurityGuardManager.instance.SpawningSecurityGuard((stageType)(stageCount % 3), stageCount);
        BirdManager.instance.SpawningBird(stageCount);

        SelectRandomCorn(stageCount);

        isRaining = false;

        ItemManager.instance.StartItemGenerating(stageCount);
    }
}
