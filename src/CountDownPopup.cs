/*
 * Runs the pre-game countdown as a coroutine. It triggers the start effect, shows this popup,
 * steps through three number sprites and then a start sprite one second apart, and then hides
 * itself. Callers must run OpenCountDownPopup through StartCoroutine for the waits to take effect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CountDownPopup : MonoBehaviour, PopupInterface {
    public Image countDownImage;
    public Sprite[] countDownNumbers;
    public Sprite startImage;

    public IEnumerator OpenCountDownPopup()
    {
        EffectManager.instance.SetEffectSprites(EffectManager.EffectType.start, ItemManager.ItemType.none);
        EffectManager.instance.EffectStart();

        yield return new WaitForSeconds(0.01f);
        gameObject.SetActive(true);
        // i runs 4, 3, 2, 1. The first three passes show countDownNumbers[2], [1] and [0] with the
        // countdown sound, and the last pass shows startImage with the whistle, so
        // countDownNumbers needs at least three sprites.
        for (int i = 4; i > 0; i--) {
            if (i > 1) {
                if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
                    GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.countDown);
                }
                countDownImage.sprite = countDownNumbers[i - 2];
                countDownImage.SetNativeSize();
            } else {
                if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn) {
                    GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.whistle);
                }
                countDownImage.sprite = startImage;
                countDownImage.SetNativeSize();
            }
            // Each image stays for one second, so the popup closes about four seconds after it
            // appears.
            yield return new WaitForSeconds(1f);
        }
        ClosePopup();
    }

    public void ClosePopup() {
        gameObject.SetActive(false);
    }
}
