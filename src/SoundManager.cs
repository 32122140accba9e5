using UnityEngine;

/// <summary>
/// Plays music, voices and effects on three sources, each at the volume of the saved settings. With
/// no SoundManager in the scene every call does nothing.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource musicSource;
    public AudioSource voiceSource;
    public AudioSource effectsSource;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The music already playing goes on uninterrupted when a screen asks for it again.
    /// </summary>
    public static void PlayMusic(AudioClip clip)
    {
        if (instance == null)
            return;

        if (SaveDataManager.userconfigData != null)
            instance.musicSource.volume = SaveDataManager.userconfigData.musicVolume;

        if (instance.musicSource.clip == clip && instance.musicSource.isPlaying)
            return;

        instance.musicSource.clip = clip;
        instance.musicSource.loop = true;
        instance.musicSource.Play();
    }

    public static AudioClip GetCurrentMusic()
    {
        if (instance == null)
            return null;

        return instance.musicSource.clip;
    }

    public static void StopMusic()
    {
        if (instance == null)
            return;

        instance.musicSource.Stop();
        instance.musicSource.clip = null;
    }

    /// <summary>
    /// The voice source holds one clip, so a new voice always cuts the current one whatever
    /// interrupt says.
    /// </summary>
    public static void PlayVoice(AudioClip clip, bool interrupt)
    {
        if (instance == null)
            return;

        if (SaveDataManager.userconfigData != null)
            instance.voiceSource.volume = SaveDataManager.userconfigData.voiceVolume;

        instance.voiceSource.clip = clip;
        instance.voiceSource.Play();
    }

    public static void StopVoice()
    {
        if (instance == null)
            return;

        instance.voiceSource.Stop();
    }

    /// <summary>
    /// Stops the voice at once whatever immediate says.
    /// </summary>
    public static void StopVoice(bool immediate)
    {
        StopVoice();
    }

    public static bool IsVoicePlaying()
    {
        return instance != null && instance.voiceSource.isPlaying;
    }

    public static void PlayEffect(AudioClip clip)
    {
        if (instance == null)
            return;

        if (SaveDataManager.userconfigData != null)
            instance.effectsSource.volume = SaveDataManager.userconfigData.effectsVolume;

        instance.effectsSource.clip = clip;
        instance.effectsSource.Play();
    }
}
