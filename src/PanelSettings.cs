/*
 * Loads the music and sound-effect toggles from PlayerPrefs, defaulting to on. When a toggle
 * changes, it saves both values and reconfigures the audio.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : MonoBehaviour
{
    public Toggle toggleMusic;
    public Toggle toggleSfx;

    /// <summary>
    /// This counter is above zero while Start sets the toggles, so any change handling those
    /// assignments trigger writes nothing back. The try/finally restores it even if loading throws.
    /// </summary>
    private int _loadingPlayerPrefs = 0;

    #region unity events

    protected void Start()
    {
        _loadingPlayerPrefs++;
        try
        {
            toggleSfx.isOn = PlayerPrefs.GetInt("Audio.SfxEnabled", 1) == 1;
            toggleMusic.isOn = PlayerPrefs.GetInt("Audio.MusicEnabled", 1) == 1;
        }
        finally
        {
            _loadingPlayerPrefs--;
        }
    }

    #endregion

    public void MusicAndSfxToggleChanged()
    {
        if (_loadingPlayerPrefs == 0)
        {
            PlayerPrefs.SetInt("Audio.SfxEnabled", toggleSfx.isOn ? 1 : 0);
            PlayerPrefs.SetInt("Audio.MusicEnabled", toggleMusic.isOn ? 1 : 0);
            PlayerPrefs.Save();

            SingletonMonoBehaviour<AudioManager>.instance.ConfigureFromPlayerPrefs();
        }
    }
}
