/*
 * At most once per local calendar day, fetches promotion banner data and, when a banner exists and
 * the player is idle on the intro screen, opens the banner popup, keeps its link and downloads the
 * image into the banner with a fade-in.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;

public class PromotionBannerManager : MonoBehaviour {


	public Image bannerImage;

	private string linkURL;

	void Awake() {
		string visit = PlayerPrefs.GetString("visit");
		// Local date as Year/Month/Day without zero padding; it only has to differ from the stored
		// string for a new day to be detected.
		string todayStr = string.Format("{0}/{1}/{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
		Debug.Log("string.compare(visit, todayStr): " + string.Compare(visit, todayStr));
		if(string.Compare(visit, todayStr) != 0) {
			GetPromotionBannerData();

			// The day is stored right after the request is started, so a failed or skipped banner
			// is not requested again until the date changes.
			PlayerPrefs.SetString("visit", todayStr);
			PlayerPrefs.Save();
		}
	}

	public void OpenBannerLink() {
		Application.OpenURL(linkURL);
	}


	public void GetPromotionBannerData() {
		Debug.Log("Get Banner Call1");
		ServerAPI.Get("banner/lookup?game_id=2", (success) => {
			JsonData data = JsonMapper.ToObject(success);
			JsonData response = data["response"];

			// An empty response array means no banner; otherwise only the first entry is used.
			if(response.Count <= 0) {
				Debug.Log(">>>>>>>>>>>>>>>  No Banner  <<<<<<<<<<<<<<<<<");
			}
			else if(!GameManager.instance.isGaming && PopupManager.instance.OnlyIntroPopupOpen()) {
				PopupManager.instance.OpenPromotionBannerPopup();

				string img_path = response[0]["img_path"].ToString();
				string link_android = response[0]["link_android"].ToString();
				string link_ios = response[0]["link_ios"].ToString();
				
				Debug.Log("img_path: " + img_path);
				Debug.Log("link_android: " + link_android);
				Debug.Log("link_ios: " + link_ios);

				// OpenBannerLink opens whatever this field holds.
				linkURL = link_android;

				StartCoroutine(LoadBannerImage(img_path));
			}
		}, fail => {
			
		}, false);
	}

	IEnumerator LoadBannerImage(string img_path) {
		// No download is attempted when the device reports no network.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			yield break;
		}
		WWW www = new WWW(img_path);
		yield return www;

		if(!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text)) {
			Debug.Log("Image Load(Download) failed");
		}
		else {
			// The 1x1 texture is resized by LoadImageIntoTexture to the downloaded image's size;
			// the sprite's pivot is its centre.
			Texture2D tempTexture = new Texture2D(1, 1);
			www.LoadImageIntoTexture(tempTexture);
			bannerImage.sprite = Sprite.Create(tempTexture, new Rect(0f, 0f, tempTexture.width, tempTexture.height), Vector2.one / 2f);
			LeanTween.value(bannerImage.gameObject, 0f, 1f, 0.3f).setOnUpdate((float val)=>{
				Color c = bannerImage.color;
				c.a = val;
				bannerImage.color = c;
			});
		}
		www.Dispose();
	}
}
