/*
 * Fills the shop's price labels from the in-app purchase store and handles closing the popup and a
 * test coin grant. Prices are fetched only outside the editor, so in the editor the labels keep
 * the text set in the scene. Closing plays the close sound when sound effects are on and waits for
 * the wrapper's close effect before hiding the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinShopPopup : MonoBehaviour, PopupInterface {
    public GameObject wrapper;
    public Text ad_free_price;
    public Text coin_1500_price;
    public Text coin_3100_price;
    public Text coin_4700_price;
    public Text coin_6300_price;
    public Text coin_7900_price;

    void Start()
    {
        if (!Application.isEditor)
        {
            ad_free_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.ad_free);
            coin_1500_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.coin_1500);
            coin_3100_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.coin_3100);
            coin_4700_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.coin_4700);
            coin_6300_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.coin_6300);
            coin_7900_price.text = InAppPurchase.instance.GetItemPrice(InAppPurchase.coin_7900);
        }
    }

    public void ClosePopup() {
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
        }
        // The popup is deactivated only in the completion callback, after ClosePopupEffect has
        // finished animating the wrapper, so the close animation can play.
        PopupManager.instance.ClosePopupEffect(wrapper, () => {
            this.gameObject.SetActive(false);
        });
    }

    public void BuyCoinTest()
    {
        // Grants a fixed 1000 coins, passing false as AddCoin's second argument, then shows a
        // modal whose callback does nothing.
        CoinManager.instance.AddCoin(1000, false);
        PopupManager.instance.OpenModalPopup("TestCoin Added", null, () =>
        {
            
        });
    }
}
