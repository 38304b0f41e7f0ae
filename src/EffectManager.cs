/*
 * Plays a full-screen pop-up announcement for the game start and for item pickups.
 * SetEffectSprites picks the top, text and bottom sprites and where the bottom image stops, so it
 * must run before EffectStart. EffectStart pauses gameplay by setting Time.timeScale to 0. It then
 * slides the three images in, one after another, with LeanTween tweens that ignore the time scale,
 * and fades each out through FadeOut. The final callback in that chain hides the dim panel and
 * focus image and sets timeScale back to 1, so the game stays paused until the whole chain ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; item scripts reach the effect through this reference rather than holding
    /// their own.
    /// </summary>
    public static EffectManager instance;

    public Image topImage;
    public Image textImage;
    public Image botImage;
    public GameObject blackPanel;
    public GameObject focusEffectImage;

    /// <summary>
    /// Both arrays are indexed by PlayerController.instance.player.id, so each needs an entry for
    /// every player id in play.
    /// </summary>
    public Sprite[] introEffectImages;
    public Sprite[] itemEffectImages;

    public Sprite introText; 
    public Sprite introImage;

    public Sprite dirtImage;
    public Sprite gasImage;
    public Sprite hideImage;
    public Sprite jumpImage;
    public Sprite shootImage;
    public Sprite steroidImage;

    public Sprite dirtText;
    public Sprite gasText;
    public Sprite hideText;
    public Sprite jumpText;
    public Sprite shootText;
    public Sprite steroidText;

    /// <summary>
    /// Local X that the bottom image slides to in EffectStart: 36 for the start effect, 20 for the
    /// spring item and 0 for every other item.
    /// </summary>
    public float botImageXPos;

    private void Awake()
    {
        instance = this;
    }

    //Sprite Update Method
    public void SetEffectSprites(EffectType type,ItemManager.ItemType itemType = ItemManager.ItemType.none) 
    {
        // For EffectType.item with an itemType that has no case, such as none, only the top sprite
        // changes; the text sprite, bottom sprite and botImageXPos keep their previous values.
        switch (type) 
        { 
            case EffectType.start:
                topImage.sprite = introEffectImages[PlayerController.instance.player.id];
                textImage.sprite = introText;
                botImage.sprite = introImage;
                botImageXPos = 36;
            break;

            case EffectType.item:
                topImage.sprite = itemEffectImages[PlayerController.instance.player.id];
                switch (itemType) 
                { 
                    case ItemManager.ItemType.steroid :
                        textImage.sprite = steroidText;
                        botImage.sprite = steroidImage;
                        botImageXPos = 0;
                    break;

                    case ItemManager.ItemType.spring :
                        textImage.sprite = jumpText;
                        botImage.sprite = jumpImage;
                        botImageXPos = 20;
                    break;

                    case ItemManager.ItemType.beer :
                        textImage.sprite = dirtText;
                        botImage.sprite = dirtImage;
                        botImageXPos = 0;
                    break;

                    case ItemManager.ItemType.gas :
                        textImage.sprite = gasText;
                        botImage.sprite = gasImage;
                        botImageXPos = 0;
                    break;

                    case ItemManager.ItemType.hide :
                        textImage.sprite = hideText;
                        botImage.sprite = hideImage;
                        botImageXPos = 0;
                    break;

                    case ItemManager.ItemType.ball :
                        textImage.sprite = shootText;
                        botImage.sprite = shootImage;
                        botImageXPos = 0;
                    break;
                }
            break;
        }

        // Sprites differ in size, so each image is resized to its new sprite's pixel size.
        topImage.SetNativeSize();
        textImage.SetNativeSize();
        botImage.SetNativeSize();
    }

    public void EffectStart()
    {
        // Gameplay freezes here; every tween below sets setIgnoreTimeScale(true) so it still
        // advances at timeScale 0.
        Time.timeScale = 0;
        topImage.gameObject.SetActive(false);
        textImage.gameObject.SetActive(false);
        botImage.gameObject.SetActive(false);
        blackPanel.SetActive(false);

        // Start positions are off-screen: the top image 1500 units left, the text and bottom
        // images 1500 units right at heights 200 and -125.
        topImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1500, 0);
        textImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1500, 200);
        botImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1500, -125);

        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
        {
            GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.itemEffect);
        }

        blackPanel.SetActive(true);
        focusEffectImage.SetActive(true);
        // The focus image shrinks to 0.55 scale over 1.5 s; the final callback resets it to full
        // scale.
        LeanTween.scale(focusEffectImage, new Vector3(0.55f, 0.55f, 1), 1.5f).setEaseInExpo().setIgnoreTimeScale(true); 
        
        topImage.gameObject.SetActive(true);
        textImage.gameObject.SetActive(true);
        botImage.gameObject.SetActive(true);

        // Timeline: the top image arrives at 0.6 s and finishes its 0.7 s pop at 1.3 s. The text
        // and bottom images then both start sliding and arrive at 2.1 s, and their pops end at 2.8
        // s.
        LeanTween.moveLocalX(topImage.gameObject, 0, 0.6f).setEaseInExpo().setOnComplete(() =>
        {
            LeanTween.scale(topImage.gameObject, Vector3.one * 1.1f, 0.7f).setEaseOutExpo().setOnComplete(()=>
            {
                FadeOut(topImage);
                topImage.GetComponent<RectTransform>().localScale = Vector3.one;

                LeanTween.moveLocalX(textImage.gameObject, 0, 0.8f).setEaseInExpo().setOnComplete(() =>
                {
                    LeanTween.scale(textImage.gameObject, Vector3.one * 1.05f, 0.7f).setEaseOutExpo().setOnComplete(()=>
                    {
                        FadeOut(textImage);
                        textImage.GetComponent<RectTransform>().localScale = Vector3.one;
                    }).setIgnoreTimeScale(true);
                }).setIgnoreTimeScale(true);

                // The text and bottom chains take the same time, and only the bottom chain's last
                // callback restores the panel, the focus image and the time scale.
                LeanTween.moveLocalX(botImage.gameObject, botImageXPos, 0.8f).setEaseInExpo().setOnComplete(() =>
                {
                    LeanTween.scale(botImage.gameObject, Vector3.one * 1.1f, 0.7f).setEaseOutExpo().setOnComplete(()=>
                    {
                        FadeOut(botImage);
                        botImage.GetComponent<RectTransform>().localScale = Vector3.one;
                        blackPanel.SetActive(false);
                        focusEffectImage.transform.localScale = Vector3.one;
                        focusEffectImage.SetActive(false);
                        // Gameplay resumes here, about 2.8 s of real time after EffectStart.
                        Time.timeScale = 1;
                    }).setIgnoreTimeScale(true);
                }).setIgnoreTimeScale(true);
            }).setIgnoreTimeScale(true);
        }).setIgnoreTimeScale(true);


    }

    /// <summary>
    /// Grows the image to 3x while its alpha falls from 1 to 0 over 0.3 s. It then deactivates the
    /// image and resets alpha and scale to 1, so the image can be reused by the next EffectStart.
    /// </summary>
    private void FadeOut(Image image)
    {
        LeanTween.scale(image.gameObject, Vector3.one * 3, 0.3f).setIgnoreTimeScale(true);

        LeanTween.value(image.gameObject, 1, 0, 0.3f)
            .setOnUpdate((val) =>
            {
                Color tempColor = image.color;
                tempColor.a = val;
                image.color = tempColor;
            })
        .setOnComplete(() =>
        {
            image.gameObject.SetActive(false);

            Color tempColor = image.color;
            tempColor.a = 1;
            image.color = tempColor;

            image.GetComponent<RectTransform>().localScale = Vector3.one;
        })
        .setIgnoreTimeScale(true);
    }

    /// <summary>
    /// start is used for the opening announcement; item is paired with an ItemManager.ItemType.
    /// </summary>
    public enum EffectType
    {
        start,item,
    }
}
