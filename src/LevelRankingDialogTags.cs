using System.Linq;
using Services;
using UnityEngine.UI;

/// <summary>
/// Tester dialog after a level: the tester ticks the tags that fit the level and sends them to the
/// stats server. Each tag toggle's object name is the tag sent.
/// </summary>
public class LevelRankingDialogTags : PopupDialogBase
{
    public Text levelText;
    public Toggle[] tagToggles;

    public void InitDialog(ProgressPathLevel level)
    {
        levelText.text = "Level " + level.levelId;
    }

    public void CmdSend()
    {
        var tags = tagToggles.Where(t => t.isOn).Select(t => t.name).ToArray();
        // Run by the GlobalManager, which outlives this dialog and the scene.
        GlobalManager.instance.StartCoroutine(GameServicesManager.SendRankingDataToServer(tags));
        CloseDialog(PopupDialogResult.Ok);
    }
}
