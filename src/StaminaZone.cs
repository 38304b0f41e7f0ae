/*
 * Trigger zone that refills the player's stamina while they stay inside. Entering starts the loop
 * sound, animator flag, dance effects and a FillStamina coroutine. Exiting stops the sound and,
 * once a coroutine has been started, clears the flag, ends the dance and stops the refill. The
 * tutorial is notified of each entry.
 */
using System.Collections;
using UnityEngine;

public class StaminaZone : MonoBehaviour
{
    /// <summary>
    /// Holds the refill coroutine so OnTriggerExit2D can stop it.
    /// </summary>
    Coroutine coroutine;
    public Animator animator;

    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.CompareTag("PlayerWrapper"))
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFXLoop(GlobalSFXManager.instance.enterStaminaZone);
            }

            animator.SetBool("isEnter", true);
            PlayerController.instance.DanceEffects(true);
            // Each entry starts a new coroutine and overwrites the stored reference.
            coroutine = StartCoroutine(FillStamina());

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.EnterStaminaZone();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.StopSFXLoop();
            }

            // The reference is null only before the first entry; it stays set after StopCoroutine.
            if (coroutine != null)
            {   
                animator.SetBool("isEnter", false);
                PlayerController.instance.DanceEffects(false);
                StopCoroutine(coroutine);
            }
        }
    }

    /// <summary>
    /// Every 0.1 s it adds 7.5% of max_stamina. With a max of 100 that is 7.5 per tick, about 75
    /// per second. WaitForSeconds uses scaled time, so the refill slows under SlowZone and halts at
    /// timeScale 0.
    /// </summary>
    private IEnumerator FillStamina() 
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            PlayerController.instance.RechargeStamina(PlayerController.instance.max_stamina * 0.075f);
        }
    }
}
