/*
 * Trigger on the guard's sliding area, whose radius SetSecurityGuard sets per type. When the
 * player enters it, the guard slides, and FollowingPlayer holds its last direction at reduced
 * speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sliding : MonoBehaviour
{
    public SecurityGuard securityGuard;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            securityGuard.sliding = true;
            securityGuard.animator.SetBool("isSliding", true);
            // Restarts the timer on each entry. The sliding animation ends 1 s after the latest
            // entry, and steering resumes 0.5 s after that.
            StopAllCoroutines();
            StartCoroutine(ChangeToNormalState());
        }
    }

    IEnumerator ChangeToNormalState()
    {
        yield return new WaitForSeconds(1f);
        securityGuard.animator.SetBool("isSliding", false);
        yield return new WaitForSeconds(0.5f);
        securityGuard.sliding = false;
    }
}
