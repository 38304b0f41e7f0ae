/*
 * Central singleton that opens the game's popups and supplies their shared slide animations. Most
 * openers play a button sound when effects are on, activate the popup's GameObject and then drop
 * its wrapper in from y 2000; popups close themselves through ClosePopupEffect, passing a callback
 * that deactivates them. One modal dialog is reused for every message, so each open rewires its
 * button listeners. OnlyIntroPopupOpen lets other code check whether the intro screen is showing
 * with nothing stacked on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopupManager : MonoBehaviour {

	public static PopupManager instance;
	
	public AdMobManager adMobManager;
	public IntroPopup introPopup;
	public CountDownPopup countDownPopup;
	public FinishPopup finishPopup;
	public SettingPopup settingPopup;
	public CreditPopup creditPopup;
	public PlayerShopPopup playerShopPopup;
	public CoinShopPopup coinShopPopup;
	public FreeUseChancePopup freeUseChancePopup;
	public ModalPopup modalPopup;
	public GameObject loadingPopup;
	public PromotionBannerPopup promotionBannerPopup;
	public CharacterGotPopup characterGotPopup;

	void Awake() {
		// Set in Awake so other components can reach it from their Start; a second PopupManager
		// would replace this reference.
		instance = this;
	}

	public void OpenLoadingPopup() {
		loadingPopup.SetActive(true);
	}

	public void CloseLoadingPopup() {
		loadingPopup.SetActive(false);
	}

	public void OpenIntroPopup() {
		adMobManager.HideBannerAd();
		introPopup.gameObject.SetActive(true);
	}

	public void OpenFinishPopup() {
		finishPopup.gameObject.SetActive(true);
		PopupOpenEffect(finishPopup.wrapper);
	}

	/// <summary>
	/// The default true is passed unchanged to TutorialManager, which decides what it means.
	/// </summary>
	public void OpenTutorial(bool isTutorialDone=true) {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		introPopup.gameObject.SetActive(false);
		GameManager.instance.isTutorial = true;
		TutorialManager.instance.OpenTutorial(isTutorialDone);
	}

	public void OpenSettingPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		settingPopup.gameObject.SetActive(true);
		PopupOpenEffect(settingPopup.wrapper);
	}

	public void OpenCreditPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		creditPopup.gameObject.SetActive(true);
		PopupOpenEffect(creditPopup.wrapper);
	}

	public void OpenFreeUseChancePopup() {
		freeUseChancePopup.gameObject.SetActive(true);
		PopupOpenEffect(freeUseChancePopup.wrapper);
	}

	/// <summary>
	/// The layout is chosen by which callbacks are null: both set gives Yes and No; only noEvent
	/// set gives one Confirm button that just closes, so noEvent is not attached. With both null or
	/// only yesEvent set, the buttons keep their previous visibility and listeners.
	/// </summary>
	public void OpenModalPopup(string desc, UnityAction yesEvent, UnityAction noEvent) {

		modalPopup.description.text = desc;
		modalPopup.gameObject.SetActive(true);

		if(yesEvent != null && noEvent != null) {
			modalPopup.confirmBtn.gameObject.SetActive(false);
			// Listeners are cleared each time because the same dialog object is reused; otherwise
			// callbacks from earlier messages would fire too.
			modalPopup.yesBtn.onClick.RemoveAllListeners();
			// ClosePopup is added before the caller's action, and UnityEvent runs listeners in
			// order, so the close tween starts first and the action runs in the same click.
			modalPopup.yesBtn.onClick.AddListener(modalPopup.ClosePopup);
			modalPopup.yesBtn.onClick.AddListener(yesEvent);
			modalPopup.noBtn.onClick.RemoveAllListeners();
			modalPopup.noBtn.onClick.AddListener(modalPopup.ClosePopup);
			modalPopup.noBtn.onClick.AddListener(noEvent);
			modalPopup.yesNoBtnGroup.SetActive(true);
		}
		if(yesEvent == null && noEvent != null) {
			modalPopup.yesNoBtnGroup.SetActive(false);
			modalPopup.confirmBtn.onClick.RemoveAllListeners();
			modalPopup.confirmBtn.onClick.AddListener(modalPopup.ClosePopup);
			modalPopup.confirmBtn.gameObject.SetActive(true);
		}
		PopupOpenEffect(modalPopup.wrapper);
	}

	public void OpenPlayerShopPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		playerShopPopup.gameObject.SetActive(true);
		// The player shop enters horizontally from x 1500 rather than through PopupOpenEffect; its
		// own ClosePopup leaves to the same side.
		playerShopPopup.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(1500f, 0f);
		LeanTween.moveLocalX(playerShopPopup.gameObject, 0f, 0.3f).setEaseOutExpo().setOnComplete(()=>{
			playerShopPopup.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		});
	}

	public void OpenCoinShopPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		coinShopPopup.gameObject.SetActive(true);
		PopupOpenEffect(coinShopPopup.wrapper);
	}

	public void OpenCharacterGotPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		characterGotPopup.gameObject.SetActive(true);
		TutPopupOpenEffect(characterGotPopup.wrapper);
	}

	public void OpenPromotionBannerPopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.btnTouch);
		}
		promotionBannerPopup.gameObject.SetActive(true);
		PopupOpenEffect(promotionBannerPopup.wrapper);
	}



	void PopupOpenEffect(GameObject wrapper) {
		// The wrapper starts at y 2000 and eases to 0 over 0.3 s; ignoring time scale lets it move
		// while SettingPopup holds Time.timeScale at 0.
		wrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
		LeanTween.moveLocalY(wrapper, 0, 0.3f).setEaseOutExpo().setIgnoreTimeScale(true);
	}

	public void ClosePopupEffect(GameObject wrapper, UnityAction finishedAction) {
		// The caller's action runs first, then the wrapper is parked back at y 2000 so the next
		// open starts from the same place; ignoring time scale lets a paused SettingPopup still
		// close.
		LeanTween.moveLocalY(wrapper, 2000, 0.3f).setEaseInExpo().setOnComplete(()=>{
			finishedAction.Invoke();
			wrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
		}).setIgnoreTimeScale(true);
	}


	/// <summary>
	/// Wrapper drops in like PopupOpenEffect, and on arrival turns on the rotating light and three
	/// explosion effects, each preceded by a fireworks sound when effects are on.
	/// </summary>
	void TutPopupOpenEffect(GameObject wrapper) {
		wrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
		LeanTween.moveLocalY(wrapper, 0, 0.3f).setEaseOutExpo().setIgnoreTimeScale(true).setOnComplete(()=>{
			characterGotPopup.rotateLight.SetActive(true);

			if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
				GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.fireworks);
			}
			characterGotPopup.explosionEffect1.SetActive(true);
			if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
				GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.fireworks);
			}
			characterGotPopup.explosionEffect2.SetActive(true);
			if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
				GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.fireworks);
			}
			characterGotPopup.explosionEffect3.SetActive(true);
		});

		// The six character images' current anchored positions are read as their resting places
		// before they are moved.
		Vector2 fatImgPos = new Vector2(characterGotPopup.fatImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.fatImage.GetComponent<RectTransform>().anchoredPosition.y);
		Vector2 beautyImgPos = new Vector2(characterGotPopup.beautyImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.beautyImage.GetComponent<RectTransform>().anchoredPosition.y);
		Vector2 chickenImgPos = new Vector2(characterGotPopup.chickenImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.chickenImage.GetComponent<RectTransform>().anchoredPosition.y);
		Vector2 gymBoyImgPos = new Vector2(characterGotPopup.gymBoyImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.gymBoyImage.GetComponent<RectTransform>().anchoredPosition.y);
		Vector2 dadImgPos = new Vector2(characterGotPopup.dadImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.dadImage.GetComponent<RectTransform>().anchoredPosition.y);
		Vector2 gentleImgPos = new Vector2(characterGotPopup.gentleImage.GetComponent<RectTransform>().anchoredPosition.x,
			characterGotPopup.gentleImage.GetComponent<RectTransform>().anchoredPosition.y);

		// Each image keeps its x but is pushed to y -2000; below, each tweens back to its saved y
		// over 0.8 to 1.5 s, so they arrive staggered.
		characterGotPopup.fatImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(fatImgPos.x, -2000);
		characterGotPopup.beautyImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(beautyImgPos.x, -2000);
		characterGotPopup.chickenImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(chickenImgPos.x, -2000);
		characterGotPopup.gymBoyImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(gymBoyImgPos.x, -2000);
		characterGotPopup.dadImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(dadImgPos.x, -2000);
		characterGotPopup.gentleImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(gentleImgPos.x, -2000);

		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			// The get-character sound plays immediately, before the wrapper tween ends and the
			// fireworks sounds begin.
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getCharacter);
		}
		LeanTween.moveLocalY(characterGotPopup.fatImage.gameObject, fatImgPos.y, 0.8f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.beautyImage.gameObject, beautyImgPos.y, 1.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.chickenImage.gameObject, chickenImgPos.y, 0.8f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.gymBoyImage.gameObject, gymBoyImgPos.y, 1.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.dadImage.gameObject, dadImgPos.y, 1f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.gentleImage.gameObject, gentleImgPos.y, 1.5f).setEaseInExpo();
	}

	/// <summary>
	/// Closes the wrapper exactly as ClosePopupEffect does and, at the same time, drops all six
	/// character images to y -2000 over 0.3 s.
	/// </summary>
	public void TutPopupCloseEffect(GameObject wrapper, UnityAction finishedAction) {
		LeanTween.moveLocalY(wrapper, 2000, 0.3f).setEaseInExpo().setOnComplete(()=>{
			finishedAction.Invoke();
			wrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
		}).setIgnoreTimeScale(true);


		LeanTween.moveLocalY(characterGotPopup.fatImage.gameObject, -2000f, 0.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.beautyImage.gameObject, -2000f, 0.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.chickenImage.gameObject, -2000f, 0.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.gymBoyImage.gameObject, -2000f, 0.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.dadImage.gameObject, -2000f, 0.3f).setEaseInExpo();
		LeanTween.moveLocalY(characterGotPopup.gentleImage.gameObject, -2000f, 0.3f).setEaseInExpo();
	}


	/// <summary>
	/// True only when the intro popup is active and none of the eight other listed popups is;
	/// loading, promotion banner and character-got popups are not checked. PromotionBannerManager
	/// uses this to decide whether the banner may appear.
	/// </summary>
	public bool OnlyIntroPopupOpen() {
		if(introPopup.gameObject.activeSelf && !countDownPopup.gameObject.activeSelf
			&& !finishPopup.gameObject.activeSelf && !settingPopup.gameObject.activeSelf
			&& !creditPopup.gameObject.activeSelf && !playerShopPopup.gameObject.activeSelf
			&& !coinShopPopup.gameObject.activeSelf && !freeUseChancePopup.gameObject.activeSelf
			&& !modalPopup.gameObject.activeSelf) {
			return true;
		}
		else {
			return false;
		}
	}
}
