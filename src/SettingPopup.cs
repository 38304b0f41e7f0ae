/*
 * Settings dialog that pauses the game while open and toggles music and sound effects, storing
 * each choice in PlayerPrefs as 1 or 0 and pushing it to the global audio managers. It also offers
 * quit, purchase restore and credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : MonoBehaviour, PopupInterface {

	public Sprite onSprite;
	public Sprite offSprite;
	public Image bgmBtn;
	public Image soundBtn;

	private bool isBgmOn;
	private bool isSFXOn;

	public GameObject wrapper;

	void Awake() {
		// Both default to on; saved values override them only when their keys exist.
		isBgmOn = true;
		isSFXOn = true;

		if(PlayerPrefs.HasKey("BgmOn")) {
			isBgmOn = (PlayerPrefs.GetInt("BgmOn") == 1) ? true : false;
		}
		if(PlayerPrefs.HasKey("SFXOn")) {
			isSFXOn = (PlayerPrefs.GetInt("SFXOn") == 1) ? true : false;
		}


	}

	void OnEnable() {
		// Pausing here relies on PopupManager's open and close tweens ignoring time scale;
		// ClosePopup restores 1 only after the close tween finishes.
		Time.timeScale = 0f;
		if(isBgmOn) {
			bgmBtn.sprite = onSprite;
		}
		else {
			bgmBtn.sprite = offSprite;
		}

		if(isSFXOn) {
			soundBtn.sprite = onSprite;
		}
		else {
			soundBtn.sprite = offSprite;
		}
	}

	public void ClosePopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
		}
		PopupManager.instance.ClosePopupEffect(wrapper, ()=>{
			Time.timeScale = 1f;
			gameObject.SetActive(false);
		});
	}

	public void BgmOnOff() {
		// The sprite is chosen from the old value before the flag flips, so icon and flag stay in
		// step.
		if(isBgmOn) {
			bgmBtn.sprite = offSprite;
		}
		else {
			bgmBtn.sprite = onSprite;
		}
		isBgmOn = !isBgmOn;
		GlobalBgmManager.instance.isBgmOn = isBgmOn;
		GlobalBgmManager.instance.SetBgmOnOff();
		PlayerPrefs.SetInt("BgmOn", (isBgmOn) ? 1 : 0);
		PlayerPrefs.Save();

	}

	public void SoundOnOff() {
		if(isSFXOn) {
			soundBtn.sprite = offSprite;
		}
		else {
			soundBtn.sprite = onSprite;
		}
		isSFXOn = !isSFXOn;
		GlobalSFXManager.instance.isSFXOn = isSFXOn;
		// Any looping effect is stopped on every toggle, whether sound is being turned on or off.
		GlobalSFXManager.instance.StopSFXLoop();
		PlayerPrefs.SetInt("SFXOn", (isSFXOn) ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void OnClickExitGame() {
		PopupManager.instance.OpenModalPopup("Are you sure you want to quit?", () => {	// YesEvent
			Application.Quit();
		}, () => {	// NoEvent
			//do nothing
		});
	}
	public void OnClickRestore() {
		InAppPurchase.instance.RestorePurchases();
	}

	public void OnClickCredit() {
		PopupManager.instance.OpenCreditPopup();
	}
}
