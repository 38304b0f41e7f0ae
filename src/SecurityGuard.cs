/*
 * Body component of a pooled guard. It holds the guard's references and per-spawn state and turns
 * collisions into game events. SecurityGuardWrapper writes the state on spawn and reads following,
 * sliding, speed and moveToOutside every frame, while Sliding sets sliding.
 */
using UnityEngine;

public class SecurityGuard : MonoBehaviour
{
    public SecurityGuardWrapper securityGuardWrapper;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider2D;
    public CircleCollider2D slidingAreaCollider;
    public GameObject alert01;
    public GameObject alert02;
    public GameObject collisionEffect;

    /// <summary>
    /// These are reset on each spawn by SecurityGuardWrapper.InitSecurityGuard and
    /// SetSecurityGuard.
    /// </summary>
    [HideInInspector] public bool following = false;
    [HideInInspector] public bool sliding = false;
    [HideInInspector] public SecurityGuardInfo info;
    [HideInInspector] public float speed;
    [HideInInspector] public int lifeTime;
    [HideInInspector] public bool moveToOutside = false;
    
    private Vector2 targetPos;

    private Coroutine coroutine;

    void OnEnable()
    {
        // Clears any sliding state left over from when the pooled guard was last deactivated.
        animator.SetBool("isSliding", false);
        sliding = false;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("PlayerWrapper"))
        {
            if(PlayerController.instance.isImmortal == false){
                ContactPoint2D point = other.contacts[0];
                Quaternion rot = Quaternion.FromToRotation(Vector3.up, point.normal);
                Vector3 pos = point.point;
                if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
                {
                    GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.hit);
                }
                Instantiate(collisionEffect, pos, rot);
                if (GameManager.instance.isTutorial)
                {
                    TutorialManager.instance.Hit();
                }
                else
                {
                    GameManager.instance.GameOver();
                }
            }
        }

        // The running flag prevents a second JustDie when both the collision callback and the
        // trigger callback report a DeadArea. The coroutine runs on this component, not on the
        // wrapper.
        if (other.collider.CompareTag("DeadArea") && !securityGuardWrapper.justDieCoroutineRunning)
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.knockBack);
            }
            coroutine = StartCoroutine(securityGuardWrapper.JustDie());
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Stepping on vomit cancels sliding and sets moveToOutside. That makes FollowingPlayer
        // reverse the guard's direction until the next InitSecurityGuard.
        if (other.CompareTag("Vomit"))
        {
            animator.SetBool("isSliding", false);
            sliding = false;
            alert01.SetActive(true);
            moveToOutside = true;
        }
        else if (other.CompareTag("DeadArea") && !securityGuardWrapper.justDieCoroutineRunning)
        {
            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.knockBack);
            }
            coroutine = StartCoroutine(securityGuardWrapper.JustDie());
        }
    }
}
