/*
 * Keeps the coin balance, saved in PlayerPrefs under "totalCoin", and the count of coins earned
 * since the last InitCoin. Every change to the balance goes through SetCoinText, which refreshes
 * both coin labels and saves the balance unless the tutorial is running. StartCoinGenerate runs
 * one coroutine that clears old field coins and then spawns a coin prefab every 15 seconds while
 * the game is running. Outside the editor, earned coins are also added to a running "accumCoin"
 * tally that is reported to the achievement service.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CoinManager : MonoBehaviour
{
  /// <summary>
  /// Assigned in Awake, so the last instance to wake wins.
  /// </summary>
  public static CoinManager instance;

  public Coin coinPrefab;
  public Text coinText;
  public Text coinTextInPlayerShop;
  public GameObject coinInField;

  /// <summary>
  /// Spawn zone (1 to 5) used by the previous coin; 0 before the first spawn, so any zone is
  /// allowed then.
  /// </summary>
  private int previousRandomValue = 0;

  /// <summary>
  /// Coins earned since the last InitCoin; gift coins added with isPresent raise the balance but
  /// not this count.
  /// </summary>
  public int gottenCoinAmount = 0;
  public int totalCoin { get; set; }

  private Coroutine coinGenCoroutine;

  private void Awake() {
    instance = this;
  }

  private void Start() {
    InitCoin();
  }

  /// <summary>
  /// Reloads the saved balance (0 if the key is missing) and resets the run count; Start calls it
  /// once, and it must be called again to begin a new run.
  /// </summary>
  public void InitCoin() {
    totalCoin = PlayerPrefs.GetInt("totalCoin");
    SetCoinText();
    gottenCoinAmount = 0;
  }

  private void SetCoinText() {
    coinText.text = GetThousandCommaText(totalCoin);
    coinTextInPlayerShop.text = GetThousandCommaText(totalCoin);
    // During the tutorial the label changes but the balance is not saved.
    if (!GameManager.instance.isTutorial)
      PlayerPrefs.SetInt("totalCoin", totalCoin);
  }

  public string GetGottenCoinStr() {
    return GetThousandCommaText(gottenCoinAmount);
  }

  public void AddCoin(int value, bool isPresent = false) {
    totalCoin += value;
    if(!isPresent)
      gottenCoinAmount += value;
    SetCoinText();
    if (!GameManager.instance.isTutorial) {
      PlayerPrefs.SetInt("totalCoin", totalCoin);
      AccumCoinAchievement(value);
    }
  }

  /// <summary>
  /// The achievement tally runs before the increment, so a missing "accumCoin" key is seeded from
  /// the balance without this coin.
  /// </summary>
  public void IncreaseCoin() {
    if (!GameManager.instance.isTutorial)
      AccumCoinAchievement(1);
    totalCoin++;
    gottenCoinAmount++;
    SetCoinText();
  }

  /// <summary>
  /// Nothing here checks the balance, so callers must make sure value does not exceed totalCoin;
  /// unlike AddCoin, this saves even during the tutorial.
  /// </summary>
  public void SubtractCoin(int value) {
    totalCoin -= value;
    SetCoinText();
    PlayerPrefs.SetInt("totalCoin", totalCoin);
  }

  //코인의 값을 Thousand Comma 형식의 문자열로 변환
  public string GetThousandCommaText(int value) {
    // Zero needs its own branch because "#,###" formats 0 as empty text; larger values get group
    // separators, e.g. 12345 becomes "12,345".
    if (value >= 0 && value < 1000)
      return value.ToString();
    else
      return string.Format("{0:#,###}", value);
  }

  public void StartCoinGenerate() {
    // Stopping first keeps a single generator running even if this is called twice.
    StopCoinGenerate();
    coinGenCoroutine = StartCoroutine(CoinGenerator());
  }

  public void StopCoinGenerate() {
    if (coinGenCoroutine != null)
      StopCoroutine(coinGenCoroutine);
  }

  /// <summary>
  /// The first coin spawns at once; isGaming is checked again only after each 15-second wait, so
  /// one more wait can pass after the game ends.
  /// </summary>
  public IEnumerator CoinGenerator() {
    RemoveCoinsInField();
    while (GameManager.instance.isGaming) {
      GenerateCoin();
      yield return new WaitForSeconds(15);
    }
  }

  private void GenerateCoin() {
    Coin coin = Instantiate(coinPrefab);
    coin.transform.position = PickRandomPositionInField();
    coin.transform.SetParent(coinInField.transform);
    coin.coinManager = this;
  }

  public void RemoveCoinsInField() {
    Coin[] coins = coinInField.GetComponentsInChildren<Coin>();
    for (int i = 0; i < coins.Length; i++)
      Destroy(coins[i].gameObject);
  }

  //레이아웃(필드) 내의 랜덤한 위치를 반환합니다.
  private Vector2 PickRandomPositionInField() {
    // Random.Range with ints excludes the maximum, giving 1 to 5; re-rolling until the value
    // changes keeps two consecutive coins out of the same zone.
    int randomValue = Random.Range(1, 6);
    while(previousRandomValue == randomValue) {
      randomValue = Random.Range(1, 6);
    }
    float randomX = 0;
    float randomY = 0;
    previousRandomValue = randomValue;
    // Each case is a rectangle of world positions, set before parenting; the default branch is
    // never reached with values 1 to 5.
    switch (randomValue) {
      case 1:
        randomX = Random.Range(-2.3F, 2.3F);
        randomY = Random.Range(4.1F, 6.8F);
        break;
      case 2:
        randomX = Random.Range(-2F, 2F);
        randomY = Random.Range(-1.9F, 2F);
        break;
      case 3:
        randomX = Random.Range(-2.3F, 2.3F);
        randomY = Random.Range(-6.1F, -4F);
        break;
      case 4:
        randomX = Random.Range(-4.6F, 2.5F);
        randomY = Random.Range(-3.7F, 4.4F);
        break;
      case 5:
        randomX = Random.Range(-3F, 4.6F);
        randomY = Random.Range(-3.7F, 4.4F);
        break;
      default:
        break;
    }
    return new Vector2(randomX, randomY);
  }

  /// <summary>
  /// On first use the tally starts from totalCoin instead of adding coin: with no key and a balance
  /// of 250, it becomes 250, and a later AddCoin(10) makes it 260.
  /// </summary>
  private void AccumCoinAchievement(int coin) {
    if (!Application.isEditor) {//NOT in Editor
      int accumCoin = 0;
      if (PlayerPrefs.HasKey("accumCoin")) {
        accumCoin = PlayerPrefs.GetInt("accumCoin");
        accumCoin += coin;
      } else
        accumCoin = totalCoin;

      PlayerPrefs.SetInt("accumCoin", accumCoin);
      GooglePlayGameService.instance.UnlockAchievementCoin(accumCoin);

    }
  }
}
