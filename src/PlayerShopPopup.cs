/*
 * Character shop detail panel: picking a card fills name, stats and price, and one button acts as
 * Buy or Use depending on ownership kept in PlayerPrefs. The button's mode lives only in its
 * current sprite, which OnClickBuyOrUseButton compares against. Buying asks for confirmation,
 * deducts coins, records ownership and posts the purchase to the server; using saves PlayerId and
 * switches the controller's character.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using LitJson;

public class PlayerShopPopup : MonoBehaviour, PopupInterface {

	public Text nameText;
	public Image playerImage;
	public Text specSpeed;
	public Text specSize;
	public Text specStamina;
	public Text priceText;
	public GameObject priceArea;

	public Image buyButtonImg;
	public Sprite buySprite;
	public Sprite useSprite;

	public PlayerShopCard[] playerShopCards;

	public Image playerPassiveSkill;

	private Player selectedPlayer;

	void Awake() {
		// Character 0 is marked owned on every load, so its card's SetPriceArea, called from the
		// card's Start after all Awakes, hides its price.
		PlayerPrefs.SetInt("HasPlayer0", 1);
	}

	void Start() {
		for(int i=0; i<playerShopCards.Length; i++) {
			// Highlights the card of the equipped character; if no card matches PlayerId, none is
			// selected and the detail fields keep their scene values.
			if(playerShopCards[i].player.id == PlayerPrefs.GetInt("PlayerId")) {
				playerShopCards[i].Selected();
				SetSelectPlayer(playerShopCards[i].player);
			}
		}
	}

	void UpdateCardsPriceArea() {
		for(int i=0; i<playerShopCards.Length; i++) {
			playerShopCards[i].SetPriceArea();
		}
	}

	public void SetSelectPlayer(Player player) {
		// Cards are matched by playerId, so the card that was just clicked keeps its highlight
		// while all others are cleared.
		for(int i=0; i<playerShopCards.Length; i++) {
			if(playerShopCards[i].playerId != player.id) {
				playerShopCards[i].Deselected();
			}
		}

		selectedPlayer = player;

		nameText.text = player.name;
		playerImage.sprite = player.thumbnailSprite;
		specSpeed.text = player.speed.ToString();
		specSize.text = player.size.ToString();
		specStamina.text = player.stamina.ToString();
		priceText.text = CoinManager.instance.GetThousandCommaText(player.price);

		// Character 0 gets no passive skill icon; any positive id shows its shop icon.
		if(player.id > 0) {
			playerPassiveSkill.gameObject.SetActive(true);
			playerPassiveSkill.sprite = player.passiveSkillForShopSprite;
		}
		else {
			playerPassiveSkill.gameObject.SetActive(false);
		}


		bool hasPlayer = (PlayerPrefs.GetInt("HasPlayer" + player.id) == 1) ? true : false;
		bool isSelect = (player.id == PlayerPrefs.GetInt("PlayerId")) ? true : false;

		// Owned and equipped hides both price and button; owned but not equipped shows Use; not
		// owned shows Buy and the price.
		if(hasPlayer && isSelect) {
			priceArea.SetActive(false);
			buyButtonImg.gameObject.SetActive(false);
		}
		else if(hasPlayer && !isSelect) {
			priceArea.SetActive(false);
			buyButtonImg.gameObject.SetActive(true);
			buyButtonImg.sprite = useSprite;
		}
		else {
			buyButtonImg.gameObject.SetActive(true);
			buyButtonImg.sprite = buySprite;
			priceArea.SetActive(true);
		}

	}

	public void OnClickBuyOrUseButton() {
		if(buyButtonImg.sprite == buySprite) {
			BuyPlayer();
		}
		else if(buyButtonImg.sprite == useSprite) {
			UsePlayer();
		}
	}

	void BuyPlayer() {
		// The balance is compared here, before the dialog opens; the deduction itself happens
		// later, in the Yes callback.
		if(CoinManager.instance.totalCoin >= selectedPlayer.price) {
			PopupManager.instance.OpenModalPopup("Are you sure to buy this character?", () => {	// YesEvent
				
				// Coins, the ownership flag and the button's switch to Use all change locally
				// before the server call below is made.
				CoinManager.instance.SubtractCoin(selectedPlayer.price);
				PlayerPrefs.SetInt("HasPlayer" + selectedPlayer.id, 1);
				buyButtonImg.sprite = useSprite;
				priceArea.SetActive(false);

				Dictionary<string, string> param = new Dictionary<string, string>();
				param["game_id"] = "2";
				param["mac_address"] = SystemInfo.deviceUniqueIdentifier;
				param["character_id"] = selectedPlayer.id.ToString();

				ServerAPI.Post("character/buy", param, (success) => {

					// Only the response's affected value is read and logged; the fail callback
					// does nothing.
					JsonData data = JsonMapper.ToObject(success);
					JsonData response = data["response"];
					string affected = response["affected"].ToString();
					Debug.Log("affected: " + affected);
			
				}, fail => {
					
				}, false);

				UpdateCardsPriceArea();
				// The success message opens one second later, after the shared modal's 0.3 s close
				// animation has run.
				Invoke("OpenPlayerBuySuccessPopup", 1);

			}, () => {	// NoEvent
				//do nothing
			});
		}
		else {
			PopupManager.instance.OpenModalPopup("Not enough coins!\nDo you want to purchase more coins?", () => {	// YesEvent
				PopupManager.instance.OpenCoinShopPopup();
			}, () => {	// NoEvent
				//do nothing
			});
		}
	}

	void OpenPlayerBuySuccessPopup() {
		// A null yesEvent with a non-null noEvent makes OpenModalPopup show the single confirm
		// button.
		PopupManager.instance.OpenModalPopup("You have a new character\nEnjoy!", null, () => {
			// do nothing
		});
	}

	void UsePlayer() {
		// PlayerId is saved first so SetSelectPlayer sees the character as equipped and hides the
		// button.
		PlayerPrefs.SetInt("PlayerId", selectedPlayer.id);
		SetSelectPlayer(selectedPlayer);
		PlayerController.instance.SetPlayer(selectedPlayer.id);
	}

	public void ClosePopup() {
		// Slides right off screen, then deactivates and resets the anchored position to the
		// origin; OpenPlayerShopPopup sets its own start offset when reopening.
		LeanTween.moveLocalX(gameObject, 1500f, 0.3f).setEaseInExpo().setOnComplete(()=>{
			gameObject.SetActive(false);
			gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		});
	}
}
