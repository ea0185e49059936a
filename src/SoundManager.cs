using UnityEngine;

/// <summary>
/// Plays effects, voice lines and music at the volumes kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
    static SoundManager instance;

    public AudioSource audioSource;

    public AudioSource voiceSource;

    public AudioSource musicSource;

    void Awake()
    {
        instance = this;
        // Applies the stored volumes to the sources.
        AudioVolume = AudioVolume;
        MusicVolume = MusicVolume;
    }

    public static float AudioVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("AudioVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("AudioVolume", value);
            if (instance)
            {
                instance.audioSource.volume = value;
                instance.voiceSource.volume = value;
            }
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("MusicVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            if (instance)
            {
                instance.musicSource.volume = value;
            }
        }
    }

    public static void Play(AudioClip clip)
    {
        instance.audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// A voice line replaces the one playing.
    /// </summary>
    public static void PlayVO(AudioClip clip)
    {
        instance.voiceSource.clip = clip;
        instance.voiceSource.Play();
    }
}
