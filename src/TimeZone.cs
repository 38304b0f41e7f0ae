/*
 * Trigger zone that times how long the player wrapper stays inside. Entering resets and starts the
 * timer, loops a sound, and turns on the player's dance effects and the zone animation. While the
 * player is inside, each physics step adds fixedDeltaTime. Leaving stops the sound, timer and
 * effects and pops the time label. After the animations and a half-second wait, the elapsed time
 * is passed to ScoreManager.SetNowScore. In tutorial mode, enter and exit are also forwarded to
 * TutorialManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimeZone : MonoBehaviour
{
    public Animator animator;
    public GameObject elapsedTimeGameObject;
    public Text elapsedTimeText;
    public float elapsedTime;

    bool isEnter;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged PlayerWrapper count.
        if (other.CompareTag("PlayerWrapper"))
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFXLoop(GlobalSFXManager.instance.enterTimeZone);
            }
            // The timer restarts from zero on every entry.
            elapsedTime = 0;
            isEnter = true;
            elapsedTimeGameObject.SetActive(true);
            PlayerController.instance.DanceEffects(true);
            animator.SetBool("isEnter", true);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.EnterTimeZone();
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
            // Scales the label to 2x over 0.5 s, bounces it back over 0.5 s, then starts
            // AddBonusScore, so the score is set about 1.5 s after exit.
            LeanTween.scale(elapsedTimeGameObject, Vector3.one * 2f, 0.5f).setOnComplete(() =>
            {
                LeanTween.scale(elapsedTimeGameObject, Vector3.one, 0.5f).setEaseOutBounce().setOnComplete(() =>
                {
                    StartCoroutine(AddBonusScore());
                });
            });
            animator.SetBool("isEnter", false);

            if (GameManager.instance.isTutorial)
            {
                TutorialManager.instance.ExitTimeZone();
            }
        }
    }

    IEnumerator AddBonusScore()
    {
        yield return new WaitForSeconds(0.5f);
        // elapsedTime is read when this runs, not at the moment of exit.
        ScoreManager.instance.SetNowScore(elapsedTime);
        elapsedTimeGameObject.SetActive(false);
        ScoreManager.instance.BonusScoreAddedEffect();
    }

    private void FixedUpdate()
    {
        if (isEnter)
        {
            elapsedTime += Time.fixedDeltaTime;
            // Rounds to two decimals at each step by formatting with "{0:N}" and parsing back, so
            // 1.236 becomes 1.24.
            elapsedTime = float.Parse(string.Format("{0:N}", elapsedTime));
            elapsedTimeText.text = "+" + string.Format("{0:N}", elapsedTime);
        }
    }
}
