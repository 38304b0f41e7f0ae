/*
 * Vomit puddle. Each time it is enabled, its alpha is reset to 1 and it grows from zero to full
 * scale in 0.5 s. It then waits out its lifetime, fades alpha from 1 to 0 over 0.5 s and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;

public class ItemBeerVomit : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    void OnEnable()
    {
        Color color = spriteRenderer.color;
        color.a = 1f;
        spriteRenderer.color = color;

        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.5f).setOnComplete(() =>
        {
            StartCoroutine(VomitLifeTime());
        });
    }

    private IEnumerator VomitLifeTime() 
    {
        // This is the base wait in seconds before the fade starts.
        float vomitTime = 3;

        if (PlayerController.instance.player.id == 1)
        {
            // For player id 1 the wait becomes 3 × 1.75 = 5.25 s.
            vomitTime = vomitTime *1.75f;
        }

        yield return new WaitForSeconds(vomitTime);

        LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate((val) =>
            {
                Color tempColor = spriteRenderer.color;
                tempColor.a = val;
                spriteRenderer.color = tempColor;
            })
        .setOnComplete(() => Destroy(gameObject));
    }
}
