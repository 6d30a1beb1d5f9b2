using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of a map level: its number (or bonus name), the stars and best score from the player's
/// progress and its bonus quest. Play starts the level, asking first about its tutorial.
/// </summary>
public class LevelDetailDialog : PopupDialogBase
{
    public Text levelNumberText;
    public RectTransform starsPanel;
    public Image[] starImages;
    public Sprite starSpriteEmpty;
    public Sprite starSpriteFilled;
    public Text scoreText;
    public RectTransform bonusPanel;
    public Text bonusCountText;
    public Text rewardBonusText;
    public Image bonusCrownImage;
    public Button playButton;

    private ProgressPathLevel _level;
    private bool _playStarted;

    /// <summary>
    /// The level may be null (a map level with no data): the dialog then shows nothing to play.
    /// </summary>
    public void InitDialog(ProgressPathLevel level)
    {
        _level = level;
        var levelInfo = level != null ? PlayerProgressData.data.FindLevelInfo(level.levelFile) : null;
        var bonusOnlyLevel = level != null && !string.IsNullOrEmpty(level.bonusName);

        if (level == null)
        {
            levelNumberText.text = string.Empty;
        }
        else
        {
            levelNumberText.text = bonusOnlyLevel ? level.bonusName : level.levelNumber.ToString();
        }

        // Bonus-only levels have no stars; their result is the bonus crown.
        starsPanel.gameObject.SetActive(level != null && !bonusOnlyLevel);
        var starsCount = levelInfo != null ? levelInfo.starsCount : 0;
        for (var i = 0; i < starImages.Length; i++)
        {
            starImages[i].sprite = starsCount > i ? starSpriteFilled : starSpriteEmpty;
        }
        scoreText.text = GameUtils.FormatScore(levelInfo != null ? levelInfo.maxScore : 0);

        bonusPanel.gameObject.SetActive(level != null && level.levelBonusType != LevelBonusType.None);
        if (level != null)
        {
            bonusCountText.text = GameUtils.FormatBonusCount(level.levelBonusCount);
            rewardBonusText.text = GameUtils.FormatRewardCoins(level.rewardBonus);
        }
        bonusCrownImage.gameObject.SetActive(levelInfo != null && levelInfo.levelBonusSuccess > 0);

        playButton.gameObject.SetActive(level != null);
    }

    public void CmdPlay()
    {
        // One start only: a second tap while the scene loads would load it again.
        if (_level == null || _playStarted) return;
        _playStarted = true;
        GlobalManager.LoadLevelWithTutorialFork(_level);
    }
}
