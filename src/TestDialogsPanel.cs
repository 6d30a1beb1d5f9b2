/*
 * Debug panel that opens game dialogs on demand for manual testing. Awake sets up console commands
 * and Start initializes the store helper. TestCommand maps a command string to a
 * GlobalManager.ShowDialog call with a callback that initializes the dialog; unknown strings only
 * get logged. The level-end cases build a fake ProgressPathLevel and a TestLevelEndInfo, then show
 * LevelCompletedPanel after a short delay through a coroutine.
 */
using Common;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestDialogsPanel : MonoBehaviour
{
    /// <summary>
    /// Plain settable implementation of ILevelAfterInfo so fixed end-of-level values can be passed
    /// to LevelCompletedPanel without playing a level.
    /// </summary>
    public class TestLevelEndInfo : ILevelAfterInfo
    {

        public int score
        {
            get; set;
        }

        public int starsCount
        {
            get; set;
        }

        public int rewardCoins
        {
            get; set;
        }

        public int levelBonusCounter
        {
            get; set;
        }

        public bool levelBonusCompleted
        {
            get; set;
        }

        public string levelId
        {
            get; set;
        }

        public bool isFrozen
        {
            get; set;
        }

        public GameEndReason gameEndReason
        {
            get; set;
        }

       public ProgressPathLevel levelCurrent
        {
            get; set;
        }
    }

    protected void Awake()
    {
        DebugConsoleCommands.Init();
    }

    protected void Start()
    {
        StoreHelper.Initialize();
    }

    /// <summary>
    /// Only logs the requested type; no dialog is opened here.
    /// </summary>
    public void TestDialog(string dialogType)
    {
        Debug.Log("TestDialog: " + dialogType);
    }

	public void TestCommand(string command)
    {
        Debug.Log("TestCommand: " + command);

        // There is no default branch, so an unrecognized command does nothing after the log line.
        switch (command)
        {
            case "MessageBoxDialog":
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<MessageBoxDialog>((d) => d.InitDialog("Test", "Ahoj ..."));
                break;

            case "LevelRankingDialogTags":
                // Requires the progress path data to hold at least one level, since index zero is
                // read directly.
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelRankingDialogTags>((d) => d.InitDialog(Common.SingletonMonoBehaviour<InstancesProgressPath>.instance.progressPathDataInstance.levels[0]));
                break;

            case "LevelEndReward":

                // Partial-bonus case: the level needs 12 bonuses and the info reports a counter of
                // 5 with the bonus not completed.
                var level102 = new ProgressPathLevel();
                level102.levelNumber = 102;
                level102.levelFile = "002";
                level102.levelBonusType = LevelBonusType.Diamond;
                level102.levelBonusCount = 12;
                level102.rewardBonus = 10;
               

                TestLevelEndInfo testLevelEndInfo = new TestLevelEndInfo()
                {
                    score = 261814,
                    starsCount = 2,
                    rewardCoins = 24,
                    gameEndReason = GameEndReason.Success,
                    isFrozen = true,
                    levelId = "1",
                    levelCurrent = level102,
                    levelBonusCompleted = false,
                    levelBonusCounter = 5
                };

                // Shown through the coroutine so the panel appears after its short delay rather
                // than in this call.
                StartCoroutine(TestLevelCompletedCoroutine(testLevelEndInfo));

                break;

            case "LevelEndRewardBonus":

                // Same as the previous case but with the bonus marked completed and no bonus count
                // set on the level.
                var level102b = new ProgressPathLevel();
                level102b.levelNumber = 102;
                level102b.levelFile = "002";
                level102b.levelBonusType = LevelBonusType.Diamond;
                level102b.rewardBonus = 10;


                var testLevelEndInfo2 = new TestLevelEndInfo()
                {
                    score = 261814,
                    starsCount = 2,
                    rewardCoins = 24,
                    gameEndReason = GameEndReason.Success,
                    isFrozen = true,
                    levelId = "1",
                    levelCurrent = level102b,
                    levelBonusCompleted = true,
                };

                StartCoroutine(TestLevelCompletedCoroutine(testLevelEndInfo2));

                break;

            case "LevelEndRewardBonusOnly":

                // The non-empty bonusName is what StatusInfoPanel also uses to treat a level as
                // bonus-only, so this exercises that layout in the end panel.
                var bonusOnlyLevel = new ProgressPathLevel();
                bonusOnlyLevel.levelNumber = 1;
                bonusOnlyLevel.levelFile = "002";
                bonusOnlyLevel.levelBonusType = LevelBonusType.Diamond;
                bonusOnlyLevel.bonusName = "Ahoj";
                bonusOnlyLevel.rewardBonus = 24;


                var testLevelEndInfo3 = new TestLevelEndInfo()
                {
                    score = 261814,
                    starsCount = 2,
                    rewardCoins = 24,
                    gameEndReason = GameEndReason.Success,
                    isFrozen = true,
                    levelId = "1",
                    levelCurrent = bonusOnlyLevel,
                    levelBonusCompleted = true,
                };

                StartCoroutine(TestLevelCompletedCoroutine(testLevelEndInfo3));

                break;

            case "LevelEndGameOver":
                // Shows the game-over panel with the explosion end reason and no level info.
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelGameOverPanel>((d) => d.Init(GameEndReason.Explosion));
                break;

            case "LevelDetail":
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelDetailDialog>((d) => d.InitDialog(Common.SingletonMonoBehaviour<InstancesProgressPath>.instance.progressPathDataInstance.levels[0]));
                break;

            // Bonus-only level detail, again flagged only by a non-empty bonusName.
            case "LevelDetailBonusOnly":
                var level1 = new ProgressPathLevel();
                level1.levelNumber = 1;
                level1.bonusName = "Ahoj";
                level1.levelFile = "002";
                level1.levelBonusType = LevelBonusType.SlowDown;
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelDetailDialog>((d) => d.InitDialog(level1));
                break;

                case "LevelDetailNoBonus":
                // LevelBonusType.None covers the layout for a level with no bonus at all.
                var level1b = new ProgressPathLevel();
                level1b.levelNumber = 1;
                level1b.levelFile = "002";
                level1b.levelBonusType = LevelBonusType.None;
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelDetailDialog>((d) => d.InitDialog(level1b));
                break;

            case "FacebookInvite":
                // A null callback opens the dialog without any init step.
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<FacebookInviteDialog>(null);
                break;

            case "Settings":
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<SettingsDialog>(null);
                break;

            case "Shop":
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<ShopChooseItemDialog>(null);
                break;

            case "Achievements":
                Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<AchievementsDialog>(null);
                break;
        }
	}

    /// <summary>
    /// Waits 0.3 seconds of scaled game time before showing the panel, so a zero time scale would
    /// hold it back.
    /// </summary>
    internal IEnumerator TestLevelCompletedCoroutine(TestLevelEndInfo testLevelEndInfo)
    {
        yield return new WaitForSeconds(0.3f);

        Common.SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelCompletedPanel>((d) => d.Init(testLevelEndInfo));
    }
}
