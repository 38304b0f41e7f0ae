/*
 * Shows one of three Unity Ads placements, chosen by RewardVideoType, and routes a finished view
 * to its reward. The rewards are doubling coins in the finish popup, continuing the run through
 * GameManager, or granting a free character use. A placement is shown only when
 * Advertisement.IsReady reports it ready; otherwise the call does nothing and tells the caller
 * nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    public enum RewardVideoType
    {
        RewardVideo = 0,
        ContinueGame = 1,
        FreeUseChance = 2
    };

    public void ShowRewardedAd(RewardVideoType type)
    {
        switch (type)
        {
            case RewardVideoType.RewardVideo:
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
                    Advertisement.Show("rewardedVideo", options);
                }
                break;
            case RewardVideoType.ContinueGame:
                if (Advertisement.IsReady("continueGame"))
                {
                    ShowOptions options = new ShowOptions { resultCallback = HandleContinueGameShowResult };
                    Advertisement.Show("continueGame", options);
                }
                break;
            case RewardVideoType.FreeUseChance:
                if (Advertisement.IsReady("freeUseChance"))
                {
                    ShowOptions options = new ShowOptions { resultCallback = HandleFreeUseChanceShowResult };
                    Advertisement.Show("freeUseChance", options);
                }
                break;
            default:
                // Reached only for a value outside the enum, such as an integer cast to
                // RewardVideoType.
                Debug.LogError("[UnityAdsManager] ShowRewardedAd, Invalid parameter. It must be RewardVideoType.DailyReward or RewardVideoType.ContinueGame");
                break;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // ShowResult.Skipped has no case in any of the three handlers, so a skipped view gives no
        // reward and logs nothing.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown. (CoinX2)");
                PopupManager.instance.finishPopup.GetCoinX2();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    private void HandleContinueGameShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown. (ContinueGame)");
                // Called with its default argument, ContinueGame marks the single continue as used
                // and resets coins before it resumes the run.
                GameManager.instance.ContinueGame();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    private void HandleFreeUseChanceShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished view grants the free use. A failure is only logged and leaves the
            // popup unchanged.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown. (FreeUseChance)");
                // 무료로 캐릭터 사용 가능
                PopupManager.instance.freeUseChancePopup.SetFreeUseChance();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
