/*
 * One selectable character card in the shop: it looks up its Player by playerId, shows name,
 * sprite and comma-formatted price, and shows the price area only while that character is not
 * owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerShopCard : MonoBehaviour {

	public Text nameText;
	public Image playerImage;
	public Text priceText;
	public int playerId;
	public GameObject priceArea;

	public Image cardBackground;
	public Sprite normalBg;
	public Sprite selectedBg;
	public GameObject selectedCheck;

	[HideInInspector] public Player player;

	void Awake() {
		// This lookup runs in Awake so PlayerShopPopup.Start, which reads player.id, finds it set;
		// playerId must be a valid index into PlayerManager.players.
		player = PlayerManager.instance.players[playerId];
	}

	void Start() {
		nameText.text = player.name;
		playerImage.sprite = player.forShopSprite;
		playerImage.SetNativeSize();

		priceText.text = CoinManager.instance.GetThousandCommaText(player.price);

		SetPriceArea();
	}

	public void Selected() {
		cardBackground.sprite = selectedBg;		
		selectedCheck.SetActive(true);
	}

	public void Deselected() {
		cardBackground.sprite = normalBg;
		selectedCheck.SetActive(false);
	}

	public void SelectCard() {
		Selected();
		//disable checkmark of other cards 
		PopupManager.instance.playerShopPopup.SetSelectPlayer(player);
	}


	public void SetPriceArea() {
		// Ownership is stored per character under HasPlayer followed by the id; a missing key
		// reads as 0 and counts as not owned.
		bool hasPlayer = (PlayerPrefs.GetInt("HasPlayer" + playerId) == 1) ? true : false;
		if(hasPlayer) {
			priceArea.SetActive(false);
		}
		else {
			priceArea.SetActive(true);
		}
	}
}
