/*
 * Steroid item: on player contact it triggers PlayerController's steroid effect, leaves
 * ItemManager's field list to free a spawn slot, and is destroyed.
 */
using UnityEngine;

public class ItemSteroid : MonoBehaviour,Items
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            PlayerController.instance.SteroidItemEffect();
            ItemManager.instance.itemsInField.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
