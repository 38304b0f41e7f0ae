/*
 * Dialog view whose text and buttons PopupManager.OpenModalPopup fills; closing plays a close
 * sound when effects are on, then slides the wrapper away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalPopup : MonoBehaviour, PopupInterface {

	public Text description;
	public GameObject yesNoBtnGroup;
	public Button yesBtn;
	public Button noBtn;
	public Button confirmBtn;

	public GameObject wrapper;

	public void ClosePopup() {
		if(GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
			GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
		}
		// The object is deactivated only once the slide-out tween completes, so the dialog stays
		// visible while it animates.
		PopupManager.instance.ClosePopupEffect(wrapper, () => {
			gameObject.SetActive(false);										 
		});
	}
}
