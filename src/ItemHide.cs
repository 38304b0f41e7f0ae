/*
 * Turns this item into a garbage bag when the player's wrapper touches its trigger, then hands the
 * object to the player controller and starts the hide effect.
 */
using UnityEngine;

public class ItemHide: MonoBehaviour, Items {
    public SpriteRenderer spriteRenderer;
    public Sprite garbageBagSprite ;
    public GameObject outGlow;
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            // While the hide flag is already set, touching the item changes nothing.
            if (!PlayerController.instance.isHideItemEnable)
            {
                Debug.Log("Call HideItemEffect method");
                spriteRenderer.sprite = garbageBagSprite;
                outGlow.SetActive(false);
                PlayerController.instance.hideItem = gameObject;

                PlayerController.instance.HideItemEffect();
            }
        }
    }
    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
