/*
 * Trigger zone that pays coins while the player, tagged PlayerWrapper, stays inside. Entering
 * resets the timer and starts the loop sound, dance effects and animator flag. While gaming,
 * FixedUpdate fills filledImage over 2 s, and each full fill adds 3 coins, plays a coin pop-up and
 * starts over. Leaving undoes the sound, dance and animator state. The tutorial is told about each
 * enter, exit and payout.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldZone : MonoBehaviour
{
    public Animator animator;
    public Image filledImage;
    public GameObject coinImageGroup;
    public SpriteRenderer coinSpriteRenderer;
    public SpriteRenderer coinIndicatorSpriteRenderer;
    /// <summary>
    /// Set by the trigger callbacks and read by FixedUpdate to decide whether the timer runs.
    /// </summary>
    bool isEnter;
    float elapsedTime;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFXLoop(GlobalSFXManager.instance.enterGoldZone);
            }

            // Each entry starts a fresh 2 s cycle; progress from an earlier visit is discarded.
            filledImage.fillAmount = 0;
            elapsedTime = 0;
            isEnter = true;
            PlayerController.instance.DanceEffects(true);
            animator.SetBool("isEnter", true);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.EnterGoldZone();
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

            isEnter = false;
            PlayerController.instance.DanceEffects(false);
            animator.SetBool("isEnter", false);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.ExitGoldZone();
            }
        }
    }


    private void FixedUpdate()
    {
            // If isGaming goes false, the timer pauses without resetting and resumes where it
            // stopped.
            if (isEnter && GameManager.instance.isGaming)
            {
                elapsedTime = elapsedTime + Time.fixedDeltaTime;
                // For example, elapsedTime 1.0 gives fillAmount 0.5, and the payout triggers once
                // it reaches 2.0.
                filledImage.fillAmount = elapsedTime / 2f;


                if (filledImage.fillAmount >= 1f)
                {
                    // Both values are cleared so the next cycle again takes the full 2 s.
                    filledImage.fillAmount = 0;
                    elapsedTime = 0;

                    if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
                    {
                        GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getCoinbyGoldZone);
                    }

                    CoinManager.instance.AddCoin(3, false);
                    GetCoinEffect();
                    if (GameManager.instance.isTutorial)
                    {
                        TutorialManager.instance.CheckGetGold();
                    }

                }
            }
    }

    /// <summary>
    /// Raises the coin group to local Y 1 over 1 s while fading both coin sprites from alpha 1 to 0
    /// over the same second.
    /// </summary>
    private void GetCoinEffect() 
    {
        // Captured so that the group snaps back to its starting point when the rise finishes.
        Vector3 originalPos = coinImageGroup.transform.localPosition;

        coinImageGroup.SetActive(true);
        LeanTween.moveLocalY(coinImageGroup.gameObject, 1f, 1f).setOnComplete(() => coinImageGroup.transform.localPosition = originalPos);

        LeanTween.value(coinSpriteRenderer.gameObject, 1, 0, 1f)
            .setOnUpdate((value) =>
            {
                Color tempColor = coinSpriteRenderer.color;
                tempColor.a = value;
                coinSpriteRenderer.color = tempColor;
            }
        );

        LeanTween.value(coinIndicatorSpriteRenderer.gameObject, 1, 0, 1f)
            .setOnUpdate((value) =>
            {
                Color tempColor = coinIndicatorSpriteRenderer.color;
                tempColor.a = value;
                coinIndicatorSpriteRenderer.color = tempColor;
            }
        );
    }
}
