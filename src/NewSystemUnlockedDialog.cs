using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces a section of the map that the player's stars have just unlocked.
/// </summary>
public class NewSystemUnlockedDialog : PopupDialogBase
{
    public Text sectionNameText;
    public Text levelsText;

    public void InitDialog(ProgressPathSection section)
    {
        sectionNameText.text = (section.name ?? string.Empty).ToUpper();
        levelsText.text = string.Format(GlobalManager.Localization.GetText("TextPartLevels") + " {0} - {1}", section.fromLevelNumber, section.toLevelNumber);
        AudioManager.PlaySound(SoundClipType.JingleNewSystemUnlocked);
    }

    public void CmdOk()
    {
        CloseDialog(PopupDialogResult.Ok);
    }
}
