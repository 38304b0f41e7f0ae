/*
 * Owns the bird pool and schedules bird waves. Start builds empty lists and fills unusedPool with
 * 90 birds, one per frame. SpawningBird turns a stage count into a number of birds and scatters
 * them over half-second spawn times. It then starts one SpawnBird coroutine per distinct time, and
 * each one moves birds from unusedPool to usingPool and sends them toward the opposite edge.
 * StopSpawningBirds cancels pending waves and frees every active bird. Bird.Free also edits these
 * lists directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BirdManager : MonoBehaviour
{
    public static BirdManager instance;

    public Bird birdPrefab;
    public List<Bird> usingPool;
    public List<Bird> unusedPool;
    /// <summary>
    /// Handles of the SpawnBird coroutines, kept so StopSpawningBirds can cancel waves that have
    /// not fired yet.
    /// </summary>
    public List<Coroutine> coroutineList;
    /// <summary>
    /// Maps a spawn time in seconds to the number of birds that appear at that time, at most 3 per
    /// time.
    /// </summary>
    private Dictionary<float, int> timeDics;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        usingPool = new List<Bird>();
        unusedPool = new List<Bird>();
        coroutineList = new List<Coroutine>();
        StartCoroutine(InitBirdPool());
    }

    IEnumerator InitBirdPool()
    {
        // 90 matches the per-wave bird cap in SpawningBird.
        for (int i = 0; i < 90; i++)
        {
            // 소환 풀에 새 생성
            Bird bird = Instantiate(birdPrefab, new Vector3(-13, 5f, 0), Quaternion.identity);
            bird.transform.SetParent(this.gameObject.transform);
            unusedPool.Add(bird);
            yield return new WaitForEndOfFrame();
        }
    }

    public void SpawnOneBird()
    {
        coroutineList.Add(StartCoroutine(SpawnBird(1, 1, GameManager.stageType.normal)));
    }

    public void SpawningBird(int stageCount)
    {
        if (timeDics != null)
        {
            timeDics.Clear();
        }
        timeDics = new Dictionary<float, int>();
        // For example, stageCount 4 gives 5 birds. The stage type is stageCount % 3 cast to the
        // enum, and a hakikjin stage doubles the count.
        int birdCount = stageCount + 1;
        GameManager.stageType stage = (GameManager.stageType)(stageCount % 3);
        // 히키진
        if (stage == GameManager.stageType.hakikjin)
        {
            birdCount *= 2;
        }

        // Caps the count at the pool size of 90.
        if(birdCount >= 90)
        {
            birdCount = 90;
        }

        for (int i = 0; i < birdCount; i++)
        {
            PickRandomTime();
        }

        foreach (float key in timeDics.Keys)
        {
            coroutineList.Add(StartCoroutine(SpawnBird(key, timeDics[key], stage)));
        }
    }

    public void StopSpawningBirds()
    {
        for (int i = 0; i < coroutineList.Count; i++)
        {
            StopCoroutine(coroutineList[i]);
        }

        // Iterates backward because each Free removes that bird from usingPool.
        for (int i = usingPool.Count - 1; i >= 0; i--)
        {
            usingPool[i].Free();
        }

        coroutineList.Clear();
        usingPool.Clear();
    }

    private void PickRandomTime()
    {
        // Integer Random.Range(1, 61) yields 1 to 60, so time runs from 3.0 to 32.5 seconds in
        // half-second steps, giving 60 possible slots.
        float time = Random.Range(1, 61) + 5;
        time *= 0.5f;
        if (timeDics.ContainsKey(time))
        {
            // A slot that already holds 3 birds is skipped by drawing again. With at most 90 birds
            // and 60 slots of 3, a free slot always exists.
            if (timeDics[time] >= 3)
            {
                PickRandomTime();
            }
            else
            {
                timeDics[time] += 1;
            }
        }
        else
        {
            timeDics.Add(time, 1);
        }
    }

    IEnumerator SpawnBird(float waitSeconds, int count, GameManager.stageType stageType)
    {
        yield return new WaitForSeconds(waitSeconds);

        for (int i = 0; i < count; i++)
        {
            // Takes birds from the front of the unused list. Init must come before Move, because
            // Move starts a coroutine on the bird, which needs an active object.
            Bird spawnedBird = unusedPool[0];
            spawnedBird.Init();
            spawnedBird.SetBird();
            spawnedBird.Move(PickTargetPosAndRotate(spawnedBird), stageType);
            unusedPool.RemoveAt(0);
            usingPool.Add(spawnedBird);
        }
    }

    private Vector2 PickTargetPosAndRotate(Bird bird)
    {
        // 도착지 정하기
        Vector2 startPos = bird.transform.localPosition;

        float x = 0;
        float y = 0;
        // Finds the spawn edge by the same exact coordinates Bird uses, then aims at a random
        // point on the opposite edge. For example, a start at (6, 2) aims at (-6, y) with y from
        // -5.5 to 5.5. A start that matches no edge aims at (0, 0).
        if (startPos.y == 8.4f)
        {
            x = Random.Range(-4, 4);
            y = -8;
        }
        else if (startPos.x == 6)
        {
            x = -6;
            y = Random.Range(-5.5f, 5.5f);
        }
        else if (startPos.y == -8)
        {
            x = Random.Range(-4, 4);
            y = 8.4f;
        }
        else if (startPos.x == -6)
        {
            x = 6;
            y = Random.Range(-5.5f, 5.5f);
        }

        Vector2 targetPos = new Vector2(x, y);
        // Only the direction is returned; Bird.WarningAndMove multiplies it by the speed.
        Vector2 force = (targetPos - startPos).normalized;

        // 까마귀 머리 방향 조절
        bird.transform.rotation = Quaternion.LookRotation(Vector3.forward, (Vector3)targetPos - bird.transform.position);

        return force;
    }
}
