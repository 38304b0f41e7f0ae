/*
 * Banner popup that closes by sliding its wrapper up, then deactivating itself.
 */
using UnityEngine;

public class PromotionBannerPopup : MonoBehaviour, PopupInterface {

	public GameObject wrapper;

	public void ClosePopup() {
		PopupManager.instance.ClosePopupEffect(wrapper, ()=>{
			gameObject.SetActive(false);
		});
	}
}
