/*
 * Drives the character shop, the coin shop and the free-use popup through Do taps and waits. After
 * each action it checks the UI texts, the coin total, the PlayerPrefs flags and the server posts
 * that the action leaves behind. The default StandardPurchasingModule.store answers unpaid, so
 * buying coins there changes nothing. Tests that need a completed purchase swap in PaidStore,
 * whose receipt the game accepts only while its package name matches the app.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    // A store that pays: only the tests have one.
    class PaidStore : IStore
    {
        /// <summary>
        /// Starts as the app's own identifier so the receipt is accepted; assigning another name
        /// produces a receipt the game refuses.
        /// </summary>
        public string packageName = Application.identifier;

        public string Purchase(Product product)
        {
            // Returns a receipt as JSON carrying the product id, the package name, a fixed
            // transaction id and a purchase time.
            return "{\"productId\":\"" + product.definition.id + "\",\"packageName\":\"" + packageName + "\",\"transactionId\":\"T1\",\"purchaseTime\":1700000000000}";
        }
    }

    static PlayerShopPopup Shop { get { return PopupManager.instance.playerShopPopup; } }
    static ModalPopup Modal { get { return PopupManager.instance.modalPopup; } }

    [Fact]
    public void CharacterShop_ShowsBuysAndUsesACharacter()
    {
        // 2000 coins covers the 1,600 price of card 3, leaving 2000 - 1600 = 400 after the
        // purchase.
        Launch(("isTutorialDone", 1), ("totalCoin", 2000));
        Do("tap PopupManager.OpenPlayerShopPopup");
        Do("wait 0.5");
        Do("tap PlayerShopCard3.SelectCard");
        Assert.Equal("Beauty", Shop.nameText.text);
        Assert.Equal("1,600", Shop.priceText.text);
        Assert.Equal("7", Shop.specSize.text);
        Assert.Same(Shop.buySprite, Shop.buyButtonImg.sprite);

        Do("tap PlayerShopPopup.OnClickBuyOrUseButton");
        Assert.Equal("Are you sure to buy this character?", Modal.description.text);
        Do("tap ModalPopup.yesBtn");
        Assert.Equal(400, CoinManager.instance.totalCoin);
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayer3"));
        // Once the character is owned, its card no longer shows a price.
        Assert.False(Shop.playerShopCards[3].priceArea.activeSelf);
        // The "new character" modal appears only after a delay, so the test waits 1.2 seconds
        // before checking it.
        Do("wait 1.2");
        Assert.Equal("You have a new character\nEnjoy!", Modal.description.text);
        Assert.Contains(Posts(), p => p.StartsWith("character/buy") && p.EndsWith("character_id=3"));

        Do("tap ModalPopup.confirmBtn");
        Do("wait 0.5");
        // The same button now uses the owned character, which saves PlayerId 3, switches the live
        // player to id 3 and hides the buy button.
        Do("tap PlayerShopPopup.OnClickBuyOrUseButton");
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerId"));
        Assert.Equal(3, PlayerController.instance.player.id);
        Assert.False(Shop.buyButtonImg.gameObject.activeSelf);
    }

    [Fact]
    public void CharacterShop_TooFewCoinsOffersTheCoinShop_NoKeepsCoins()
    {
        // With only 100 coins, card 5 cannot be bought, so the buy tap opens the "Not enough
        // coins!" modal.
        Launch(("isTutorialDone", 1), ("totalCoin", 100));
        Do("tap PopupManager.OpenPlayerShopPopup");
        Do("tap PlayerShopCard5.SelectCard");
        Do("tap PlayerShopPopup.OnClickBuyOrUseButton");
        Assert.StartsWith("Not enough coins!", Modal.description.text);
        // Answering No closes the modal without opening the coin shop; Yes opens it. Neither
        // answer spends coins or grants HasPlayer5.
        Do("tap ModalPopup.noBtn");
        Do("wait 0.5");
        Assert.False(PopupManager.instance.coinShopPopup.gameObject.activeSelf);
        Do("tap PlayerShopPopup.OnClickBuyOrUseButton");
        Do("tap ModalPopup.yesBtn");
        Assert.True(PopupManager.instance.coinShopPopup.gameObject.activeSelf);
        Assert.Equal(100, CoinManager.instance.totalCoin);
        Assert.Equal(0, PlayerPrefs.GetInt("HasPlayer5"));
    }

    [Fact]
    public void FreeUse_AdStartsTheRunWithAnUnownedCharacter_CloseStartsANormalRun()
    {
        // Each pass relaunches the game, once watching the ad and once closing the popup.
        foreach (bool watch in new[] { true, false })
        {
            // Owning characters 1 and 2 leaves 3, 4 and 5 as the unowned ones that the ad run can
            // hand out.
            Launch(("isTutorialDone", 1), ("HasPlayer1", 1), ("HasPlayer2", 1));
            // Finds the first seed whose first Random.Range(1, 11) draw is 1 or 2, a 2-in-10
            // outcome. Reseeding with it makes the draw taken on play come out the same way, so
            // the free-use popup opens.
            int seed = Enumerable.Range(0, 1000).First(s => { Random.InitState(s); return Random.Range(1, 11) <= 2; });
            Random.InitState(seed);
            Do("tap IntroPopup.OnClickPlayGame");
            Assert.True(PopupManager.instance.freeUseChancePopup.gameObject.activeSelf);
            Do(watch ? "tap FreeUseChancePopup.OnClickFreeUse" : "tap FreeUseChancePopup.ClosePopup");
            Do("wait 8");
            Assert.False(PopupManager.instance.freeUseChancePopup.gameObject.activeSelf);
            Assert.True(GameManager.instance.isGaming);
            int id = PlayerController.instance.player.id;
            // Watching the ad gives one of the unowned characters; closing the popup starts the
            // run with character 0.
            Assert.True(watch ? new[] { 3, 4, 5 }.Contains(id) : id == 0);
            // The free character applies to this run only, so the saved PlayerId stays 0.
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerId"));
        }
    }

    [Fact]
    public void CoinShop_ShowsPricesAndTheStoreAnswersUnpaid()
    {
        Launch(("isTutorialDone", 1), ("totalCoin", 100));
        Do("tap PopupManager.OpenCoinShopPopup");
        CoinShopPopup coinShop = PopupManager.instance.coinShopPopup;
        Assert.Equal("$0.99", coinShop.coin_1500_price.text);
        Assert.Equal("$1.99", coinShop.ad_free_price.text);

        // Without a paying store, both purchases come back unpaid: the loading popup closes, coins
        // stay at 100 and isNoAd stays false.
        Do("tap InAppPurchase.BuyCoin1500");
        Do("tap InAppPurchase.BuyADFree");
        Assert.False(PopupManager.instance.loadingPopup.activeSelf);
        Assert.Equal(100, CoinManager.instance.totalCoin);
        Assert.False(GameManager.instance.isNoAd);

        // The test button adds 1000 coins: 100 becomes 1100.
        Do("tap CoinShopPopup.BuyCoinTest");
        Assert.Equal(1100, CoinManager.instance.totalCoin);
        Assert.Equal("TestCoin Added", Modal.description.text);
    }

    [Fact]
    public void PaidStore_GrantsCoins_RefusesAnotherAppsReceipt()
    {
        Launch(("isTutorialDone", 1), ("totalCoin", 100));
        var store = new PaidStore();
        StandardPurchasingModule.store = store;
        Do("tap InAppPurchase.BuyCoin3100");
        Do("wait 0.1");
        // 100 + 3100 = 3200, and the purchase is reported to merchandise/buy with the product
        // code.
        Assert.Equal(3200, CoinManager.instance.totalCoin);
        Assert.False(PopupManager.instance.loadingPopup.activeSelf);
        Assert.Contains(Posts(), p => p.StartsWith("merchandise/buy") && p.EndsWith("code=invader_coin_3100"));

        // A receipt naming another package is refused: coins stay at 3200 and the loading popup
        // still closes.
        store.packageName = "com.other.app";
        Do("tap InAppPurchase.BuyCoin7900");
        Assert.Equal(3200, CoinManager.instance.totalCoin);
        Assert.False(PopupManager.instance.loadingPopup.activeSelf);
    }

    [Fact]
    public void NoAds_HidesItsButtons_SavesAndShowsNoBanner()
    {
        Launch(("isTutorialDone", 1), ("HasPlayer1", 1), ("HasPlayer2", 1), ("HasPlayer3", 1), ("HasPlayer4", 1), ("HasPlayer5", 1));
        Assert.True(GameManager.instance.NoAdButton.activeSelf);
        StandardPurchasingModule.store = new PaidStore();
        Do("tap InAppPurchase.BuyADFree");
        Assert.True(GameManager.instance.isNoAd);
        Assert.False(GameManager.instance.NoAdButton.activeSelf);
        Assert.False(GameManager.instance.NoAdButtonInShop.activeSelf);
        // The ad-free state is saved, so it holds across launches.
        Assert.Equal(1, PlayerPrefs.GetInt("isNoAd"));

        Do("tap IntroPopup.OnClickPlayGame");
        // Starting a game with isNoAd set shows no banner.
        Assert.False(BannerView.isShown);
    }
}
