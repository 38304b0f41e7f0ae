/*
 * Beer item. On player contact it shows the beer pop-up, plays a sound and spawns the vomit prefab
 * where it sat. It also gives the player 0.3 s of immortality, then leaves ItemManager's field
 * list and is destroyed.
 */
using UnityEngine;

public class ItemBeer : MonoBehaviour,Items
{

    public GameObject vomitPrefab;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper")) 
        {
            EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item,ItemManager.ItemType.beer);
            EffectManager.instance.EffectStart();

            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getBeer);
            }

            Instantiate(vomitPrefab, transform.localPosition, Quaternion.identity);

            // The immortality coroutine runs on ItemManager, so it keeps running after this object
            // is destroyed.
            ItemManager.instance.ImmortalTime(0.3f);
            ItemManager.instance.itemsInField.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
