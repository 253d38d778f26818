/*
 * Loads volume and mute settings from Settings when Managers starts it, but keeps them only in
 * fields until Initialize hands over the sources; every setter then re-applies them all. The two
 * music sources alternate: PlayMusic stops the current one, switches the index, resets the fade
 * factor and starts the other. A single Fade coroutine at most runs at a time, since each new fade
 * or track stops the previous one first. Apply multiplies the music volume by the fade factor.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays sounds and music on the scene's audio sources, which AudioInitializer hands over. Each
/// new track starts on the other music source at full fade; fades run in unscaled time, since the
/// menus pause the game. Clips are placeholders named after their sound or track.
/// </summary>
public class AudioManager : MonoBehaviour, IGameManager
{
    private const string IntroTrack = "Sunup Serenade";
    private static readonly string[] LevelTracks = { "Green Acres Groove", "Purple Field Shuffle", "Sundown Skank" };
    private const float FadeSeconds = 1f;

    private AudioSource soundSource;
    private AudioSource[] musicSources;
    private int currentMusic;
    private float fade = 1;
    private Coroutine fading;

    private bool soundsMute;
    private float soundsVolume = 1;
    private bool musicMute;
    private float musicVolume = 1;

    public ManagerStatus Status { get; private set; }

    public event Action<string> MusicStarted;

    void IGameManager.Start()
    {
        Debug.Log("Audio Manager starting...");
        // The settings are copied without calling Apply, since the sources only arrive later
        // through Initialize.
        Status = ManagerStatus.Initializing;
        soundsMute = Settings.SoundsMuted;
        soundsVolume = Settings.SoundsVolume;
        musicMute = Settings.MusicMuted;
        musicVolume = Settings.MusicVolume;
        Status = ManagerStatus.Started;
    }

    public void Initialize(AudioSource soundSource, AudioSource musicSource1, AudioSource musicSource2)
    {
        this.soundSource = soundSource;
        musicSources = new[] { musicSource1, musicSource2 };
        foreach (var source in musicSources)
        {
            // Both music sources loop, so a track keeps playing until PlayMusic stops it.
            source.loop = true;
        }
        Apply();
    }

    public bool SoundsMute
    {
        get => soundsMute;
        set { soundsMute = value; Apply(); }
    }

    public float SoundsVolume
    {
        get => soundsVolume;
        set { soundsVolume = value; Apply(); }
    }

    public bool MusicMute
    {
        get => musicMute;
        set { musicMute = value; Apply(); }
    }

    public float MusicVolume
    {
        get => musicVolume;
        set { musicVolume = value; Apply(); }
    }

    public void PlaySound(Sound sound)
    {
        soundSource.PlayOneShot(Clip(sound.ToString()));
    }

    public void PlayIntroMusic()
    {
        PlayMusic(IntroTrack);
    }

    public void PlayLevelMusic()
    {
        // Expects a level of 1 or more: level 1 gives the first track, and level 4 gives (4 - 1) %
        // 3 = 0, wrapping back to it.
        PlayMusic(LevelTracks[(Managers.Level.Current - 1) % LevelTracks.Length]);
    }

    /// <summary>
    /// The callback runs once the music is silent.
    /// </summary>
    public void FadeOutMusic(Action onFaded = null)
    {
        FadeTo(0, onFaded);
    }

    public void FadeInMusic()
    {
        FadeTo(1, null);
    }

    private void PlayMusic(string track)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        // Without this reset, a fade stopped partway would leave the new track at that partial
        // volume.
        fade = 1;
        musicSources[currentMusic].Stop();
        // The index flips between 0 and 1, so the new track starts on the source that was idle.
        currentMusic = 1 - currentMusic;
        musicSources[currentMusic].clip = Clip(track);
        Apply();
        musicSources[currentMusic].Play();
        MusicStarted?.Invoke(track);
    }

    private void FadeTo(float target, Action onFaded)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(Fade(target, onFaded));
    }

    private IEnumerator Fade(float target, Action onFaded)
    {
        var from = fade;
        var start = Time.unscaledTime;
        while (Time.unscaledTime - start < FadeSeconds)
        {
            // Linear in unscaled time: fading from 1 to 0, half a second in gives 0.5, so a music
            // volume of 0.8 plays at 0.4.
            fade = from + (target - from) * (Time.unscaledTime - start) / FadeSeconds;
            Apply();
            yield return null;
        }
        fade = target;
        Apply();
        // If a new fade or a new track stops the coroutine first, this callback never runs.
        onFaded?.Invoke();
    }

    private void Apply()
    {
        // Until AudioInitializer hands over the scene's sources, the values are only kept.
        if (soundSource == null)
        {
            return;
        }
        soundSource.mute = soundsMute;
        soundSource.volume = soundsVolume;
        foreach (var source in musicSources)
        {
            source.mute = musicMute;
            // Sounds ignore the fade factor; only the music volume is scaled by it.
            source.volume = musicVolume * fade;
        }
    }

    private static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 1, 1, 44100, false);
    }
}
