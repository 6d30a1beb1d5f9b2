using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the level ends without success. The player picks try again or main menu; Escape
/// does not close it (defaultCloseKeysEnabled is off in its prefab).
/// </summary>
public class LevelGameOverPanel : PopupDialogBase
{
    public Text reasonText;

    public void Init(GameEndReason reason)
    {
        // Keys GameOverReasonExplosion, GameOverReasonRollOut, ...
        reasonText.text = GlobalManager.Localization.GetText("GameOverReason" + reason);
    }

    public void CmdTryAgain()
    {
        CmdClose();
        InstancesLevelPlay.instance.levelPlayCanvas.CommandTryAgain();
    }

    public void CmdMainMenu()
    {
        CmdClose();
        InstancesLevelPlay.instance.levelPlayCanvas.CommandMainMenu();
    }
}
