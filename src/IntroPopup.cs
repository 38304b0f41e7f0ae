/*
 * Entry menu. Play plays the button sound if it is enabled, starts a new game and hides the menu.
 * The other buttons open the leaderboard or open store and social pages through
 * Application.OpenURL. The rate and social clicks first send a log post to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class IntroPopup : MonoBehaviour, PopupInterface {

    public void OnClickPlayGame()
    {
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
        {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.playButton);
        }

        // The game is started before the menu hides itself.
        GameManager.instance.StartNewGame();
        ClosePopup();
    }

    public void ClosePopup() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the leaderboard through the play-games service wrapper.
    /// </summary>
    public void OnClickRank()
    {
        GooglePlayGameService.instance.ShowLeaderboardUI();
    } 

    public void OnClickMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=TORTATOR");
    }

    public void OnClickRate()
    {
        // The log post is not awaited, so OpenURL runs straight away whether the post succeeds or
        // not.
        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "3";
        ServerAPI.Post("action/log", post, success => {
            // Logs the raw reply before parsing it.
            Debug.Log("success: " + success);
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.tortator.invader");
    }

    public void OnClickFacebook()
    {
        var post = new Dictionary<string, string>();
        post["game_id"] = "2";
        post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
        post["type"] = "4";
        ServerAPI.Post("action/log", post, success => {
            JsonData json = JsonMapper.ToObject(success);
            JsonData response = json["response"];
            string affected = response["affected"].ToString();
            Debug.Log("affected: " + affected);
        }, fail => {
        }, false);

        Application.OpenURL("https://www.facebook.com/tortatorgames/");
    }
}
