/*
 * Tracks the current run's score and the best score, showing both with "{0:N}" (group separators,
 * two decimals) and capping them at 1,000,000. InitScore resets the run and loads "BestScore" from
 * PlayerPrefs; nothing here saves it. Each score update checks a fixed list of thresholds and
 * unlocks the matching score achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
  public static ScoreManager instance;

  public Text bestScoreText;
  public Text nowScoreText;//실시간 점수

  public float bestScore;//player의 역대 최고점수
  public float nowScore;//ingame에서 실시간로 변화하는 점수

  void Awake() {
    instance = this;
    nowScore = 0;
  }
  //UI관련
  public void InitScore() {//ingame 초기화시 or ReStage시 score 초기화
    nowScore = 0;
    SetNowScore(nowScore);//initial nowScore

    bestScore = PlayerPrefs.GetFloat("BestScore");
    SetBestScore(bestScore);//initial bestScore
  }

  /// <summary>
  /// Adds addValue to the score. An achievement fires only when the result lands within 0.03 of a
  /// threshold: 39.98 + 0.03 = 40.01 unlocks 40, but a larger step can skip past it.
  /// </summary>
  public void SetNowScore(float addValue) {//실시간으로 변화하는 점수 set
    nowScore += addValue;
    if(nowScore >= 1000000) nowScore = 1000000;
    // Formatting and parsing back rounds the score to two decimals.
    nowScore = float.Parse(string.Format("{0:N}",nowScore));
    nowScoreText.text = string.Format("{0:N}",nowScore);
    if (nowScore >= (40 - 0.03f) && nowScore < (40 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(40);
    else if (nowScore >= (80 - 0.03f) && nowScore < (80 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(80);
    else if(nowScore >= (120 - 0.03f) && nowScore < (120 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(120);
    else if(nowScore >= (160 - 0.03f) && nowScore < (160 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(160);
    else if(nowScore >= (200 - 0.03f) && nowScore < (200 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(200);
    else if(nowScore >= (240 - 0.03f) && nowScore < (240 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(240);
    else if(nowScore >= (280 - 0.03f) && nowScore < (280 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(280);
    else if(nowScore >= (320 - 0.03f) && nowScore < (320 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(320);
    else if(nowScore >= (400 - 0.03f) && nowScore < (400 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(400);
    else if(nowScore >= (600 - 0.03f) && nowScore < (600 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(600);
    else if(nowScore >= (888 - 0.03f) && nowScore < (888 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(888);
    else if(nowScore >= (1000 - 0.03f) && nowScore < (1000 + 0.03f))
      GooglePlayGameService.instance.UnlockAchievementScoreNow(1000);
  }

  public string GetNowScore() {
    return string.Format("{0:N}",nowScore);
  }

  /// <summary>
  /// Grows the score text to 1.1x over 0.5 s, then bounces it back to normal size.
  /// </summary>
  public void BonusScoreAddedEffect() {
    LeanTween.scale(nowScoreText.gameObject, Vector3.one * 1.1f, 0.5f).setOnComplete(() => {
      LeanTween.scale(nowScoreText.gameObject, Vector3.one, 0.5f).setEaseOutBounce();
    });
  }

  /// <summary>
  /// Unlike SetNowScore, this replaces the value instead of adding to it.
  /// </summary>
  public void SetBestScore(float value) {
    if(value >= 1000000) value = 1000000;
    bestScore = float.Parse(string.Format("{0:N}",value));
    bestScoreText.text = string.Format("{0:N}",bestScore);
  }

  public string GetBestScore() {
    return string.Format("{0:N}",bestScore);
  }
} 
