/*
 * Plays the first-launch tutorial from start to finish by moving the player with WalkTo and
 * letting time pass with Do waits. The current step is read from the instruction text: the test
 * checks each step's line and its effects, such as coins, time scale, arrows, guards and birds.
 * The guard step is survived by EvadeGuards, which runs the player between field corners. The bird
 * step is survived by moving to the corner farthest from the bird.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// The corners are listed counter-clockwise from the bottom-left, so index ±1 mod 4 gives a
    /// neighbouring corner.
    /// </summary>
    static readonly Vector2[] fieldCorners = { new Vector2(-4.5f, -6f), new Vector2(4.5f, -6f), new Vector2(4.5f, 6.5f), new Vector2(-4.5f, 6.5f) };

    static Vector2 Corn(GameObject corn) { return corn.transform.localPosition; }
    static string Line { get { return TutorialManager.instance.instructionText.text; } }

    // Runs from the guard along the field's edge until the step changes.
    static void EvadeGuards(string stepLine)
    {
        WalkTo(fieldCorners[0]);
        int corner = 0;
        // The loop stops when the step line changes or after 400 ticks of 0.1 seconds.
        for (int i = 0; i < 400 && Line == stepLine; i++)
        {
            var guards = SecurityGuardManager.instance.usingPool.Where(g => g.securityGuard.following).ToList();
            // The test reacts only when some following guard comes within 3.5 units of the player.
            if (guards.Count > 0 && guards.Min(g => ((Vector2)g.transform.localPosition - PlayerPosition).magnitude) < 3.5f)
            {
                Vector2 guard = guards[0].transform.localPosition;
                // This picks whichever neighbouring corner is farther from the first guard. For
                // example, at corner 0 with a guard at (-4.5, -3), corner 3 is 9.5 away and corner
                // 1 is about 9.49 away, so the player runs to corner 3.
                int left = (corner + 3) % 4, right = (corner + 1) % 4;
                corner = (fieldCorners[left] - guard).magnitude > (fieldCorners[right] - guard).magnitude ? left : right;
                WalkTo(fieldCorners[corner]);
            }
            Do("wait 0.1");
        }
    }

    [Fact]
    public void FirstLaunch_WalksThroughEveryStepToCharacterGot()
    {
        Launch(("totalCoin", 100));
        CornManager corns = GameManager.instance.cornManager;

        WalkTo(Corn(corns.topLeftCorn));
        Assert.Equal("Stay there!", Line);
        Do("wait 2.2");
        // Staying on the corn adds 3 coins: 100 becomes 103.
        Assert.Equal(103, CoinManager.instance.totalCoin);
        Assert.StartsWith("Walk through the slow zone", Line);

        WalkTo(Corn(corns.topRightCorn));
        // Reaching the top-right corn inside the slow zone drops Time.timeScale to 0.55.
        Assert.Equal(0.55f, Time.timeScale);
        WalkTo(Vector2.zero);
        Assert.StartsWith("Running uses stamina", Line);
        Assert.True(PlayerController.instance.staminaZoneArrow.activeSelf);

        WalkTo(Corn(corns.botLeftCorn));
        Assert.False(PlayerController.instance.staminaZoneArrow.activeSelf);
        WalkTo(Corn(corns.botRightCorn));
        Do("wait 0.5");
        WalkTo(Vector2.zero);
        Assert.StartsWith("A guard!", Line);
        Assert.Single(SecurityGuardManager.instance.usingPool);

        // Standing still, the guard catches the player: the step starts again with a new guard.
        for (int i = 0; i < 100 && PlayerPosition != new Vector2(0, 0.3f); i++) Do("wait 0.1");
        Do("wait 0.1");
        Assert.StartsWith("A guard!", Line);
        Assert.Equal(new Vector2(0, 0.3f), PlayerPosition);

        EvadeGuards(Line);
        Assert.StartsWith("A bird!", Line);
        Do("wait 1.2");
        Bird bird = BirdManager.instance.usingPool.Single();
        // Sorting by negative distance puts the corner farthest from the bird first.
        WalkTo(fieldCorners.OrderBy(c => -(c - (Vector2)bird.transform.localPosition).magnitude).First());
        for (int i = 0; i < 100 && Line.StartsWith("A bird!"); i++) Do("wait 0.1");

        Assert.StartsWith("Eat the steroid", Line);
        WalkTo(ItemManager.instance.itemsInField.Single().transform.localPosition);
        Assert.True(PlayerController.instance.playerOverlay.activeSelf);
        // After eating the steroid, the player walks at any following guard, for up to 20 ticks or
        // until the tutorial panel closes.
        for (int i = 0; i < 20 && TutorialManager.instance.tutorialPanel.activeSelf; i++)
        {
            var guard = SecurityGuardManager.instance.usingPool.FirstOrDefault(g => g.securityGuard.following);
            if (guard != null) WalkTo(guard.transform.localPosition, 0.5f);
            Do("wait 0.1");
        }

        Assert.False(TutorialManager.instance.tutorialPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("isTutorialDone"));
        // The coins gained during the tutorial are gone by the end, leaving the starting 100.
        Assert.Equal(100, CoinManager.instance.totalCoin);
        Assert.False(GameManager.instance.isTutorial);
        Assert.True(PopupManager.instance.characterGotPopup.gameObject.activeSelf);

        Do("tap CharacterGotPopup.ClosePopup");
        Do("wait 0.5");
        Assert.False(PopupManager.instance.characterGotPopup.gameObject.activeSelf);
        Assert.True(PopupManager.instance.introPopup.gameObject.activeSelf);
    }
}
