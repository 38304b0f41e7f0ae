/*
 * Holds the sound-effect clips and two AudioSources. PlaySFX fires one-shots on sfxSource, which
 * can overlap, while the loop source plays one clip at a time until StopSFXLoop. Awake sets
 * instance and reads isSFXOn from the SFXOn setting.
 */
using UnityEngine;

/// <summary>
/// Scene singleton for sound effects. Callers check isSFXOn before playing.
/// </summary>
public class GlobalSFXManager : MonoBehaviour
{
    public static GlobalSFXManager instance;

    public bool isSFXOn;

    public AudioSource sfxSource;
    public AudioSource sfxLoopSource;

    public AudioClip btnTouch;
    public AudioClip popupClose;
    public AudioClip gameOver;
    public AudioClip getSpring;
    public AudioClip landing;
    public AudioClip knockBack;
    public AudioClip getSteroid;
    public AudioClip getGas;
    public AudioClip getHide;
    public AudioClip cornTouched;
    public AudioClip hit;
    public AudioClip itemGen;
    public AudioClip getBall;
    public AudioClip getBeer;
    public AudioClip enterGoldZone;
    public AudioClip getCoinbyGoldZone;
    public AudioClip enterSlowZone;
    public AudioClip enterStaminaZone;
    public AudioClip enterTimeZone;
    public AudioClip countDown;
    public AudioClip whistle;
    public AudioClip playButton;
    public AudioClip itemEffect;
    public AudioClip fireworks;
    public AudioClip getCharacter;

    void Awake()
    {
        // instance points at the latest Awake, so a second manager would take it over.
        instance = this;
        // A missing key means sound is on, as SettingPopup reads it.
        isSFXOn = !PlayerPrefs.HasKey("SFXOn") || PlayerPrefs.GetInt("SFXOn") == 1;
    }

    public void PlaySFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    public void PlaySFXLoop(AudioClip clip)
    {
        // A new loop replaces the current one, as the source holds a single clip.
        sfxLoopSource.clip = clip;
        sfxLoopSource.loop = true;
        sfxLoopSource.Play();
    }

    public void StopSFXLoop()
    {
        sfxLoopSource.Stop();
    }
}
