using UnityEngine;

/// <summary>
/// GUI class for the music and sound volumes; a slider at zero switches its audio off.
/// </summary>
public class GUIAudioSettings : GUIBase
{
    /// <summary>
    /// The slider of the music volume.
    /// </summary>
    [SerializeField]
    private UIProgressBar sliderMusic;

    /// <summary>
    /// The slider of the sound volume.
    /// </summary>
    [SerializeField]
    private UIProgressBar sliderSound;

    void Awake()
    {
        // Each move of a slider changes its volume at once.
        sliderMusic.onChange.Add(new EventDelegate(this, "OnChangeMusicVolume"));
        sliderSound.onChange.Add(new EventDelegate(this, "OnChangeSoundVolume"));
    }

    /// <summary>
    /// The sliders start at the current volumes.
    /// </summary>
    public override void Open()
    {
        base.Open();

        sliderMusic.value = AudioManager.GetMusicVolume();
        sliderSound.value = AudioManager.GetSoundVolume();
    }

    public void OnChangeMusicVolume()
    {
        AudioManager.ChangeMusicVolume(sliderMusic.value);
    }

    public void OnChangeSoundVolume()
    {
        AudioManager.ChangeSoundVolume(sliderSound.value);
    }
}
