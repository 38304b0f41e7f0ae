/*
 * Closes the popup that follows the first tutorial. A close sound plays if sound is on, and
 * PopupManager runs its tutorial close effect on the wrapper. The callback then hides the light,
 * the three explosion objects and the popup before opening the intro.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown once at the end of the first tutorial. Closing it opens the intro.
/// </summary>
public class CharacterGotPopup : MonoBehaviour, PopupInterface
{
    public GameObject wrapper;
    public GameObject rotateLight;
    public GameObject explosionEffect1;
    public GameObject explosionEffect2;
    public GameObject explosionEffect3;

    public Image fatImage;
    public Image beautyImage;
    public Image chickenImage;
    public Image gymBoyImage;
    public Image dadImage;
    public Image gentleImage;

    public void ClosePopup()
    {
        // The null check lets the popup close even with no sound manager in the scene.
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
        {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.popupClose);
        }
        PopupManager.instance.TutPopupCloseEffect(wrapper, () =>
        {
            rotateLight.SetActive(false);
            explosionEffect1.SetActive(false);
            explosionEffect2.SetActive(false);
            explosionEffect3.SetActive(false);
            gameObject.SetActive(false);
            PopupManager.instance.OpenIntroPopup();
        });
    }
}
