/*
 * Plays short runs of the game through GameTest's helpers and checks the results on the game's
 * singleton managers: FieldTests covers the four corner zones and the six pickup items, and
 * EnemyTests covers guards, birds and the field coin. Every test calls StartRun first. It then
 * advances time with Survive and moves the player with WalkTo, Do swipes or direct position
 * writes. Assertions read flags, pools, PlayerPrefs and the audio and UI stub state, mostly
 * comparing values taken before and after a stretch of play.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class FieldTests : GameTest
{
    static Vector2 At(GameObject go) { return go.transform.localPosition; }

    [Fact]
    public void Zones_GoldSlowStaminaAndTimeDoTheirWork()
    {
        StartRun();
        CornManager corns = GameManager.instance.cornManager;
        foreach (GameObject corn in new[] { corns.topLeftCorn, corns.topRightCorn, corns.botLeftCorn, corns.botRightCorn }) corn.SetActive(true);
        PlayerController.instance.isImmortal = true;

        // The coin total is read first, so the check is relative: 2.1 s in the top-left zone must
        // add exactly three coins, with the gold-zone loop playing and its coin one-shot heard
        // last.
        int coins = CoinManager.instance.totalCoin;
        WalkTo(At(corns.topLeftCorn));
        Survive(2.1f);
        Assert.Equal(coins + 3, CoinManager.instance.totalCoin);
        GlobalSFXManager sfx = GlobalSFXManager.instance;
        Assert.True(sfx.sfxLoopSource.isPlaying && sfx.sfxLoopSource.clip == sfx.enterGoldZone);
        Assert.Same(sfx.getCoinbyGoldZone, sfx.sfxSource.lastOneShot);

        WalkTo(At(corns.topRightCorn));
        // Exact float checks: the top-right zone sets timeScale to 0.55, and walking back to the
        // centre restores exactly 1.
        Assert.Equal(0.55f, Time.timeScale);
        WalkTo(Vector2.zero);
        Assert.Equal(1f, Time.timeScale);

        // Stamina starts at 1, so ending above 5 after a second in the bottom-left zone means a
        // net gain of more than 4.
        PlayerController.instance.current_stamina = 1;
        WalkTo(At(corns.botLeftCorn));
        Survive(1);
        Assert.True(PlayerController.instance.current_stamina > 5);

        WalkTo(At(corns.botRightCorn));
        Survive(1);
        // Score is sampled after a second in the bottom-right zone; the walk back plus two more
        // seconds must add over 2.8.
        float score = ScoreManager.instance.nowScore;
        WalkTo(Vector2.zero);
        Survive(2);
        Assert.True(ScoreManager.instance.nowScore > score + 2.8f);
    }

    [Fact]
    public void Items_EachShowsItsBannerAndTakesEffect()
    {
        StartRun();
        // No guard or bird: only the items act here.
        SecurityGuardManager.instance.StopSpawningGuards();
        BirdManager.instance.StopSpawningBirds();
        ItemManager items = ItemManager.instance;
        EffectManager effects = EffectManager.instance;
        // Each case pairs an item prefab with the banner sprite textImage must show and a check of
        // the effect the item leaves.
        var cases = new (GameObject prefab, Sprite text, System.Func<bool> effect)[]
        {
            (items.itemSteroid, effects.steroidText, () => PlayerController.instance.playerOverlay.activeSelf),
            (items.itemSpring, effects.jumpText, () => PlayerController.instance.isImmortal),
            (items.itemBeer, effects.dirtText, () => GameObject.FindGameObjectWithTag("Vomit") != null),
            (items.itemGas, effects.gasText, () => PlayerController.instance.gasObjects[0].gameObject.activeSelf),
            (items.itemHide, effects.hideText, () => SecurityGuardManager.instance.moveToOutsideByHide),
            (items.itemBall, effects.shootText, () => Commands.FindAll("ItemBall").Any(b => b.CompareTag("DeadArea"))),
        };
        foreach (var c in cases)
        {
            // Every case, the first too, begins with 6 s of play and a walk to the centre; the
            // item is then placed 1.5 units to the player's right and a rightward swipe is sent.
            Survive(6);
            WalkTo(Vector2.zero);
            SpawnItem(c.prefab, PlayerPosition + new Vector2(1.5f, 0));
            Do("swipe 24 0 3");
            // Time stands still while the banner shows; the prefab name tells which case failed.
            Assert.True(Time.timeScale == 0, c.prefab.name);
            Assert.Same(c.text, effects.textImage.sprite);
            Survive(3);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(c.effect());
        }
    }
}

public class EnemyTests : GameTest
{
    [Fact]
    public void Guards_ChaseTireAndAreKnockedOut_BirdsWarnThenFly()
    {
        StartRun();
        // The first guard's distance is sampled after 0.2 s; one second later it must be more than
        // a unit closer.
        Survive(0.2f);
        SecurityGuardWrapper first = SecurityGuardManager.instance.usingPool[0];
        float distance = ((Vector2)first.transform.localPosition - PlayerPosition).magnitude;
        Survive(1);
        Assert.True(((Vector2)first.transform.localPosition - PlayerPosition).magnitude < distance - 1);

        // The one bird of the first stage: a warning first, then it flies.
        for (int i = 0; i < 400 && !Host.Objects().Any(o => o.name == "BirdWarning(Clone)"); i++) Survive(0.1f);
        // The loop above waits at most 400 steps of 0.1 s, 40 s in all; Single fails unless
        // exactly one bird is in use.
        Bird bird = BirdManager.instance.usingPool.Single();
        Assert.Equal(Vector2.zero, bird.rigidbody2D.velocity);
        Survive(1.1f);
        Assert.NotEqual(Vector2.zero, bird.rigidbody2D.velocity);
        Assert.DoesNotContain(Host.Objects(), o => o.name == "BirdWarning(Clone)");

        // A DeadArea (here a puff of the gas trail) knocks a guard out and counts a removal.
        SecurityGuardWrapper guard = SecurityGuardManager.instance.usingPool.Last();
        ItemGasObject gas = PlayerController.instance.gasObjects[0];
        gas.transform.localPosition = guard.transform.localPosition;
        gas.gameObject.SetActive(true);
        Survive(0.1f);
        Assert.True(guard.securityGuard.animator.GetBool("isDown"));
        // Exactly one removal is expected, so the stored count must start at zero for this run.
        Assert.Equal(1, PlayerPrefs.GetInt("accumRemove"));
        Survive(1.5f);
        Assert.Contains(guard, SecurityGuardManager.instance.unusedPool);

        // The first guard tires after its lifetime and goes back to the pool.
        Survive(9);
        Assert.False(first.securityGuard.following);
        Assert.Contains(first, SecurityGuardManager.instance.unusedPool);

        // Guards and birds enter from each side, the left one too.
        SecurityGuardWrapper spare = SecurityGuardManager.instance.unusedPool[0];
        // The index is ignored: Range just repeats the random placement 40 times, and at least one
        // result must start at x = -6.
        Assert.Contains(Enumerable.Range(0, 40), _ => spare.SetSecurityGuard(SecurityGuardManager.Type.normal, GameManager.stageType.normal).x == -6);
        Bird spareBird = BirdManager.instance.unusedPool[0];
        Assert.Contains(Enumerable.Range(0, 40), _ => spareBird.SetBird().x == -6);

        // With every pooled guard in play, the waves wait for guards to tire and come back, then go on.
        while (SecurityGuardManager.instance.unusedPool.Count > 0) SecurityGuardManager.instance.GenerateSecurityGuard(SecurityGuardManager.Type.normal);
        Survive(12);
        Assert.NotEmpty(SecurityGuardManager.instance.usingPool);
    }

    /// <summary>
    /// Makes one normal guard, takes the last entry of usingPool as the one just made and puts it
    /// at the given local position.
    /// </summary>
    static SecurityGuardWrapper GuardAt(Vector2 position)
    {
        SecurityGuardManager.instance.GenerateSecurityGuard(SecurityGuardManager.Type.normal);
        SecurityGuardWrapper guard = SecurityGuardManager.instance.usingPool.Last();
        guard.transform.localPosition = position;
        return guard;
    }

    [Fact]
    public void Guards_SlideNearThePlayer_VomitTurnsThem_BallKnocksOut_HideMakesThemFlee()
    {
        StartRun();
        SecurityGuardManager.instance.StopSpawningGuards();
        Survive(1);

        // A guard placed 1.6 units right of the origin must be sliding 0.3 s later, both in its
        // flag and in its animator.
        SecurityGuardWrapper guard = GuardAt(new Vector2(1.6f, 0.3f));
        Survive(0.3f);
        Assert.True(guard.securityGuard.sliding);
        Assert.True(guard.securityGuard.animator.GetBool("isSliding"));

        guard = GuardAt(new Vector2(-4, -5));
        UnityEngine.Object.Instantiate(ItemManager.instance.itemBeer.GetComponent<ItemBeer>().vomitPrefab, new Vector2(-4, -5), Quaternion.identity);
        Survive(0.2f);
        Assert.True(guard.securityGuard.moveToOutside);
        Assert.True(guard.securityGuard.alert01.activeSelf);

        WalkTo(new Vector2(0, 3));
        // Player at x 0, ball at x 1 and guard at x 4 all share y = 3; after a rightward swipe and
        // 3.5 s the guard must be down.
        guard = GuardAt(new Vector2(4, 3));
        SpawnItem(ItemManager.instance.itemBall, new Vector2(1, 3));
        Do("swipe 24 0 2");
        Survive(3.5f);
        Assert.True(guard.securityGuard.animator.GetBool("isDown"));

        guard = GuardAt(new Vector2(0, -5));
        // The hide item is placed a unit to the player's left for the leftward swipe; the distance
        // sampled 3 s later must grow over the next half second.
        SpawnItem(ItemManager.instance.itemHide, PlayerPosition + new Vector2(-1, 0));
        Do("swipe -24 0 2");
        Survive(3);
        float distance = ((Vector2)guard.transform.localPosition - PlayerPosition).magnitude;
        Survive(0.5f);
        Assert.True(guard.securityGuard.alert02.activeSelf);
        Assert.True(((Vector2)guard.transform.localPosition - PlayerPosition).magnitude > distance);
    }

    [Fact]
    public void FieldCoin_AppearsAtOnceAndEveryFifteenSeconds_AndAddsOne()
    {
        // The run starts with 5 coins, so picking up the one field coin must show 6 both in the
        // total and in coinText.
        StartRun(("totalCoin", 5));
        Coin coin = CoinManager.instance.coinInField.GetComponentsInChildren<Coin>().Single();
        WalkTo(coin.transform.position);
        Survive(0.1f);
        Assert.Equal(6, CoinManager.instance.totalCoin);
        Assert.Equal("6", CoinManager.instance.coinText.text);
        Assert.Empty(CoinManager.instance.coinInField.GetComponentsInChildren<Coin>());
        Survive(15);
        Assert.Single(CoinManager.instance.coinInField.GetComponentsInChildren<Coin>());
    }
}
