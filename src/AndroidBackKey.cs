/*
 * Handles Unity's Escape key, which the Android back button sends, through the popup stack. Each
 * press acts only on the first match in a fixed priority order: it asks to quit when only the
 * intro popup is open, or else closes the highest-ranked active popup.
 */
using UnityEngine;

public class AndroidBackKey : MonoBehaviour
{
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(PopupManager.instance.OnlyIntroPopupOpen())
			{
				// The second callback does nothing, so declining leaves the game running.
				PopupManager.instance.OpenModalPopup("Are you sure you want to quit?", () =>
				{
                	Application.Quit();
				}, () =>
				{}
				);
			}
			else if(PopupManager.instance.modalPopup.gameObject.activeSelf)
			{
				PopupManager.instance.modalPopup.ClosePopup();
			}
			else if(PopupManager.instance.creditPopup.gameObject.activeSelf)
			{
				PopupManager.instance.creditPopup.ClosePopup();
			}
			else if(PopupManager.instance.finishPopup.gameObject.activeSelf)
			{
				// The finish popup is left through its home action rather than a plain close.
				PopupManager.instance.finishPopup.OnClickHome();
			}
			else if(PopupManager.instance.settingPopup.gameObject.activeSelf)
			{
				PopupManager.instance.settingPopup.ClosePopup();
			}
			else if(PopupManager.instance.coinShopPopup.gameObject.activeSelf)
			{
				PopupManager.instance.coinShopPopup.ClosePopup();
			}
			else if(PopupManager.instance.playerShopPopup.gameObject.activeSelf)
			{
				PopupManager.instance.playerShopPopup.ClosePopup();
			}
			else if(PopupManager.instance.freeUseChancePopup.gameObject.activeSelf)
			{
				PopupManager.instance.freeUseChancePopup.ClosePopup();
			}

		}
	}
}
