/*
 * Shows the credits; closing plays the close sound if it is enabled and deactivates the popup once
 * the wrapper's close effect completes.
 */
using UnityEngine;

public class CreditPopup : MonoBehaviour, PopupInterface {
    public GameObject wrapper;

    public void ClosePopup() {
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
        }
        PopupManager.instance.ClosePopupEffect(wrapper, () => {
            this.gameObject.SetActive(false);
        });
    }
}
