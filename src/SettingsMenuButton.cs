/*
 * Menu button action that plays the click sound and opens the settings dialog.
 */
using UnityEngine;

public class SettingsMenuButton : MonoBehaviour
{
    public void DoAction()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
        GlobalManager.instance.ShowDialog<SettingsDialog>(null);
    }
	
}
