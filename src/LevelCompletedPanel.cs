/*
 * Fills the panel in Init from the level's after-play info. Init must run before ShowDialog,
 * because the star sounds use the star count that Init stores. ShowDialog plays the score and star
 * sounds in a coroutine, and each command closes the panel before handing control to the level
 * play canvas.
 */
using System.Collections;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the level is completed: score, stars, coins earned and the level bonus. A bonus-only
/// level (non-empty bonusName) shows the bonus without score and stars.
/// </summary>
public class LevelCompletedPanel : PopupDialogBase
{
    public Text levelNumberText;
    public RectTransform scorePanel;
    public Text scoreText;
    public Image[] stars;
    public Sprite starEmpty;
    public Sprite starFilled;
    public Text rewardCoinsText;
    public RectTransform bonusPanel;
    public Image bonusImage;
    public Text bonusCountText;
    public Image bonusDoneCheckImage;
    public Text rewardBonusText;

    private int _starsCount;

    public void Init(ILevelAfterInfo levelAfterInfo)
    {
        // levelCurrent may be null; the number then shows "0" and the bonus panel is hidden.
        ProgressPathLevel level = levelAfterInfo.levelCurrent;
        bool bonusOnlyLevel = level != null && !string.IsNullOrEmpty(level.bonusName);

        levelNumberText.text = level != null ? level.levelNumber.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";

        scorePanel.gameObject.SetActive(!bonusOnlyLevel);
        scoreText.text = GameUtils.FormatScore(levelAfterInfo.score);
        // A bonus-only level counts zero stars, so every star shows empty and no star sound plays;
        // the score text is still set but sits in the hidden panel.
        _starsCount = bonusOnlyLevel ? 0 : levelAfterInfo.starsCount;
        // Stars below the count are filled and the rest are empty, e.g. 2 stars of 3 gives filled,
        // filled, empty.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].sprite = i < _starsCount ? starFilled : starEmpty;
        }

        rewardCoinsText.text = GameUtils.FormatRewardCoins(levelAfterInfo.rewardCoins);

        if (level != null && level.levelBonusType != LevelBonusType.None)
        {
            bonusPanel.gameObject.SetActive(true);

            // Looks up the small bonus sprite by bonus type in the global skin; when the type has
            // no entry, the image component is disabled instead.
            var bonusSkinInfo = SingletonMonoBehaviour<GlobalManager>.instance.globalSkin.bonuses.FirstOrDefault(o => o.levelBonusType == level.levelBonusType);
            if (bonusSkinInfo != null)
            {
                bonusImage.sprite = bonusSkinInfo.imageSmall;
            }
            else
            {
                bonusImage.enabled = false;
            }

            // A completed bonus shows the check mark and hides the count.
            if (levelAfterInfo.levelBonusCompleted)
            {
                bonusDoneCheckImage.enabled = true;
                bonusCountText.gameObject.SetActive(false);
            }
            else
            {
                // Collected of total, e.g. 12 bonuses with 5 still to collect gives "7/12".
                bonusDoneCheckImage.enabled = false;
                bonusCountText.gameObject.SetActive(true);
                bonusCountText.text = GameUtils.FormatBonusCount(level.levelBonusCount - levelAfterInfo.levelBonusCounter) + "/" + GameUtils.FormatBonusCount(level.levelBonusCount);
            }

            // The bonus reward is shown whether or not the bonus was completed.
            rewardBonusText.text = GameUtils.FormatRewardCoins(level.rewardBonus);
        }
        else
        {
            bonusPanel.gameObject.SetActive(false);
        }
    }

    public override void ShowDialog()
    {
        base.ShowDialog();
        // The coroutine runs on this panel, so the sounds stop if the panel is deactivated or
        // destroyed.
        StartCoroutine(PlayShowSounds());
    }

    /// <summary>
    /// The score count sound, then one sound for each star earned. Waits use real time, so a
    /// stopped game time does not hold them.
    /// </summary>
    private IEnumerator PlayShowSounds()
    {
        AudioManager.PlaySound(SoundClipType.LevelCompleteScoreCount);
        for (int i = 0; i < _starsCount; i++)
        {
            // Each star waits 0.4 s of real time, so three stars sound at about 0.4, 0.8 and 1.2 s
            // after the score sound.
            float waitEnd = Time.realtimeSinceStartup + 0.4f;
            while (Time.realtimeSinceStartup < waitEnd)
            {
                yield return null;
            }
            AudioManager.PlaySound(SoundClipType.LevelCompleteStar);
        }
    }

    public void CmdContinue()
    {
        CmdClose();
        // The panel is closed before the canvas loads the next level, so the canvas acts with no
        // completed panel open.
        InstancesLevelPlay.instance.levelPlayCanvas.CommandContinueNextLevel();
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
