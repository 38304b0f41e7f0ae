/*
 * Spawns and tracks pickup items on the field. While gaming and not raining, a generator coroutine
 * spawns a stage-appropriate random item every 9 s at a random spot under itemInField, as long as
 * itemsInField holds fewer than 2 entries. Item scripts remove themselves from itemsInField when
 * collected, which frees a slot. RemoveItemsInField clears the field, and ImmortalTime sets a
 * timed flag on the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public static ItemManager instance;

    public GameObject itemSteroid;
    public GameObject itemSpring;
    public GameObject itemBeer;
    public GameObject itemGas;
    public GameObject itemHide;
    public GameObject itemBall;
    /// <summary>
    /// Created in Start. Its count is the spawn cap check: below 2 for ItemGenerate and below 1 for
    /// GenerateSteroidItem.
    /// </summary>
    public List<GameObject> itemsInField;

    public GameObject itemInField;
    Coroutine itemGenerateCoroutine;
    
    /// <summary>
    /// Zone chosen last time so consecutive spawns use different zones; its starting 0 never
    /// matches a roll of 1–5.
    /// </summary>
    public int previousRandomValue;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        itemsInField = new List<GameObject>();
    }

    private void InitItemsPosition() 
    {
        itemSteroid.transform.localPosition = new Vector2(11, 4);
        itemSteroid.gameObject.SetActive(true);
        itemSpring.transform.localPosition = new Vector2(11, 2);
        itemSpring.gameObject.SetActive(true);
        itemBeer.transform.localPosition = new Vector2(11, 0);
        itemBeer.gameObject.SetActive(true);
        itemGas.transform.localPosition = new Vector2(11, -2);
        itemGas.gameObject.SetActive(true);
        itemHide.transform.localPosition = new Vector2(11, -4);
        itemHide.gameObject.SetActive(true);
        itemBall.transform.localPosition = new Vector2(11, -6);
    }

    private Vector2 PickRandomPositionInField()
    {
        // The integer Random.Range excludes its maximum, so this rolls 1–5 and rerolls until the
        // value differs from the last zone.
        int selectRandInt = Random.Range(1,6);

        while (previousRandomValue == selectRandInt)
        {
            selectRandInt = Random.Range(1, 6);
        }

        float xPos = 0;
        float yPos = 0;
        previousRandomValue = selectRandInt;

        switch (selectRandInt)
        {
            case 1 :
                    xPos = Random.Range(-2.3f, 2.3f);
                    yPos = Random.Range(4.1f, 6.8f);
                break;

            case 2 :
                xPos = Random.Range(-2f, 2f);
                yPos = Random.Range(-1.9f, 2);
                break;

            case 3 :
                xPos = Random.Range(-2.3f, 2.3f);
                yPos = Random.Range(-6.1f, -4f);
                break;

            case 4 :
                xPos = Random.Range(-4.6f, 2.5f);
                yPos = Random.Range(-3.7f, 4.4f);
                break;

            case 5 :
                xPos = Random.Range(-3f, 4.6f);
                yPos = Random.Range(-3.7f, 4.4f);
                break;
        }

        return new Vector2(xPos, yPos);
    }

    private GameObject PickItemRandomly(int stageCount = -1)
    {
        // Without a stage rule the roll covers 1–6, every item. Stage 0 allows steroid, spring and
        // beer; stage 1 adds hide; stage 2 adds gas. Ball appears only for other stage values.
        int randItem = Random.Range(1,7);

        if (stageCount == 0)
        {
            randItem = Random.Range(1, 4);
        }
        else if (stageCount == 1)
        {
            randItem = Random.Range(1, 5);
        }
        else if (stageCount == 2)
        {
            randItem = Random.Range(1, 6);
        }

        switch (randItem)
        {
            case 1:
                return itemSteroid;
            case 2:
                return itemSpring;
            case 3:
                return itemBeer;
            case 4:
                return itemHide;
            case 5:
                return itemGas;
            case 6:
                return itemBall;
            default:
                return null;
        }
    }

    public void StartItemGenerating(int stageCount)
    {
        // Stopping first keeps two generators from running together.
        StopItemGenerating();
        itemGenerateCoroutine = StartCoroutine(ItemGenerate(stageCount));
    }

    public void StopItemGenerating()
    {
        if (itemGenerateCoroutine != null)
        {
            StopCoroutine(itemGenerateCoroutine);
        }
    }

    private IEnumerator ItemGenerate(int stageCount) 
    {
        // The condition is tested before each 9 s wait, not after it.
        while (GameManager.instance.isGaming && !GameManager.instance.isRaining)
        {
            float itemSpawnTime = 9.0f;

            yield return new WaitForSeconds(itemSpawnTime);
            // With 2 or more items listed, this cycle spawns nothing and the next try comes 9 s
            // later.
            if (itemsInField.Count < 2)
            {
                if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
                {
                    GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.itemGen);
                }

                var spawnItemGO = Instantiate(PickItemRandomly(stageCount),PickRandomPositionInField(), Quaternion.identity);


                // Parenting under itemInField lets RemoveItemsInField find the item again through
                // GetComponentsInChildren.
                spawnItemGO.transform.SetParent(itemInField.transform);
                itemsInField.Add(spawnItemGO);
            }
        }
    }

    public void GenerateSteroidItem() {
        // Spawns only on an empty field, inside the same box as zone 3 of
        // PickRandomPositionInField.
        if (itemsInField.Count < 1) { 
            float xPos = Random.Range(-2.3f, 2.3f);
            float yPos = Random.Range(-6.1f, -4f);

            var newItemGO = Instantiate(itemSteroid, new Vector2(xPos, yPos), Quaternion.identity);

            newItemGO.transform.SetParent(itemInField.transform);
            itemsInField.Add(newItemGO);
        }
    }

    public void RemoveItemsInField()
    {
        // Walking backwards means RemoveAt never shifts an index that has not been visited yet.
        for (int i = itemsInField.Count - 1; i >= 0; i--)
        {
            Destroy(itemsInField[i]);
            itemsInField.RemoveAt(i);
        }

        // This second pass destroys any Items objects under itemInField that were not in the list.
        Items[] items = itemInField.gameObject.GetComponentsInChildren<Items>();
        foreach (Items item in items)
        {
            Destroy(item.GetGameObject());
        }
    }

    /// <summary>
    /// The coroutine lives on this manager, so it outlasts the item that called it. With
    /// overlapping calls, the first timer to end clears isImmortal.
    /// </summary>
    public void ImmortalTime(float time) 
    {
        StartCoroutine(ImmortalTimeCoroutine(time));
    }

    private IEnumerator ImmortalTimeCoroutine(float time) 
    {
        PlayerController.instance.isImmortal = true;
        yield return new WaitForSeconds(time);
        PlayerController.instance.isImmortal = false;
    }

    /// <summary>
    /// Declaration order differs from the numbering in PickItemRandomly; none is the default item
    /// type in EffectManager.SetEffectSprites.
    /// </summary>
    public enum ItemType
    {
        steroid, spring, beer
        ,gas, hide ,ball,
        none
    }

}
