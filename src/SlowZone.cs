/*
 * Trigger zone that slows the whole game while the player is inside. Entering sets Time.timeScale
 * to 0.55, loops the zone sound, starts dance effects and sets the animator flag. Exiting stops
 * the sound, ends the dance effects, clears the flag and restores timeScale to 1. The tutorial is
 * notified of both events.
 */
using UnityEngine;

public class SlowZone : MonoBehaviour
{
    public Animator animator;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFXLoop(GlobalSFXManager.instance.enterSlowZone);
            }

            PlayerController.instance.DanceEffects(true);
            // This scales all game time, including physics and WaitForSeconds timers.
            // EffectManager also writes timeScale, and the last write wins.
            Time.timeScale = 0.55f;
            animator.SetBool("isEnter", true);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.EnterSlowZone();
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

            PlayerController.instance.DanceEffects(false);
            // The time scale is set to 1 rather than to any value saved on entry.
            Time.timeScale = 1;
            animator.SetBool("isEnter", false);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.ExitSlowZone();
            }
        }
    }
}
