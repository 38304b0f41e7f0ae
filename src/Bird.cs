/*
 * Runs one pooled bird hazard from spawn to release. BirdManager takes it from its unused list and
 * calls Init, then SetBird to place it on one of four screen edges, then Move with a unit
 * direction. Move shows a warning marker just inside that edge for one second, then launches the
 * body at a speed scaled by stage and starts a five-second lifetime. Free parks the bird off
 * screen, moves it from BirdManager's usingPool to unusedPool and deactivates it. Free runs when
 * the lifetime ends, when the bird hits a vulnerable player, or when it reaches a DeadArea.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    public GameObject warningPrefab;
    private GameObject warning;
    public Rigidbody2D rigidbody2D;
    /// <summary>
    /// Edge coordinates for spawning. WarningAndMove and BirdManager.PickTargetPosAndRotate both
    /// find the spawn edge by exact equality with these values, so changing one means changing the
    /// matching literals there too.
    /// </summary>
    private float startPosTop = 8.4f;
    private float startPosRight = 6f;
    private float startPosBot = -8f;
    private float startPosLeft = -6f;
    public float speed;
    public GameObject collisionEffect;

    public void Init()
    {
        gameObject.SetActive(true);
    }

    public Vector2 SetBird(Vector2 position = default(Vector2))
    {
        // A zero vector means no position was given, so a random edge is picked. An explicit (0,
        // 0) is treated the same way.
        if (position == default(Vector2))
        {
            // Integer Random.Range excludes its maximum, so this is 0 to 3, one value per edge.
            int randNum = Random.Range(0, 4);

            float x = 0;
            float y = 0;
            switch (randNum)
            {
                case 0:
                    // The integer overload gives a whole x from -4 to 3, while the float range for
                    // y includes both ends. For example, a top spawn lands at (2, 8.4).
                    x = Random.Range(-4, 4);
                    y = startPosTop;
                    break;
                case 1:
                    x = startPosRight;
                    y = Random.Range(-5.5f, 5.5f);
                    break;
                case 2:
                    x = Random.Range(-4, 4);
                    y = startPosBot;
                    break;
                case 3:
                    x = startPosLeft;
                    y = Random.Range(-5.5f, 5.5f);
                    break;
                default:
                    break;
            }

            Vector2 startPos = new Vector2(x, y);
            transform.localPosition = startPos;
            return startPos;
        }
        else
        {
            transform.localPosition = position;
            return position;
        }
    }

    public void Free()
    {
        // Parks the bird off screen at (-13, 5), the same point where BirdManager creates it.
        transform.localPosition = new Vector3(-13, 5f, 0);
        // The Contains checks let Free run more than once, from a collision and from the lifetime,
        // without duplicating list entries.
        if (BirdManager.instance.usingPool.Contains(this))
        {
            BirdManager.instance.usingPool.Remove(this);
        }

        if (!BirdManager.instance.unusedPool.Contains(this))
        {
            BirdManager.instance.unusedPool.Add(this);
        }

        if (warning != null)
        {
            Destroy(warning);
        }

        // Deactivating also stops this bird's running coroutines, such as a pending BirdLifeTime.
        gameObject.SetActive(false);
    }

    public void Move(Vector2 targetPos, GameManager.stageType stageType)
    {
        StartCoroutine(WarningAndMove(targetPos, stageType));
    }

    IEnumerator WarningAndMove(Vector2 targetPos, GameManager.stageType stageType)
    {
        float speedAmp = 1;

        switch (stageType)
        {
            case GameManager.stageType.normal:
                speedAmp = 1;
                break;
            case GameManager.stageType.hakikjin:
                speedAmp = 1.5f;
                break;
            case GameManager.stageType.line:
                speedAmp = 3;
                break;
            default:
                break;
        }

        float posX = transform.localPosition.x;
        float posY = transform.localPosition.y;
        // Moves the warning from the off-screen spawn point to just inside the same edge. For
        // example, a top spawn at (2, 8.4) shows its warning at (2, 7). A position that matches no
        // edge keeps the warning at the bird's own spot.
        if (posY == startPosTop)
        {
            posY = 7;
        }
        else if (posX == startPosRight)
        {
            posX = 4.8f;
        }
        else if (posY == startPosBot)
        {
            posY = -6.5f;
        }
        else if (posX == startPosLeft)
        {
            posX = -4.8f;
        }

        Vector2 spawnPos = new Vector2(posX, posY);
        warning = Instantiate(warningPrefab, spawnPos, Quaternion.identity);

        yield return new WaitForSeconds(1f);

        Destroy(warning);
        

        // Speed is based on the normal guard's speed of 2. Because targetPos is a unit direction,
        // a normal stage gives 2 × 2.25 × 1 = 4.5 units per second and a line stage gives 13.5.
        SecurityGuardInfo info = SecurityGuardManager.instance.GetInfo(SecurityGuardManager.Type.normal);
        rigidbody2D.velocity = targetPos * info.speed * 2.25f * speedAmp;

        // The five-second lifetime starts only after the one-second warning.
        StartCoroutine(BirdLifeTime());
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("PlayerWrapper"))
        {
            if(PlayerController.instance.isImmortal == false){
                if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
                {
                    GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.hit);
                }
                // The effect is placed at the first contact point and turned so that its up axis
                // follows the contact normal.
                ContactPoint2D point = other.contacts[0];
                Quaternion rot = Quaternion.FromToRotation(Vector3.up, point.normal);
                Vector3 pos = point.point;
                Instantiate(collisionEffect, pos, rot);

                // Free runs before the game-over or tutorial call, so the bird is already back in
                // the pool when they run.
                Free();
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

        if (other.collider.CompareTag("DeadArea"))
        {
            Free();
        }
    }

    IEnumerator BirdLifeTime()
    {
        yield return new WaitForSeconds(5);
        Free();
        Debug.Log("[Bird] Free, go to unusedPool!");
    }
}
