// Builds the game's scene in code, as the Unity scene held it: every object of the game with the
// fields its scripts read wired. Used by the example program and by the tests alike.
using System;
using System.Reflection;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All members are static; the helpers return what they create so Build can wire references as it
/// goes.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        Host.Load(Build);
    }

    /// <summary>
    /// Parenting comes first and deactivation last, so the object is built active and then switched
    /// off; a tag passed here is overwritten if Collider is later given one for the same object.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each call makes its own GameObject, so two components made this way never share an object;
    /// AddComponent is used where they must.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A 1x1 texture with the pivot at the centre (0.5, 0.5); the name is what Show prints, for
    /// example on the banner line for the textImage sprite.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one / 2f);
        s.name = name;
        return s;
    }

    /// <summary>
    /// Blanks("thumbnail", 7) gives thumbnail0 to thumbnail6.
    /// </summary>
    static Sprite[] Blanks(string name, int count)
    {
        var list = new Sprite[count];
        for (int i = 0; i < count; i++) list[i] = Blank(name + i);
        return list;
    }

    /// <summary>
    /// A given tag lands on the GameObject, not the collider, so it applies to every collider on
    /// that object and replaces any earlier tag.
    /// </summary>
    static T Collider<T>(GameObject go, bool trigger, string tag = null) where T : Collider2D, new()
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (tag != null) go.tag = tag;
        return c;
    }

    static CircleCollider2D Circle(GameObject go, float radius, bool trigger, string tag = null)
    {
        CircleCollider2D c = Collider<CircleCollider2D>(go, trigger, tag);
        c.radius = radius;
        return c;
    }

    // The one helper for blank placeholders: every public field still empty that holds a sprite,
    // clip, material, plain object or UI part gets a blank one, named after the field.
    static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields are seen, so private references and arrays such as
        // countDownNumbers are set by hand.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set are kept, which is why Build assigns hand-made parts before
            // calling Fill; value-type fields always hold a value and so are never touched.
            if (f.GetValue(c) != null || f.IsDefined(typeof(HideInInspector), false)) continue;
            Type t = f.FieldType;
            object v = null;
            // Sprites and clips get the field's name, so output that prints a sprite or clip name
            // shows the field name.
            if (t == typeof(Sprite)) v = Blank(f.Name);
            else if (t == typeof(AudioClip)) v = new AudioClip { name = f.Name };
            else if (t == typeof(Material)) v = new Material(Shader.Find("Sprites/Default"));
            else if (t == typeof(GameObject)) v = Obj(f.Name, c.gameObject);
            else if (t == typeof(Button))
            {
                // A filled Button gets an Image on the same child as its image; Buttons made with
                // Make in Build have none.
                GameObject go = Obj(f.Name, c.gameObject);
                Button b = go.AddComponent<Button>();
                b.image = go.AddComponent<Image>();
                v = b;
            }
            else if (t == typeof(Text) || t == typeof(Image) || t == typeof(SpriteRenderer) || t == typeof(Animator) || t == typeof(AudioSource))
            {
                // The generic AddComponent call is built by reflection because the type is known
                // only at run time; the part sits on a child named after the field.
                GameObject go = Obj(f.Name, c.gameObject);
                v = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
            }
            // Types not in the list above keep their null.
            if (v != null) f.SetValue(c, v);
        }
        return c;
    }

    /// <summary>
    /// Popups default to inactive; only IntroPopup is made with active set to true.
    /// </summary>
    static T Popup<T>(GameObject canvas, string name, bool active = false) where T : Component, new()
    {
        return Make<T>(name, canvas, active);
    }

    /// <summary>
    /// Order matters: parts Fill would create are assigned before it, and parts Fill creates are
    /// wired or hidden after it.
    /// </summary>
    static void Build()
    {
        // ---- UI: the canvas with the HUD and the popups ----
        GameObject canvas = Obj("Canvas");
        var introPopup = Popup<IntroPopup>(canvas, "IntroPopup", true);
        // The no-ad button under the intro popup is handed to GameManager at the end of Build.
        GameObject noAdButton = Obj("NoAdButton", introPopup.gameObject);
        GameObject failTextImage = Obj("failTextImage", canvas, false);

        // countDownNumbers is an array, which Fill does not cover, so it gets three blank sprites,
        // countDown0 to countDown2, by hand.
        var countDownPopup = Fill(Popup<CountDownPopup>(canvas, "CountDownPopup"));
        countDownPopup.countDownNumbers = Blanks("countDown", 3);

        var finishPopup = Popup<FinishPopup>(canvas, "FinishPopup");
        // Fill must run first so the three Button fields exist before their listeners are added;
        // "tap FinishPopup.coinX2Button" then reaches OnClickCoinX2 through onClick, once the
        // popup is active.
        Fill(finishPopup);
        finishPopup.oneMoreButton.onClick.AddListener(finishPopup.OnClickViewAD);
        finishPopup.coinX2Button.onClick.AddListener(finishPopup.OnClickCoinX2);
        finishPopup.presentButton.onClick.AddListener(finishPopup.OnClickPresent);
        // presentTimeCount is a part Fill made; its object starts hidden.
        finishPopup.presentTimeCount.gameObject.SetActive(false);

        var settingPopup = Fill(Popup<SettingPopup>(canvas, "SettingPopup"));
        var creditPopup = Fill(Popup<CreditPopup>(canvas, "CreditPopup"));

        var playerShopPopup = Popup<PlayerShopPopup>(canvas, "PlayerShopPopup");
        // Seven cards with playerId 0 to 6, each filled before its selectedCheck is hidden.
        playerShopPopup.playerShopCards = new PlayerShopCard[7];
        for (int i = 0; i < 7; i++)
        {
            var card = Make<PlayerShopCard>("PlayerShopCard" + i, playerShopPopup.gameObject);
            card.playerId = i;
            Fill(card);
            card.selectedCheck.SetActive(false);
            playerShopPopup.playerShopCards[i] = card;
        }
        // The card array is set before Fill, which would not fill arrays anyway; Fill here adds
        // the popup's remaining parts.
        Fill(playerShopPopup);

        var coinShopPopup = Fill(Popup<CoinShopPopup>(canvas, "CoinShopPopup"));
        // The shop's no-ad button goes under the wrapper that Fill just made, and GameManager gets
        // it at the end.
        GameObject noAdButtonInShop = Obj("NoAdButtonInShop", coinShopPopup.wrapper);
        var freeUseChancePopup = Fill(Popup<FreeUseChancePopup>(canvas, "FreeUseChancePopup"));

        var modalPopup = Popup<ModalPopup>(canvas, "ModalPopup");
        // The modal's hierarchy is built by hand before Fill so Fill keeps it: yes and no sit in
        // yesNoBtnGroup, and confirm sits directly in the wrapper.
        modalPopup.wrapper = Obj("wrapper", modalPopup.gameObject);
        modalPopup.yesNoBtnGroup = Obj("yesNoBtnGroup", modalPopup.wrapper);
        modalPopup.yesBtn = Make<Button>("yesBtn", modalPopup.yesNoBtnGroup);
        modalPopup.noBtn = Make<Button>("noBtn", modalPopup.yesNoBtnGroup);
        modalPopup.confirmBtn = Make<Button>("confirmBtn", modalPopup.wrapper);
        Fill(modalPopup);

        // The loading popup is a bare inactive GameObject, assigned as such to PopupManager below.
        GameObject loadingPopup = Obj("LoadingPopup", canvas, false);
        var promotionBannerPopup = Fill(Popup<PromotionBannerPopup>(canvas, "PromotionBannerPopup"));
        var promotionBannerManager = Make<PromotionBannerManager>("PromotionBannerManager");
        // The banner manager sits at the root, but its image lives inside the promotion popup's
        // filled wrapper.
        promotionBannerManager.bannerImage = Make<Image>("bannerImage", promotionBannerPopup.wrapper);

        var characterGotPopup = Popup<CharacterGotPopup>(canvas, "CharacterGotPopup");
        Fill(characterGotPopup);
        // Rotation goes on the filled rotateLight; it and the three explosion objects start
        // hidden, the same state CharacterGotPopup.ClosePopup leaves them in.
        characterGotPopup.rotateLight.AddComponent<Rotation>();
        characterGotPopup.rotateLight.SetActive(false);
        characterGotPopup.explosionEffect1.SetActive(false);
        characterGotPopup.explosionEffect2.SetActive(false);
        characterGotPopup.explosionEffect3.SetActive(false);

        var tutorialManager = Make<TutorialManager>("TutorialManager");
        // The tutorial panel starts inactive under the canvas; Show lists it as "Tutorial" while
        // active.
        tutorialManager.tutorialPanel = Obj("TutorialPanel", canvas, false);
        tutorialManager.instructionText = Make<Text>("instructionText", tutorialManager.tutorialPanel);

        // ---- Managers without scene dependencies ----
        var sfx = Make<GlobalSFXManager>("GlobalSFXManager");
        // Two AudioSources on the manager's own object, set before Fill so it leaves them; Fill
        // then supplies every named clip.
        sfx.sfxSource = sfx.gameObject.AddComponent<AudioSource>();
        sfx.sfxLoopSource = sfx.gameObject.AddComponent<AudioSource>();
        Fill(sfx);
        var bgm = Make<GlobalBgmManager>("GlobalBgmManager");
        bgm.audioSource = bgm.gameObject.AddComponent<AudioSource>();
        // Named clips, so Show's music line reads Game or StaminaZero while music plays.
        bgm.gameClip = new AudioClip { name = "Game" };
        bgm.staminaZeroClip = new AudioClip { name = "StaminaZero" };
        var adMobManager = Make<AdMobManager>("AdMobManager");
        var unityAdsManager = Make<UnityAdsManager>("UnityAdsManager");
        // Both popups share the one UnityAdsManager.
        finishPopup.unityAdsManager = unityAdsManager;
        freeUseChancePopup.unityAdsManager = unityAdsManager;
        // No reference to these two is kept in Build.
        Make<GooglePlayGameService>("GooglePlayGameService");
        Make<AndroidBackKey>("AndroidBackKey");

        var scoreManager = Fill(Make<ScoreManager>("ScoreManager"));

        var playerManager = Make<PlayerManager>("PlayerManager");
        // Seven sprites per list, as many as the shop cards.
        playerManager.thumbnailSprites = Blanks("thumbnail", 7);
        playerManager.forShopSprites = Blanks("forShop", 7);
        playerManager.ingameSprites = Blanks("ingame", 7);
        playerManager.passiveSkillSprites = Blanks("passiveSkill", 7);
        playerManager.passiveSkillForShopsprites = Blanks("passiveSkillForShop", 7);

        var effectManager = Fill(Make<EffectManager>("EffectManager"));
        effectManager.introEffectImages = Blanks("introEffect", 7);
        effectManager.itemEffectImages = Blanks("itemEffect", 7);
        // Hidden after Fill; Show prints a banner line only while blackPanel is active.
        effectManager.blackPanel.SetActive(false);
        effectManager.focusEffectImage.SetActive(false);

        // ---- The field: corners (zones), field containers, prefabs ----
        GameObject field = Obj("Field");
        // CornManager's four corners are the zone objects: gold top left at (-2.5, 2.5), slow top
        // right at (2.5, 2.5), stamina bottom left at (-2.5, -2) and time bottom right at (2.5,
        // -2).
        var cornManager = Make<CornManager>("CornManager", field);
        var goldZone = Fill(Make<GoldZone>("GoldZone", field));
        var slowZone = Fill(Make<SlowZone>("SlowZone", field));
        var staminaZone = Fill(Make<StaminaZone>("StaminaZone", field));
        var timeZone = Make<TimeZone>("TimeZone", field);
        // The time zone's text object is built inactive before Fill so Fill keeps it.
        timeZone.elapsedTimeGameObject = Obj("elapsedTimeGameObject", timeZone.gameObject, false);
        timeZone.elapsedTimeText = Make<Text>("timeZoneText", timeZone.elapsedTimeGameObject);
        Fill(timeZone);
        // Each zone gets a 0.6 trigger circle, so the player passes through it and trigger events
        // fire.
        foreach (Component zone in new Component[] { goldZone, slowZone, staminaZone, timeZone })
            Circle(zone.gameObject, 0.6f, true);
        goldZone.transform.localPosition = new Vector2(-2.5f, 2.5f);
        slowZone.transform.localPosition = new Vector2(2.5f, 2.5f);
        staminaZone.transform.localPosition = new Vector2(-2.5f, -2f);
        timeZone.transform.localPosition = new Vector2(2.5f, -2f);
        cornManager.topLeftCorn = goldZone.gameObject;
        cornManager.topRightCorn = slowZone.gameObject;
        cornManager.botLeftCorn = staminaZone.gameObject;
        cornManager.botRightCorn = timeZone.gameObject;

        var coinManager = Make<CoinManager>("CoinManager");
        // Show lists the coins found beneath this container, and GameManager gets it as
        // coinsInField.
        coinManager.coinInField = Obj("coinInField", field);
        Fill(coinManager);
        // The coin template sits at the root with a 0.3 trigger before being made a prefab.
        var coinPrefab = Make<Coin>("Coin");
        Circle(coinPrefab.gameObject, 0.3f, true);
        coinManager.coinPrefab = coinPrefab;
        Host.MakePrefab(coinPrefab.gameObject);

        var itemManager = Make<ItemManager>("ItemManager");
        itemManager.itemInField = Obj("itemInField", field);
        itemManager.itemSteroid = Item<ItemSteroid>("ItemSteroid").gameObject;
        itemManager.itemSpring = Item<ItemSpring>("ItemSpring").gameObject;
        var beer = Item<ItemBeer>("ItemBeer");
        // The vomit template has a 0.8 trigger tagged Vomit and becomes beer's vomitPrefab through
        // the value MakePrefab returns.
        var vomit = Fill(Make<ItemBeerVomit>("ItemBeerVomit"));
        vomit.spriteRenderer = vomit.gameObject.AddComponent<SpriteRenderer>();
        Circle(vomit.gameObject, 0.8f, true, "Vomit");
        beer.vomitPrefab = Host.MakePrefab(vomit.gameObject);
        itemManager.itemBeer = beer.gameObject;
        itemManager.itemGas = Item<ItemGas>("ItemGas").gameObject;
        var hide = Item<ItemHide>("ItemHide");
        hide.spriteRenderer = hide.gameObject.AddComponent<SpriteRenderer>();
        Fill(hide);
        itemManager.itemHide = hide.gameObject;
        var ball = Item<ItemBall>("ItemBall");
        ball.spriteRenderer = ball.gameObject.AddComponent<SpriteRenderer>();
        ball.rigidbody2D = ball.gameObject.AddComponent<Rigidbody2D>();
        // The ball's collider is the 0.4 circle Item already added; its tag is Ball.
        ball.collider = ball.GetComponent<CircleCollider2D>();
        ball.gameObject.tag = "Ball";
        Fill(ball);
        itemManager.itemBall = ball.gameObject;
        // All six item templates become prefabs only after their parts are set.
        foreach (GameObject prefab in new[] { itemManager.itemSteroid, itemManager.itemSpring, itemManager.itemBeer, itemManager.itemGas, itemManager.itemHide, itemManager.itemBall })
            Host.MakePrefab(prefab);

        var guardManager = Make<SecurityGuardManager>("SecurityGuardManager");
        guardManager.securityGuardWrapperPrefab = GuardPrefab();
        var birdManager = Make<BirdManager>("BirdManager");
        birdManager.birdPrefab = BirdPrefab();

        // ---- The player ----
        GameObject wrapper = Obj("PlayerWrapper", field, true, "PlayerWrapper");
        Circle(wrapper, 0.4f, false);
        wrapper.AddComponent<Rigidbody2D>();
        var player = Make<PlayerController>("Player", wrapper);
        player.gameObject.AddComponent<SpriteRenderer>();
        player.animator = player.gameObject.AddComponent<Animator>();
        player.playerWrapper = wrapper;
        player.colliderRadius = 0.4f;
        // Shockwave (0.85), overlay (0.8) and each gas cloud (0.4) are inactive triggers tagged
        // DeadArea.
        player.shockwaveCollider = Circle(Obj("Shockwave", wrapper, false), 0.85f, true, "DeadArea");
        player.playerOverlay = Obj("playerOverlay", wrapper, false);
        player.playerOverlay.AddComponent<SpriteRenderer>();
        Circle(player.playerOverlay, 0.8f, true, "DeadArea");
        player.crack = Obj("crack", field, false);
        player.crack.AddComponent<SpriteRenderer>();
        // Forty gas objects are made up front under Field, all inactive.
        player.gasObjects = new ItemGasObject[40];
        for (int i = 0; i < 40; i++)
        {
            var gas = Make<ItemGasObject>("Gas" + i, field, false);
            gas.spriteRenderer = gas.gameObject.AddComponent<SpriteRenderer>();
            Circle(gas.gameObject, 0.4f, true, "DeadArea");
            player.gasObjects[i] = gas;
        }
        // Fill runs after the hand-set parts; the arrow, dance effects and stamina text it makes
        // then start hidden.
        Fill(player);
        player.staminaZoneArrow.SetActive(false);
        player.danceEffects.SetActive(false);
        player.staminaSubtractText.gameObject.SetActive(false);

        var swipe = Make<SwipeController>("SwipeController");
        // The swipe controller shares the player's Animator.
        swipe.playerAnimator = player.animator;

        // ---- The scene's remaining singletons ----
        var inAppPurchase = Make<InAppPurchase>("InAppPurchase");
        // InAppPurchase gets the scene's CoinManager.
        inAppPurchase.coinManager = coinManager;

        // Every popup goes on a PopupManager field, which is how Show finds the open ones;
        // adMobManager is also a field there, and Show skips it.
        var popupManager = Make<PopupManager>("PopupManager");
        popupManager.adMobManager = adMobManager;
        popupManager.introPopup = introPopup;
        popupManager.countDownPopup = countDownPopup;
        popupManager.finishPopup = finishPopup;
        popupManager.settingPopup = settingPopup;
        popupManager.creditPopup = creditPopup;
        popupManager.playerShopPopup = playerShopPopup;
        popupManager.coinShopPopup = coinShopPopup;
        popupManager.freeUseChancePopup = freeUseChancePopup;
        popupManager.modalPopup = modalPopup;
        popupManager.loadingPopup = loadingPopup;
        popupManager.promotionBannerPopup = promotionBannerPopup;
        popupManager.characterGotPopup = characterGotPopup;

        var gameManager = Make<GameManager>("GameManager");
        gameManager.adMobManager = adMobManager;
        // Rain is a RainScript2D on its own root object; Show reads its RainIntensity.
        gameManager.rain = Make<RainScript2D>("Rain");
        gameManager.cornManager = cornManager;
        gameManager.itemsInField = itemManager.itemInField;
        gameManager.coinsInField = coinManager.coinInField;
        gameManager.NoAdButton = noAdButton;
        gameManager.NoAdButtonInShop = noAdButtonInShop;
        gameManager.failTextImage = failTextImage;
        // Fill comes last, so all hand-set references stay.
        Fill(gameManager);
    }

    /// <summary>
    /// Item templates are made at the root with a 0.4 trigger circle.
    /// </summary>
    static T Item<T>(string name) where T : Component, new()
    {
        T item = Make<T>(name);
        Circle(item.gameObject, 0.4f, true);
        return item;
    }

    /// <summary>
    /// Each call makes a new effect prefab, so the guard and the bird get separate ones.
    /// </summary>
    static GameObject CollisionEffectPrefab()
    {
        return Host.MakePrefab(Make<CollisionEffect>("CollisionEffect").gameObject);
    }

    /// <summary>
    /// A wrapper with the Rigidbody2D holds a child SecurityGuard with a solid 0.8 by 0.8 box. The
    /// alerts start hidden, which Show reads as not fleeing. The SlidingArea child has a radius-1
    /// trigger.
    /// </summary>
    static SecurityGuardWrapper GuardPrefab()
    {
        var wrapper = Make<SecurityGuardWrapper>("SecurityGuardWrapper");
        wrapper.rigidbody2D = wrapper.gameObject.AddComponent<Rigidbody2D>();
        var guard = Make<SecurityGuard>("SecurityGuard", wrapper.gameObject);
        guard.securityGuardWrapper = wrapper;
        guard.boxCollider2D = Collider<BoxCollider2D>(guard.gameObject, false);
        guard.boxCollider2D.size = new Vector2(0.8f, 0.8f);
        guard.animator = guard.gameObject.AddComponent<Animator>();
        guard.spriteRenderer = guard.gameObject.AddComponent<SpriteRenderer>();
        guard.alert01 = Obj("alert01", guard.gameObject, false);
        guard.alert02 = Obj("alert02", guard.gameObject, false);
        guard.collisionEffect = CollisionEffectPrefab();
        var sliding = Make<Sliding>("SlidingArea", guard.gameObject);
        sliding.securityGuard = guard;
        guard.slidingAreaCollider = Circle(sliding.gameObject, 1f, true);
        wrapper.securityGuard = guard;
        Host.MakePrefab(wrapper.gameObject);
        return wrapper;
    }

    /// <summary>
    /// The bird template is made inactive, with a solid 0.4 circle; its warning template is a bare
    /// GameObject.
    /// </summary>
    static Bird BirdPrefab()
    {
        var bird = Make<Bird>("Bird", null, false);
        bird.rigidbody2D = bird.gameObject.AddComponent<Rigidbody2D>();
        Circle(bird.gameObject, 0.4f, false);
        bird.warningPrefab = Host.MakePrefab(Obj("BirdWarning"));
        bird.collisionEffect = CollisionEffectPrefab();
        Host.MakePrefab(bird.gameObject);
        return bird;
    }
}
