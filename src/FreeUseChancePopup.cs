/*
 * Each time it is enabled, logs the showing and picks a random player id from 1 to 5 whose
 * HasPlayer flag is 0, then fills the panel with that player's image, skill icon, name and stats.
 * Pressing free use starts a rewarded ad. SetFreeUseChance then selects the picked player and
 * starts the game with the free chance, while closing starts the game without it. The player field
 * links OnEnable and SetFreeUseChance, so a pick must have happened before the chance is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class FreeUseChancePopup : MonoBehaviour, PopupInterface {
    public UnityAdsManager unityAdsManager;

    public Image playerImage;
    public Image playerPassiveSkillImg;
    public Text playerName;
    public Text specSpeed;
    public Text specSize;
    public Text specStamina;

    Player player;

    public GameObject wrapper;

    void OnEnable()
    {
        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "5";
        ServerAPI.Post("action/log", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);


        List<int> playerIdList = new List<int>();

        // Ids 1 to 5 are checked; a missing key reads as 0, so players never marked as owned are
        // candidates.
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.GetInt("HasPlayer" + i) == 0)
                playerIdList.Add(i);
        }

        // The integer Random.Range excludes its maximum, so every list entry can be picked; at
        // least one candidate is needed.
        int playerId = playerIdList[Random.Range(0, playerIdList.Count)];
        // players is indexed by the id itself.
        player = PlayerManager.instance.players[playerId];

        playerImage.sprite = player.thumbnailSprite;
        playerPassiveSkillImg.sprite = player.passiveSkillSprite;
        playerName.text = player.name;
        specSpeed.text = player.speed.ToString();
        specSize.text = player.size.ToString();
        specStamina.text = player.stamina.ToString();
    }

    public void OnClickFreeUse()
    {
        unityAdsManager.ShowRewardedAd(UnityAdsManager.RewardVideoType.FreeUseChance);
    }

    public void SetFreeUseChance() {

        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "6";
        ServerAPI.Post("action/log", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);



        // The picked player is set before the game starts, so the game begins with that player.
        PlayerController.instance.SetPlayer(player.id);
        GameManager.instance.StartGameWithFreeChance();
        gameObject.SetActive(false);
    }

    public void ClosePopup() {
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
        }
        PopupManager.instance.ClosePopupEffect(wrapper, () => {
            // Closing without watching the ad still starts a game, without the free chance, once
            // the close effect ends.
            GameManager.instance.StartGameWithNoFreeChance();
            this.gameObject.SetActive(false);
        });
    }
}
