/*
 * Exercises the game's developer tools through the host: console commands that open test dialogs,
 * the test-dialog panel and its sample data, keypad shortcuts, the heatmap view, the effects list,
 * the FPS label and the editor gizmos of level objects. Each test loads or builds a scene and
 * advances frames with Host.Step or Host.Run. It then reads the resulting objects, and most tests
 * also check that Host.exceptions stayed empty. Gizmo checks call OnDrawGizmos by reflection and
 * read the strings recorded in Gizmos.drawn, so they clear that list first and assert on its
 * order.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.WorkScenes;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using Shared;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class TesterToolsTests : EngineTest
    {
        /// <summary>
        /// Returns the last dialog of type T that FindObjectsOfType lists, or null when none
        /// exists.
        /// </summary>
        static T Opened<T>() where T : PopupDialogBase
        {
            return Object.FindObjectsOfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Lists direct children only, in sibling order, so assertions on the result also check the
        /// order in which children were created or sorted.
        /// </summary>
        static Transform[] ChildrenOf(Transform t)
        {
            return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
        }

        static void CallGizmos(Component c)
        {
            // Walks from the runtime type up the base chain and invokes the first OnDrawGizmos
            // found, public or not. DeclaredOnly limits each lookup to one level, so a subclass
            // method wins over a base one. A type chain with no such method draws nothing.
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod("OnDrawGizmos", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    m.Invoke(c, null);
                    return;
                }
            }
        }

        [Fact]
        public void ConsoleCommandOpensTheDialogItNamesAndInitRegistersOnce()
        {
            Scenes.Load("ProgressPath");
            Assert.NotNull(Scenes.Find<DebugConsole>());
            // The word after TestDialog names the dialog to open, here Settings, which should give
            // a SettingsDialog.
            CommandHandlers.standInExecute("TestDialog Settings");
            Host.Step();
            // Init runs again after the scene's own setup. The key check below expects a single
            // TestDialog entry, so a repeated Init must not register the command twice.
            DebugConsoleCommands.Init();

            Assert.NotNull(Opened<SettingsDialog>());
            Assert.NotNull(Scenes.Find<TestDialogsPanel>());
            Assert.Equal(new[] { "TestDialog" }, CommandHandlers.standInCommands.Keys);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void EachTestCommandOpensItsDialogWithItsSampleDataAndAnUnknownOneOnlyLogs()
        {
            Scenes.Load("ProgressPath");
            var panel = new GameObject("TestDialogsPanel").AddComponent<TestDialogsPanel>();
            Host.Step();
            var first = Scenes.progressPathData.levels[0];

            // Sends one command and lets 30 frames pass for the dialog to appear. It then destroys
            // the dialog and steps once more, so the next Opened call cannot find the old one. The
            // returned reference is still read by the assertions that follow.
            T Run<T>(string command) where T : PopupDialogBase
            {
                panel.TestCommand(command);
                Host.Run(30);
                var dialog = Opened<T>();
                Assert.NotNull(dialog);
                Object.Destroy(dialog.gameObject);
                Host.Step();
                return dialog;
            }

            var box = Run<MessageBoxDialog>("MessageBoxDialog");
            Assert.Equal("Test", box.titleText.text);
            Assert.Equal("Ahoj ...", box.messageText.text);
            // The ranking sample is built from the first level of the progress path, so its text
            // is "Level " plus that level's id.
            Assert.Equal("Level " + first.levelId, Run<LevelRankingDialogTags>("LevelRankingDialogTags").levelText.text);
            var reward = Run<LevelCompletedPanel>("LevelEndReward");
            // The LevelEndReward sample uses fixed numbers: level 102, score 261814 and 7 of 12
            // bonuses.
            Assert.Equal("102", reward.levelNumberText.text);
            Assert.Equal(GameUtils.FormatScore(261814), reward.scoreText.text);
            Assert.Equal("7/12", reward.bonusCountText.text);
            // In the bonus variant the check image replaces the bonus count.
            var rewardBonus = Run<LevelCompletedPanel>("LevelEndRewardBonus");
            Assert.True(rewardBonus.bonusDoneCheckImage.enabled);
            Assert.False(rewardBonus.bonusCountText.gameObject.activeSelf);
            // The bonus-only variant hides the score panel and shows a 24-coin bonus reward.
            var bonusOnly = Run<LevelCompletedPanel>("LevelEndRewardBonusOnly");
            Assert.False(bonusOnly.scorePanel.gameObject.activeSelf);
            Assert.Equal(GameUtils.FormatRewardCoins(24), bonusOnly.rewardBonusText.text);
            Assert.Equal(GlobalManager.Localization.GetText("GameOverReasonExplosion"), Run<LevelGameOverPanel>("LevelEndGameOver").reasonText.text);
            Assert.Equal(first.levelNumber.ToString(), Run<LevelDetailDialog>("LevelDetail").levelNumberText.text);
            var detailBonusOnly = Run<LevelDetailDialog>("LevelDetailBonusOnly");
            // The bonus-only detail shows the sample text in place of a level number and hides the
            // stars.
            Assert.Equal("Ahoj", detailBonusOnly.levelNumberText.text);
            Assert.False(detailBonusOnly.starsPanel.gameObject.activeSelf);
            var noBonus = Run<LevelDetailDialog>("LevelDetailNoBonus");
            Assert.True(noBonus.starsPanel.gameObject.activeSelf);
            Assert.False(noBonus.bonusPanel.gameObject.activeSelf);
            Run<FacebookInviteDialog>("FacebookInvite");
            Run<SettingsDialog>("Settings");
            Run<ShopChooseItemDialog>("Shop");
            Run<AchievementsDialog>("Achievements");

            // Captures Console output to read what the panel writes for an unknown command. The
            // finally block restores the previous writer even if the command throws.
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                panel.TestCommand("NoSuchDialog");
                Host.Run(30);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("TestCommand: NoSuchDialog", log.ToString());
            // The unknown name opened nothing, and Run had already destroyed every earlier dialog,
            // so no popup remains.
            Assert.Empty(Object.FindObjectsOfType<PopupDialogBase>());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void KeypadKeysEnterModifiersAndShowNotifications()
        {
            Scenes.PlayLevel("001");
            Host.Run(10);
            var play = Scenes.Find<LevelPlayScript>();

            // Keypad 1 to 3 switch on mirror control, slow-down and turbo in turn, each checked
            // one frame after its key.
            Host.PressKey(KeyCode.Keypad1);
            Host.Step();
            Assert.True(play.GetIsModifierActive(typeof(ModifierMirrorControl)));
            Host.PressKey(KeyCode.Keypad2);
            Host.Step();
            Assert.True(play.GetIsModifierActive(typeof(ModifierSlowDown)));
            Host.PressKey(KeyCode.Keypad3);
            Host.Step();
            Assert.True(play.GetIsModifierActive(typeof(ModifierTurboSpeed)));

            // Keys 7 to 9 each show a notification. Keys and text keys are paired by index, and
            // the shown text is the localized string upper-cased, read from the last notification
            // FindObjectsOfType returns.
            var keys = new[] { KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9 };
            var texts = new[] { "NotiExcelentTiming", "NotiBonusCompleted", "NotiGreatAccuracy" };
            for (var i = 0; i < keys.Length; i++)
            {
                Host.PressKey(keys[i]);
                Host.Step();
                var shown = Object.FindObjectsOfType<GuiNotificationTextScript>().Last().GetComponentsInChildren<TextMesh>(true);
                Assert.Contains(shown, t => t.text == GlobalManager.Localization.GetText(texts[i]).ToUpper());
            }
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void HeatmapGroupsFragmentsByTypeAndColoursItemsByCount()
        {
            var data = new HeatmapVisualData();
            // The first three RollOut points lie within one unit of each other, and the fourth is
            // far away. The two Explosion points are also close together.
            data.AddFragment("RollOut", new Vector2(0, 10));
            data.AddFragment("RollOut", new Vector2(0, 10.5f));
            data.AddFragment("RollOut", new Vector2(0, 11));
            data.AddFragment("RollOut", new Vector2(3, 20));
            data.AddFragment("Explosion", new Vector2(1, 1));
            data.AddFragment("Explosion", new Vector2(1, 1.2f));

            // Called twice on the same data, yet the root still has exactly two groups, so the
            // second call adds no duplicates.
            HeatmapVisualScript.SetHeatmapToGameObject(data);
            HeatmapVisualScript.SetHeatmapToGameObject(data);

            var root = GameObject.Find("LevelHeatmap");
            Assert.Equal(new[] { "RollOut", "Explosion" }, ChildrenOf(root.transform).Select(c => c.name));
            var rollOut = root.transform.Find("RollOut").GetComponent<HeatmapVisualTypeGroupScript>();
            // maxCount is the largest item count in the group: 3, for the merged RollOut points.
            Assert.Equal(3, rollOut.maxCount);
            var items = rollOut.GetComponentsInChildren<HeatmapVisualItemScript>(true);
            // RollOut becomes two items: the three close points with count 3, and the point at (3,
            // 20) with count 1.
            Assert.Equal(new[] { 3, 1 }, items.Select(i => i.count));
            Assert.Equal(new Vector3(5.5f, 8.5f, 0), items[0].transform.position);
            Assert.Equal(-5, root.transform.Find("Explosion").GetComponentInChildren<HeatmapVisualItemScript>().transform.position.z);

            // Gizmos.drawn keeps one string per draw call, starting with the shape and ending with
            // the colour, so it is emptied before the heatmap items draw.
            Gizmos.drawn.Clear();
            foreach (var item in root.GetComponentsInChildren<HeatmapVisualItemScript>(true))
            {
                CallGizmos(item);
            }
            // ConvertTotalToRgb(max, count): 3 of 3 gives pure red, and 1 of 3 gives (0.5, 1, 0).
            var full = HeatmapVisualHelper.ConvertTotalToRgb(3, 3);
            var low = HeatmapVisualHelper.ConvertTotalToRgb(3, 1);
            Assert.Equal(new Color(1, 0, 0), full);
            Assert.Equal(new Color(0.5f, 1, 0), low);
            // Three draws in all. RollOut items draw cubes in their count colour at full alpha:
            // full for count 3, low for count 1. The Explosion item draws a sphere in the full
            // colour at alpha 0.6.
            Assert.StartsWith("Cube", Gizmos.drawn[0]);
            Assert.EndsWith(new Color(full.r, full.g, full.b, 1).ToString(), Gizmos.drawn[0]);
            Assert.EndsWith(new Color(low.r, low.g, low.b, 1).ToString(), Gizmos.drawn[1]);
            Assert.StartsWith("Sphere", Gizmos.drawn[2]);
            Assert.EndsWith(new Color(full.r, full.g, full.b, 0.6f).ToString(), Gizmos.drawn[2]);
            Assert.Equal(3, Gizmos.drawn.Count);
        }

        [Fact]
        public void EffectsListMakesASortedButtonPerEffectAndPlaysItAtTheStartPoint()
        {
            Scenes.Camera();
            // The effects are loaded in unsorted order, so the alphabetical sort shows in the row
            // order.
            var effects = new[] { "Explosion2", "Flash", "Explosion1" }.Select(n => Resources.Load<SpriteSheetMinimal>("Effects/" + n)).ToArray();
            var scene = new GameObject("EffectsTestList");
            // The object stays inactive while its fields are set, so the list component starts
            // only once startPoint and effects are assigned.
            scene.SetActive(false);
            var layout = new GameObject("List", typeof(RectTransform)).AddComponent<VerticalLayoutGroup>();
            layout.transform.SetParent(scene.transform, false);
            var start = new GameObject("StartPoint").transform;
            start.position = new Vector3(2, 3, 0);
            var list = scene.AddComponent<EffectsTestList>();
            list.startPoint = start;
            list.effects = effects;
            scene.SetActive(true);
            Host.Step();

            var rows = ChildrenOf(layout.transform);
            Assert.Equal(new[] { "Explosion1", "Explosion2", "Flash" }, rows.Select(r => r.name));
            Assert.Equal("Flash", rows[2].GetComponentInChildren<Text>().text);

            // Flash is played first and Explosion1 second. Flash lands on the start point while
            // Explosion1 lands one unit lower, so placement depends on the effect.
            rows[2].GetComponent<Button>().onClick.Invoke();
            rows[0].GetComponent<Button>().onClick.Invoke();
            var played = Object.FindObjectsOfType<SpriteSheetMinimal>();
            Assert.Equal(2, played.Length);
            Assert.Equal("Flash(Clone)", played[0].name);
            Assert.Equal(new Vector3(2, 3, 0), played[0].transform.position);
            Assert.Equal("Explosion1(Clone)", played[1].name);
            Assert.Equal(new Vector3(2, 2, 0), played[1].transform.position);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void FpsDisplayShowsTheFrameRateAfterTwoSeconds()
        {
            Scenes.PlayLevel("001");
            var fps = Scenes.Find<ShowFpsGuiScript>();
            Assert.NotNull(fps);
            // At 1/32 s per frame, 30 frames make about 0.94 s, short of the two seconds the
            // display waits, so no label is drawn yet. A further 100 frames bring the total to
            // 4.06 s, and the rate then reads 32 or 33.
            GUI.labels.Clear();
            Host.Run(30, 1f / 32);
            Assert.Empty(GUI.labels);
            Host.Run(100, 1f / 32);
            Assert.InRange(fps.lastFps, 32, 33);
            Assert.Equal("FPS: " + fps.lastFps, GUI.labels.Last());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void GizmosOfCellsLinksAndDecorationsDrawOnTheStandIn()
        {
            Scenes.PlayLevel("001");
            Host.Step();
            Gizmos.drawn.Clear();

            // Cells draw one sphere each, links one line and one cube each, and decorations one
            // cube each. The counts below check these totals over every object found.
            var cells = Object.FindObjectsOfType<CellTypeObject>();
            var links = Object.FindObjectsOfType<LinkTypeObject>();
            var decorations = Object.FindObjectsOfType<DecorationObject>();
            Assert.NotEmpty(cells);
            Assert.NotEmpty(links);
            Assert.NotEmpty(decorations);
            // The arrays are cast to Component so the three kinds can be joined into one sequence.
            foreach (var c in cells.Cast<Component>().Concat(links).Concat(decorations))
            {
                CallGizmos(c);
            }

            Assert.Equal(cells.Length, Gizmos.drawn.Count(d => d.StartsWith("Sphere")));
            Assert.Equal(links.Length, Gizmos.drawn.Count(d => d.StartsWith("Line")));
            Assert.Equal(links.Length + decorations.Length, Gizmos.drawn.Count(d => d.StartsWith("Cube")));
            Assert.Empty(Host.exceptions);
        }
    }
}
