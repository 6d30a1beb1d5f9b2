/*
 * Plays the shared hover and click sounds; each public method fires one clip through AudioManager.
 */
using UnityEngine;

public class ButtonAudio : MonoBehaviour
{
    #region unity events

    public void PlayButtonMouseOver()
    {
        AudioManager.PlaySound(SoundClipType.ButtonMouseOver);
    }

    public void PlayButtonClick()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
    }

    #endregion
}
