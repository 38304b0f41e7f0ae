/*
 * Drives one pooled guard through its life. The manager calls InitSecurityGuard to clear state
 * from the last use, SetSecurityGuard to apply a type's numbers and place the guard, and
 * StartFollowingPlayer to start the chase and the lifetime timer. The guard ends either when its
 * lifetime runs out or through JustDie. Both paths play a half-second down animation, disable the
 * hit box and call Free, which fades the sprite out and returns the wrapper to the manager's
 * unused list. The child SecurityGuard holds the state this code reads every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecurityGuardWrapper : MonoBehaviour
{
    public SecurityGuard securityGuard;
    public Rigidbody2D rigidbody2D;
    private Vector2 targetPos;
    /// <summary>
    /// True from the start of JustDie until just after it calls Free. SecurityGuard checks it so
    /// that one DeadArea contact starts only one removal.
    /// </summary>
    public bool justDieCoroutineRunning = false;

    private void Start()
    {
        // Pooled wrappers start hidden.
        gameObject.SetActive(false);
    }

    public void InitSecurityGuard()
    {
        gameObject.SetActive(true);
        securityGuard.following = true;
        securityGuard.sliding = false;
        // The lifetime end and JustDie both disable this collider, so it must be turned back on
        // for reuse.
        securityGuard.boxCollider2D.enabled = true;
        Color spriteRendererColor = securityGuard.spriteRenderer.color;
        // Restores full opacity, because Free fades it to zero.
        spriteRendererColor.a = 1;
        securityGuard.spriteRenderer.color = spriteRendererColor;
        securityGuard.moveToOutside = false;
        securityGuard.alert01.SetActive(false);
        securityGuard.alert02.SetActive(false);
    }

    public void Free()
    {
        // The fade lasts 0.5 s. The pool lists change only on completion, so the guard stays in
        // usingPool while it fades.
        LeanTween.value(securityGuard.gameObject, 1, 0, 0.5f).setOnUpdate((float val) =>
        {
            Color spriteRendererColor = securityGuard.spriteRenderer.color;
            spriteRendererColor.a = val;
            securityGuard.spriteRenderer.color = spriteRendererColor;
        }).setOnComplete(() =>
        {
            // Clearing following ends the FollowingPlayer loop, which then zeroes the velocity.
            securityGuard.following = false;
            transform.localPosition = new Vector2(-13, 0);
            if (SecurityGuardManager.instance.usingPool.Contains(this))
            {
                SecurityGuardManager.instance.usingPool.Remove(this);
            }

            if (!SecurityGuardManager.instance.unusedPool.Contains(this))
            {
                SecurityGuardManager.instance.unusedPool.Add(this);
            }

            securityGuard.animator.SetBool("isSliding", false);
            // Deactivation also stops this object's coroutines.
            gameObject.SetActive(false);
        });
    }

    public Vector2 SetSecurityGuard(SecurityGuardManager.Type type, GameManager.stageType stageType, Vector2 position = default(Vector2))
    {
        // 타입 별로 정보를 가져옴
        securityGuard.info = SecurityGuardManager.instance.GetInfo(type);

        // 속도 반영 
        securityGuard.speed = securityGuard.info.speed;
        // For example, a light guard with speed 4 moves at 6 in hakikjin stages and at 12 in line
        // stages.
        if(stageType == GameManager.stageType.hakikjin)
        {
            securityGuard.speed *= 1.5f;
        }
        else if (stageType == GameManager.stageType.line)
        {
            securityGuard.speed *= 3.0f;
        }

        // 슬라이딩 구역 반영
        securityGuard.slidingAreaCollider.radius = securityGuard.info.slidingArea;

        // 이미지, 애니메이션 반영
        securityGuard.animator.SetBool("isSliding", false);
        securityGuard.animator.SetInteger("guardType", (int)type);
        securityGuard.animator.SetBool("isDown", false);

        // 수명 반영
        securityGuard.lifeTime = securityGuard.info.lifeTime;

        // 크기 반영
        transform.localScale = Vector3.one * securityGuard.info.size;

        // 위치 (외부에서 지정한 위치가 아니라면, 랜덤)
        if (position == default(Vector2))
        {
            // Integer ranges exclude the maximum, so coordinates are whole numbers. Top and bottom
            // x run from -6 to 5, and left and right y run from -10 to 9. The wave methods rely on
            // the exact values 10, -10, 6 and -6 to find the edge.
            int direction = Random.Range(0, 4);
            float x = 0;
            float y = 0;

            switch (direction)
            {
                case 0:  // top에서 시작
                    x = Random.Range(-6, 6);
                    y = 10;
                    break;
                case 1:  // right에서 시작
                    x = 6;
                    y = Random.Range(-10, 10);
                    break;
                case 2:  // bottom에서 시작
                    x = Random.Range(-6, 6);
                    y = -10;
                    break;
                case 3:  // left에서 시작
                    x = -6;
                    y = Random.Range(-10, 10);
                    break;
                default:
                    break;
            }

            position = new Vector2(x, y);
            transform.localPosition = position;
            return position;
        }
        else
        {
            transform.localPosition = position;
            return position;
        }
    }

    public void StartFollowingPlayer()
    {
        // Both coroutines run on this wrapper, so deactivating it in Free ends them.
        StartCoroutine(SecurityGuardLifeTime());
        StartCoroutine(FollowingPlayer());
    }

    IEnumerator FollowingPlayer()
    {
        while (securityGuard.following)
        {
            if (securityGuard.sliding == false)
            {
                // The direction toward the object tagged PlayerWrapper is recomputed and
                // normalized on each frame.
                targetPos = (GameObject.FindGameObjectWithTag("PlayerWrapper").transform.localPosition - this.gameObject.transform.localPosition).normalized;
                // vomit을 밟으면 일시적으로 반대쪽으로 이동
                if(securityGuard.moveToOutside == true){
                    targetPos = -targetPos;
                }
                else if(SecurityGuardManager.instance.moveToOutsideByHide == true){
                    targetPos = -targetPos;
                    if(securityGuard.alert02.activeSelf == false){
                        securityGuard.alert02.SetActive(true);
                    }
                } else if (SecurityGuardManager.instance.moveToOutsideByHide == false && securityGuard.alert02.activeSelf == true)
                {
                    securityGuard.alert02.SetActive(false);
                }

                // 경찰 회전 시키기
                float rotateAmount = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg - 90f;
                Quaternion rot = Quaternion.AngleAxis(rotateAmount, Vector3.forward);
                securityGuard.transform.rotation = Quaternion.Slerp(securityGuard.transform.rotation, rot, Time.deltaTime * 8f);

                rigidbody2D.velocity = targetPos * securityGuard.speed * SecurityGuardManager.instance.hideEffectSpeedFactor;
            }
            else
            {
                // While sliding, the last direction is kept and speed drops to 0.9 times, without
                // the hide factor.
                rigidbody2D.velocity = targetPos * securityGuard.speed * 0.9f;
            }
            yield return null;
        }

        rigidbody2D.velocity = Vector2.zero;
    }

    IEnumerator SecurityGuardLifeTime()
    {
        // lifeTime is in whole seconds from GetInfo, for example 10 for normal guards. The down
        // animation then plays for 0.5 s before removal.
        yield return new WaitForSeconds(securityGuard.lifeTime);
        securityGuard.animator.SetBool("isDown", true);
        yield return new WaitForSeconds(0.5f);
        securityGuard.following = false;
        // Disabling the hit box stops further collisions during the fade.
        securityGuard.boxCollider2D.enabled = false;
        Free();
        if (GameManager.instance.isTutorial)
        {
            TutorialManager.instance.GuardLifeTimeOver();
        }
    }

    public IEnumerator JustDie()
    {
        justDieCoroutineRunning = true;
        // Outside the editor, each removal adds one to the saved accumRemove total, and the
        // running total is passed to the achievement service.
        if(Application.isEditor == false){
            int accumRemove = 0;
            if(PlayerPrefs.HasKey("accumRemove")){
                accumRemove = PlayerPrefs.GetInt("accumRemove");
            }
            accumRemove += 1;
            PlayerPrefs.SetInt("accumRemove", accumRemove);

            GooglePlayGameService.instance.UnlockAchievementRemoval(accumRemove);
        }

        securityGuard.animator.SetBool("isDown", true);
        yield return new WaitForSeconds(0.5f);
        securityGuard.following = false;
        securityGuard.boxCollider2D.enabled = false;
        Free();

        if (GameManager.instance.isTutorial)
        {
            TutorialManager.instance.GuardDownBySteroidItem();
        }
        // Free returns before its fade ends, so the flag clears while the guard is still fading.
        justDieCoroutineRunning = false;
    }

}
