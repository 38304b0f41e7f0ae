using UnityEngine;

/// <summary>
/// Scene singleton for the background music. isBgmOn follows the "BgmOn" setting, and currentBgm is
/// the track that plays while music is on.
/// </summary>
public class GlobalBgmManager : MonoBehaviour
{
    public static GlobalBgmManager instance;

    public enum Bgm
    {
        Game,
        StaminaZero
    }

    public bool isBgmOn;
    public Bgm currentBgm;

    public AudioSource audioSource;
    public AudioClip gameClip;
    public AudioClip staminaZeroClip;

    void Awake()
    {
        instance = this;
    }

    public void LoadBgmState()
    {
        // A missing key means music is on, as SettingPopup reads it.
        isBgmOn = !PlayerPrefs.HasKey("BgmOn") || PlayerPrefs.GetInt("BgmOn") == 1;
    }

    public void PlayBgmAudioClip(Bgm bgm)
    {
        currentBgm = bgm;
        audioSource.clip = (bgm == Bgm.Game) ? gameClip : staminaZeroClip;
        audioSource.loop = true;
        if (isBgmOn)
            audioSource.Play();
    }

    public void SetBgmOnOff()
    {
        if (isBgmOn)
            PlayBgmAudioClip(currentBgm);
        else
            audioSource.Stop();
    }
}
