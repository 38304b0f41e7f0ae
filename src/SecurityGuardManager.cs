/*
 * Owns the guard pool and runs guard waves. Start fills unusedPool with 90 wrappers, one per
 * frame. SpawningSecurityGuard starts a loop that runs while the game is on, calling one wave
 * method for the given stage and then waiting. Each wave takes wrappers from the front of
 * unusedPool, resets and places them, starts them chasing the player and moves them to usingPool.
 * Wrappers return themselves through SecurityGuardWrapper.Free. GetInfo supplies the per-type
 * numbers used by guards and by Bird.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecurityGuardManager : MonoBehaviour
{
    public static SecurityGuardManager instance;

    public SecurityGuardWrapper securityGuardWrapperPrefab;

    public List<SecurityGuardWrapper> usingPool;
    public List<SecurityGuardWrapper> unusedPool;

    /// <summary>
    /// Public fields read by every chasing guard on each frame. moveToOutsideByHide reverses the
    /// guard's direction and shows alert02, and hideEffectSpeedFactor scales its speed, starting at
    /// 1.
    /// </summary>
    public bool moveToOutsideByHide;
    public float hideEffectSpeedFactor;

    private int stageType;

    /// <summary>
    /// Handle of the wave loop, kept so StopSpawningGuards can end it.
    /// </summary>
    private Coroutine spawningSecurityGuard;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        stageType = 0;

        moveToOutsideByHide = false;
        hideEffectSpeedFactor = 1f;

        usingPool = new List<SecurityGuardWrapper>();
        unusedPool = new List<SecurityGuardWrapper>();
        StartCoroutine(InitSecurityGuardPool());
    }

    IEnumerator InitSecurityGuardPool()
    {
        for (int i = 0; i < 90; i++)
        {
            SecurityGuardWrapper sgw = Instantiate(securityGuardWrapperPrefab, new Vector3(-13, 0, 0), Quaternion.identity);
            sgw.transform.SetParent(this.gameObject.transform);
            unusedPool.Add(sgw);
            yield return new WaitForEndOfFrame();
        }
    }

    public void SpawningSecurityGuard(GameManager.stageType stageType, int stageCount)
    {
        spawningSecurityGuard = StartCoroutine(SpawnSecurityGuard(stageType, stageCount));    
    }

    public void StopSpawningGuards()
    {
        if(spawningSecurityGuard != null){
            StopCoroutine(spawningSecurityGuard);
        }
        

        // Forward iteration works because Free edits the lists only when its half-second fade
        // completes.
        for (int i = 0; i < usingPool.Count; i++)
        {
            usingPool[i].Free();
        }
    }

    IEnumerator SpawnSecurityGuard(GameManager.stageType stageType, int stageCount)
    {
        // isGaming is checked once per wave, after each wait.
        while (GameManager.instance.isGaming)
        {
            switch (stageType)
            {
                case GameManager.stageType.normal:
                    RandomStage(GameManager.stageType.normal, stageCount);
                    // Normal waves repeat every second.
                    yield return new WaitForSeconds(1);

                    break;
                case GameManager.stageType.hakikjin:
                    HakikjinStage(GameManager.stageType.hakikjin, stageCount);
                    // The wave gap shrinks with play time, but stays at least a second, as in the normal stage.
                    yield return new WaitForSeconds(Mathf.Max(1f, -0.0046f * GameManager.instance.elapsedTime + 6.15f));
                    break;
                case GameManager.stageType.line:
                    LineStage(GameManager.stageType.line, stageCount);
                    // Line waves start 7.2 s apart and the gap shrinks by 0.0055 s per second of
                    // play. For example, it is 1.7 s at 1000 s, and it reaches the 1-second floor
                    // after about 1127 s.
                    yield return new WaitForSeconds(Mathf.Max(1f, -0.0055f * GameManager.instance.elapsedTime + 7.2f));
                    break;
                default:
                    break;
            }
        }
    }

    private Type GetTypeRandomly()
    {
        // The integer range is 0 to 2, so normal, light and heavy are equally likely.
        return (Type)Random.Range(0, 3);
    }

    /// <summary>
    /// Spawns one guard of the given type at a random edge with normal-stage speed, outside any
    /// wave.
    /// </summary>
    public void GenerateSecurityGuard(Type type)
    {
        SecurityGuardWrapper spawnedSecurityGuardWrapper = unusedPool[0];
        spawnedSecurityGuardWrapper.InitSecurityGuard();
        spawnedSecurityGuardWrapper.SetSecurityGuard(type, GameManager.stageType.normal);
        spawnedSecurityGuardWrapper.StartFollowingPlayer();
        unusedPool.RemoveAt(0);
        usingPool.Add(spawnedSecurityGuardWrapper);
    }

    public void RandomStage(GameManager.stageType stageType, int stageCount = -1)
    {
        // 몇 마리 더 소환할 건지: y = 0.0027x + 0.6792 로 계산
        int moreAmount = Mathf.RoundToInt(0.0027f * GameManager.instance.elapsedTime + 0.6792f);
        // For example, each wave adds 1 guard at the start and 2 from about 304 seconds of play,
        // where the value passes 1.5.
        for (int i = 0; i < moreAmount; i++)
        {
            // A full field waits for guards to come back to the pool.
            if (unusedPool.Count == 0)
            {
                break;
            }
            SecurityGuardWrapper spawnedSecurityGuardWrapper = unusedPool[0];
            spawnedSecurityGuardWrapper.InitSecurityGuard();
            // The first stage, stageCount 0, uses only normal guards.
            if (stageCount == 0)
            {
                spawnedSecurityGuardWrapper.SetSecurityGuard(Type.normal, stageType);
            }
            else
            {
                spawnedSecurityGuardWrapper.SetSecurityGuard(GetTypeRandomly(), stageType);
            }
            spawnedSecurityGuardWrapper.StartFollowingPlayer();
            unusedPool.RemoveAt(0);
            usingPool.Add(spawnedSecurityGuardWrapper);
        }
    }

    public void HakikjinStage(GameManager.stageType stageType, int stageCount = -1)
    {
        // One type is drawn for the whole group, so every guard in the wave matches.
        Type type = GetTypeRandomly();
        // 안될 목숨 하나 추가
        if (stageCount == 1)
        {
            type = Type.normal;
        }

        // With no free wrapper the wave is skipped.
        if (unusedPool.Count == 0)
        {
            return;
        }
        SecurityGuardWrapper spawnedSecurityGuardWrapper = unusedPool[0];
        spawnedSecurityGuardWrapper.InitSecurityGuard();
        // The returned start position tells the loop below which edge the leader is on.
        Vector2 startPos = spawnedSecurityGuardWrapper.SetSecurityGuard(type, stageType);
        spawnedSecurityGuardWrapper.StartFollowingPlayer();
        unusedPool.RemoveAt(0);
        usingPool.Add(spawnedSecurityGuardWrapper);

        // 중심부가 꽉 뚫리는 것을 방지하기 위해, 상대적으로 중심이랑 가깝도록 배치
        float x = 0;
        float y = 0;
        // 몇 마리 더 소환할 건지: y = 0.0333x + 2.3333 로 계산
        int moreAmount = Mathf.RoundToInt(0.0333f * GameManager.instance.elapsedTime + 2.3333f);
        // For example, there are 2 extra guards at the start, 3 after 30 seconds (3.33) and 4
        // after 60 seconds (4.33).
        float setAmount = 1f;
        float distanceAmount = 0.3f;
        // Offsets accumulate, because x and y are not reset for each guard.
        for (int i = 0; i < moreAmount; i++)
        {
            if (unusedPool.Count == 0)
            {
                break;
            }
            spawnedSecurityGuardWrapper = unusedPool[0];
            spawnedSecurityGuardWrapper.InitSecurityGuard();
            // Top edge with x > 0: the first half of the guards step 1 left and 0.3 outward, and
            // the rest step 1 left and 0.3 back. With 4 extras the offsets are (-1, 0.3), (-2,
            // 0.6), (-3, 0.3), (-4, 0), which forms an arc beside the leader. Integer division
            // makes the outward half smaller for odd counts, and x = 0 takes the rightward branch.
            if (startPos.y == 10) // 오른쪽으로 조금 밀기 or 왼쪽으로 조금 밀기
            {
                if (startPos.x > 0)
                {
                    if (i < moreAmount / 2)
                    {
                        x -= setAmount;
                        y += distanceAmount;
                    }
                    else
                    {
                        x -= setAmount;
                        y -= distanceAmount;
                    }
                }
                else
                {
                    if (i < moreAmount / 2)
                    {
                        x += setAmount;
                        y += distanceAmount;
                    }
                    else
                    {
                        x += setAmount;
                        y -= distanceAmount;
                    }
                }
            }
            else if (startPos.x == 6) // 위쪽으로 조금 밀기 or 아래쪽으로 조금 밀기
            {
                // The other edges mirror this: steps of 1 along the edge away from the leader's
                // side, with 0.3 outward first and then back.
                if (startPos.y > 0)
                {
                    if (i < moreAmount / 2)
                    {
                        x += distanceAmount;
                        y -= setAmount;
                    }
                    else
                    {
                        x -= distanceAmount;
                        y -= setAmount;
                    }
                }
                else
                {
                    if (i < moreAmount / 2)
                    {
                        x += distanceAmount;
                        y += setAmount;
                    }
                    else
                    {
                        x -= distanceAmount;
                        y += setAmount;
                    }
                }
            }
            else if (startPos.y == -10) // 오른쪽으로 조금 밀기 or 왼쪽으로 조금 밀기
            {
                if (startPos.x > 0)
                {
                    if (i < moreAmount / 2)
                    {
                        x -= setAmount;
                        y -= distanceAmount;
                    }
                    else
                    {
                        x -= setAmount;
                        y += distanceAmount;
                    }
                }
                else
                {
                    if (i < moreAmount / 2)
                    {
                        x += setAmount;
                        y -= distanceAmount;
                    }
                    else
                    {
                        x += setAmount;
                        y += distanceAmount;
                    }
                }
            }
            else if (startPos.x == -6) // 위쪽으로 조금 밀기 or 아래쪽으로 조금 밀기
            {
                if (startPos.y > 0)
                {
                    if (i < moreAmount / 2)
                    {
                        x -= distanceAmount;
                        y -= setAmount;
                    }
                    else
                    {
                        x += distanceAmount;
                        y -= setAmount;
                    }
                }
                else
                {
                    if (i < moreAmount / 2)
                    {
                        x -= distanceAmount;
                        y += setAmount;
                    }
                    else
                    {
                        x += distanceAmount;
                        y += setAmount;
                    }
                }
            }

            // Every follower shares the leader's type. Passing an explicit position skips the
            // random placement in SetSecurityGuard.
            spawnedSecurityGuardWrapper.SetSecurityGuard(type, stageType, new Vector2(startPos.x + x, startPos.y + y));
            spawnedSecurityGuardWrapper.StartFollowingPlayer();
            unusedPool.RemoveAt(0);
            usingPool.Add(spawnedSecurityGuardWrapper);
        }
    }

    public void LineStage(GameManager.stageType stageType, int stageCount = -1)
    {
        Type type = GetTypeRandomly();
        // 일렬 중, 가끔 heavy가 보임
        if (stageCount == 2)
        {
            int randNum = Random.Range(1, 11);
            if (randNum > 5)
            {
                type = Type.heavy;
            }
            else
            {
                type = Type.normal;
            }
        }

        if (unusedPool.Count == 0)
        {
            return;
        }
        SecurityGuardWrapper spawnedSecurityGuardWrapper = unusedPool[0];
        spawnedSecurityGuardWrapper.InitSecurityGuard();
        Vector2 startPos = spawnedSecurityGuardWrapper.SetSecurityGuard(type, stageType);
        spawnedSecurityGuardWrapper.StartFollowingPlayer();
        unusedPool.RemoveAt(0);
        usingPool.Add(spawnedSecurityGuardWrapper);

        // 몇 마리 더 소환할 건지: y = 0.0257x + 3.8571 로 계산
        int moreAmount = Mathf.RoundToInt(0.0257f * GameManager.instance.elapsedTime + 3.8571f);
        // For example, there are 4 extras at the start and 6 after 100 seconds (6.43).
        float x = 0;
        float y = 0;
        for (int i = 0; i < moreAmount; i++)
        {
            if (unusedPool.Count == 0)
            {
                break;
            }
            spawnedSecurityGuardWrapper = unusedPool[0];
            spawnedSecurityGuardWrapper.InitSecurityGuard();
            // 쭉 일렬로 생성
            if (startPos.y == 10)
            {
                y += 1;
            }
            else if (startPos.x == 6)
            {
                x += 1;
            }
            else if (startPos.y == -10)
            {
                y -= 1;
            }
            else if (startPos.x == -6)
            {
                x -= 1;
            }

            spawnedSecurityGuardWrapper.SetSecurityGuard(type, stageType, new Vector2(startPos.x + x, startPos.y + y));
            spawnedSecurityGuardWrapper.StartFollowingPlayer();
            unusedPool.RemoveAt(0);
            usingPool.Add(spawnedSecurityGuardWrapper);
        }
    }

    /// <summary>
    /// Unknown types get all zeros. Bird also reads the normal speed of 2 from here.
    /// </summary>
    public SecurityGuardInfo GetInfo(Type type)
    {
        float size = 0;
        float speed = 0;
        int lifeTime = 0;
        float slidingArea = 0;

        switch (type)
        {
            case Type.normal:
                size = 1;
                speed = 2;
                lifeTime = 10;
                slidingArea = 1;
                break;
            case Type.light:
                size = 0.75f;
                speed = 4;
                lifeTime = 12;
                slidingArea = 2;
                break;
            case Type.heavy:
                size = 1.25f;
                speed = 1;
                lifeTime = 20;
                slidingArea = 0;
                break;
            default:
                break;
        }

        return new SecurityGuardInfo(size, speed, lifeTime, slidingArea);
    }

    public enum Type
    {
        normal,
        light,
        heavy
    }
}
