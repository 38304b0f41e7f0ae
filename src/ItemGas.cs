/*
 * Gas item: on player contact it hands the effect to PlayerController, leaves ItemManager's field
 * list so a spawn slot frees up, and is destroyed.
 */
using UnityEngine;

public class ItemGas : MonoBehaviour,Items
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            PlayerController.instance.GasItemEffect();
            ItemManager.instance.itemsInField.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
