using System.Collections.Generic;
using Common;
using UnityEngine;

/// <summary>
/// Sound effects and music. Lives on the GlobalManager prefab, so it is kept across scene loads.
/// Follows the "Audio.SfxEnabled" and "Audio.MusicEnabled" player prefs.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    public SoundClipCatalogData soundClips;
    public AudioClip menuMusic;

    // Level music files live in Resources under this folder.
    private const string cMusicResourcesFolder = "Music/";

    private readonly Dictionary<SoundClipType, AudioClip> _clips = new Dictionary<SoundClipType, AudioClip>();
    private AudioSource _sfxSource;
    private AudioSource _musicSource;
    private bool _sfxEnabled = true;

    protected void Awake()
    {
        foreach (var item in soundClips.clips)
        {
            // The first entry of a type wins.
            if (!_clips.ContainsKey(item.soundClipType))
            {
                _clips.Add(item.soundClipType, item.clip);
            }
        }

        _sfxSource = gameObject.AddComponent<AudioSource>();
        _musicSource = gameObject.AddComponent<AudioSource>();
        _musicSource.loop = true;

        ConfigureFromPlayerPrefs();
    }

    /// <summary>
    /// Does nothing without an AudioManager, so scripts may play sounds in any scene.
    /// </summary>
    public static void PlaySound(SoundClipType soundClipType)
    {
        if (instanceExists)
        {
            instance.PlaySoundClip(soundClipType);
        }
    }

    private void PlaySoundClip(SoundClipType soundClipType)
    {
        if (!_sfxEnabled)
        {
            return;
        }

        AudioClip clip;
        if (!_clips.TryGetValue(soundClipType, out clip) || clip == null)
        {
            Debug.LogWarning("Sound clip is not defined: " + soundClipType);
            return;
        }

        _sfxSource.PlayOneShot(clip);
    }

    public void PlayMenuMusic()
    {
        PlayMusic(menuMusic);
    }

    public void PlayLevelMusic(string musicFile)
    {
        var clip = string.IsNullOrEmpty(musicFile) ? null : Resources.Load<AudioClip>(cMusicResourcesFolder + musicFile);
        if (clip == null)
        {
            Debug.LogWarning("Level music not found: " + musicFile);
            StopMusic();
            return;
        }

        PlayMusic(clip);
    }

    /// <summary>
    /// Stops the music only when it is not the menu music.
    /// </summary>
    public void StopLevelMusic()
    {
        if (_musicSource.clip != menuMusic)
        {
            StopMusic();
        }
    }

    public void StopMusic()
    {
        _musicSource.Stop();
        _musicSource.clip = null;
    }

    /// <summary>
    /// Music that is switched off keeps playing muted, so switching it on again resumes the track.
    /// </summary>
    public void ConfigureFromPlayerPrefs()
    {
        _sfxEnabled = PlayerPrefs.GetInt("Audio.SfxEnabled", 1) == 1;
        _musicSource.mute = PlayerPrefs.GetInt("Audio.MusicEnabled", 1) != 1;
    }

    private void PlayMusic(AudioClip clip)
    {
        // The same track already playing goes on without a restart.
        if (_musicSource.clip == clip && _musicSource.isPlaying)
        {
            return;
        }

        _musicSource.Stop();
        _musicSource.clip = clip;
        if (clip != null)
        {
            _musicSource.Play();
        }
    }
}
