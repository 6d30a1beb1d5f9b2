using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asked before a level that has a tutorial: play the tutorial first or go straight to the level.
/// LevelLoadingStaticData.loadLevel is already set by GlobalManager.LoadLevelWithTutorialFork.
/// </summary>
public class LevelTutorialAskDialog : PopupDialogBase
{
    public Text levelNumberText;

    private ProgressPathLevel _level;
    private bool _choiceMade;

    public void InitDialog(ProgressPathLevel level)
    {
        _level = level;
        levelNumberText.text = level.levelNumber.ToString();
    }

    public void CmdPlayTutorial()
    {
        if (_choiceMade) return;
        _choiceMade = true;
        CloseDialog(PopupDialogResult.Yes);
        GlobalManager.LoadTutorial();
    }

    public void CmdSkipTutorial()
    {
        if (_choiceMade) return;
        _choiceMade = true;
        CloseDialog(PopupDialogResult.No);
        GlobalManager.LoadLevel(_level);
    }
}
