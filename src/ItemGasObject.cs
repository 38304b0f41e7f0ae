/*
 * Gas cloud. Each enable resets alpha to 1 and, after 2.5 s, fades it to 0 over 0.5 s. It then
 * deactivates instead of being destroyed, so enabling it again replays the whole cycle.
 */
using System.Collections;
using UnityEngine;

public class ItemGasObject : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    void OnEnable()
    {
        Color color = spriteRenderer.color;
        color.a = 1f;
        spriteRenderer.color = color;

        StartCoroutine(GasLifeTime());
    }

    private IEnumerator GasLifeTime()
    {
        yield return new WaitForSeconds(2.5f);

        LeanTween.value(gameObject,1,0,0.5f).setOnUpdate((val) =>
        {
            Color tempColor = spriteRenderer.color;
            tempColor.a = val;
            spriteRenderer.color = tempColor;
        })
        .setOnComplete(() => gameObject.SetActive(false));        
    }
}
