/*
 * Runs the first-launch tutorial as a step counter. OpenTutorial shows all four zones and the
 * panel and starts step 1, and each StartStep sets the instruction and spawns what that step
 * needs. Zones, guards and the player call the public report methods, each of which acts only in
 * its own step and moves on with StartStep. Step 8 falls to the default case and ends the
 * tutorial: it saves isTutorialDone, resets coins and player, and opens the character popup on a
 * first run or the intro on a replay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first-launch tutorial: seven steps (gold, slow, stamina and time zones, guard, bird, steroid),
/// each ended by the reports that zones, guards and the player send here. A hit restarts the step.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public GameObject tutorialPanel;
    public Text instructionText;

    private bool isReplay;
    /// <summary>
    /// The current step, 1 to 7 while running; any other value ends the tutorial.
    /// </summary>
    private int step;
    /// <summary>
    /// Set by entering the slow or time zone, so leaving ends the step only after an entry in the
    /// same step; StartStep clears it.
    /// </summary>
    private bool isZoneEntered;
    private Coroutine birdStepCoroutine;

    void Awake()
    {
        instance = this;
    }

    public void OpenTutorial(bool isTutorialDone)
    {
        isReplay = isTutorialDone;
        GameManager.instance.isGaming = true;
        PlayerController.instance.InitPlayerStatus();

        CornManager cornManager = GameManager.instance.cornManager;
        cornManager.ResetCornPosition();
        cornManager.topLeftCorn.SetActive(true);
        cornManager.topRightCorn.SetActive(true);
        cornManager.botLeftCorn.SetActive(true);
        cornManager.botRightCorn.SetActive(true);

        tutorialPanel.SetActive(true);
        StartStep(1);
    }

    private void StartStep(int value)
    {
        step = value;
        isZoneEntered = false;
        switch (step)
        {
            case 1:
                instructionText.text = "Go to the gold zone and stay there to get coins.";
                break;
            case 2:
                instructionText.text = "Walk through the slow zone: time slows down inside.";
                break;
            case 3:
                instructionText.text = "Running uses stamina. Refill it in the stamina zone.";
                PlayerController.instance.staminaZoneArrow.SetActive(true);
                break;
            case 4:
                instructionText.text = "Stay in the time zone, then leave it for bonus score.";
                break;
            case 5:
                instructionText.text = "A guard! Run from him until he gets tired.";
                SecurityGuardManager.instance.GenerateSecurityGuard(SecurityGuardManager.Type.normal);
                break;
            case 6:
                instructionText.text = "A bird! Watch the warning and dodge it.";
                BirdManager.instance.SpawnOneBird();
                // The timer is kept so Hit can stop it before restarting the step.
                birdStepCoroutine = StartCoroutine(WaitBirdFlight());
                break;
            case 7:
                instructionText.text = "Eat the steroid and knock the guard down.";
                ItemManager.instance.GenerateSteroidItem();
                SecurityGuardManager.instance.GenerateSecurityGuard(SecurityGuardManager.Type.normal);
                break;
            default:
                EndTutorial();
                break;
        }
    }

    // The bird waits 1 s, warns for 1 s and flies for 5 s.
    private IEnumerator WaitBirdFlight()
    {
        // 7.5 s is the 7 s above plus 0.5 s; the step check keeps a stale timer from jumping ahead
        // once the step has moved on.
        yield return new WaitForSeconds(7.5f);
        if (step == 6)
            StartStep(7);
    }

    private void EndTutorial()
    {
        tutorialPanel.SetActive(false);
        SecurityGuardManager.instance.StopSpawningGuards();
        BirdManager.instance.StopSpawningBirds();
        ItemManager.instance.RemoveItemsInField();
        PlayerController.instance.staminaZoneArrow.SetActive(false);

        GameManager.instance.isGaming = false;
        GameManager.instance.isTutorial = false;
        // The flag is saved at once rather than at quit.
        PlayerPrefs.SetInt("isTutorialDone", 1);
        PlayerPrefs.Save();

        // Coins earned in the tutorial are not kept.
        CoinManager.instance.InitCoin();
        PlayerController.instance.InitPlayerStatus();

        if (isReplay)
            PopupManager.instance.OpenIntroPopup();
        else
            PopupManager.instance.OpenCharacterGotPopup();
    }

    public void EnterGoldZone()
    {
        if (step == 1)
            instructionText.text = "Stay there!";
    }

    public void ExitGoldZone()
    {
        if (step == 1)
            instructionText.text = "Go back to the gold zone.";
    }

    public void CheckGetGold()
    {
        if (step == 1)
            StartStep(2);
    }

    public void EnterSlowZone()
    {
        if (step == 2)
            isZoneEntered = true;
    }

    public void ExitSlowZone()
    {
        if (step == 2 && isZoneEntered)
            StartStep(3);
    }

    public void EnterStaminaZone()
    {
        if (step == 3)
        {
            PlayerController.instance.staminaZoneArrow.SetActive(false);
            StartStep(4);
        }
    }

    public void EnterTimeZone()
    {
        if (step == 4)
            isZoneEntered = true;
    }

    public void ExitTimeZone()
    {
        if (step == 4 && isZoneEntered)
            StartStep(5);
    }

    // A guard or bird touched the player: the step starts again.
    public void Hit()
    {
        if (birdStepCoroutine != null)
            StopCoroutine(birdStepCoroutine);
        SecurityGuardManager.instance.StopSpawningGuards();
        BirdManager.instance.StopSpawningBirds();
        PlayerController.instance.InitPlayerPosition();
        // Rerunning the current step repeats its setup: step 5 spawns a new guard, step 6 a new
        // bird and timer, and step 7 a new steroid and guard. Steps 1 to 4 only reset the zone
        // flag and the text.
        StartStep(step);
    }

    /// <summary>
    /// In step 7 a guard whose time runs out is replaced, so a guard remains to knock down.
    /// </summary>
    public void GuardLifeTimeOver()
    {
        if (step == 5)
            StartStep(6);
        else if (step == 7)
            SecurityGuardManager.instance.GenerateSecurityGuard(SecurityGuardManager.Type.normal);
    }

    public void GuardDownBySteroidItem()
    {
        // Step 8 has no case, so StartStep ends the tutorial.
        if (step == 7)
            StartStep(8);
    }
}
