/*
 * Registers the slider listener before setting its value, so the starting value of 0.42 also
 * reaches the global listener volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public AudioSource backgroundMusic;
    public Slider volumeSlider;

    private void Start()
    {
        volumeSlider.onValueChanged.AddListener(SetVolume);
        volumeSlider.value = 0.42f;
    }

    private void SetVolume(float volume)
    {
        AudioListener.volume = volume;
    }
}
