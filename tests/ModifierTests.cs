/*
 * Checks play control modifiers, boosters, the bonus quest and play statistics. Playground writes
 * a small level file straight from cell types and positions. Play loads it and lets the cells
 * settle, and Move or MoveTo swipe and return the move recorded in playStats once the cursor has
 * arrived. Modifiers and their countdown rows are found in the scene by type, the booster menu
 * opens with a two-finger press, and Keypad3 enters the turbo modifier.
 */
using System;
using System.IO;
using System.Linq;
using Shared;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ModifierTests : EngineTest
    {
        static LevelPlayScript Lps => LevelPlayScript.instance;

        // Writes a level file of cells (type, x, y), the first one the start, joined by common links; it barely scrolls.
        static void Playground(string file, (CellType type, float x, float y)[] cells, params (int a, int b)[] links)
        {
            var root = new GameObject("Editor");
            // The level is built on a throwaway object, saved, then destroyed, so only the written
            // file remains.
            var pg = root.AddComponent<LevelPlaygroundScript>();
            pg.moveSpeed = 6;
            pg.scrollSpeed = 0.02f;
            var objects = cells.Select((c, i) =>
            {
                var cell = new GameObject("Cell" + i).AddComponent<CellObject>();
                // The component comes from the CellType value, and each cell is numbered by its
                // place in the array, so tuple indices are the cell indices used by links and
                // MoveTo.
                cell.gameObject.AddComponent(CellTypeUtils.GetCellClrType(c.type));
                cell.transform.SetParent(root.transform);
                cell.transform.position = new Vector3(c.x, c.y, 0);
                cell.objectIndexNumber = i;
                return cell;
            }).ToArray();
            pg.cellStart = objects[0];
            for (var i = 0; i < links.Length; i++)
            {
                var link = new GameObject("Link" + i).AddComponent<LinkObject>();
                link.gameObject.AddComponent<LinkCommon>();
                link.transform.SetParent(root.transform);
                link.objectIndexNumber = i;
                link.cellA = objects[links[i].a];
                link.cellB = objects[links[i].b];
            }
            var stream = new MemoryStream();
            pg.SaveToBson(new BsonWriter(stream));
            Object.DestroyImmediate(root);
            File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", file + ".bytes"), stream.ToArray());
        }

        // The cells take their wobbling places in the first frames.
        static void Play(string file)
        {
            Scenes.PlayLevel(file);
            Host.Run(30);
        }

        // A swipe from the cursor; returns the move once the cursor has arrived.
        static IMoveInfo Move(float x, float y)
        {
            Scenes.Swipe(Lps.activeCursorPosition, new Vector2(x, y));
            // A null activeCell marks a move in progress; the loop stops early on arrival or when
            // the game freezes.
            for (var i = 0; i < 120 && Lps.activeCell == null && !Lps.isFrozen; i++)
            {
                Host.Step();
            }
            return Lps.playStats.lastMove;
        }

        /// <summary>
        /// The vector from the cursor's cell to the given cell, which is the swipe aimed straight
        /// at it.
        /// </summary>
        static Vector3 To(int cell) => Lps.playground.FindCellObjectByIndexNumber(cell).transform.position - Lps.activeCell.transform.position;

        // A swipe toward a cell, turned by some degrees counterclockwise.
        static IMoveInfo MoveTo(int cell, float turn = 0)
        {
            // Turning the vector about the z axis makes a less precise swipe; 5 degrees gives an
            // accuracy of about 0.8 in the stats test.
            var along = Quaternion.Euler(0, 0, turn) * To(cell);
            return Move(along.x, along.y);
        }

        /// <summary>
        /// SingleOrDefault gives null when no such modifier is under the level script and throws
        /// when there are two.
        /// </summary>
        static T Modifier<T>() where T : PlayControlModifier => Lps.GetComponentsInChildren<T>(true).SingleOrDefault();

        static GuiNotificationModScript[] Rows<T>() where T : PlayControlModifier =>
            Object.FindObjectsOfType<GuiNotificationModScript>().Where(r => r.playControlModifier is T && !r.isDone).ToArray();

        static BoosterTriggerButton Booster(BoosterType booster) =>
            InstancesLevelPlay.instance.levelPlayCanvas.boosterTriggerButtons.Single(b => b.boosterType == booster);

        static void Key(KeyCode key)
        {
            Host.PressKey(key);
            Host.Step();
        }

        static void TwoFingerPress()
        {
            // Both buttons held at one point for 12 frames, then released, make the press that
            // opens the booster menu in the tests below.
            Host.SetMouse(new Vector3(100, 100, 0), true, true);
            Host.Run(12);
            Host.SetMouse(new Vector3(100, 100, 0), false, false);
            Host.Run(3);
        }

        [Fact]
        public void ModifierCellsChangeMovesAndShowTheirCountdown()
        {
            // Cells 0 to 5 climb in a line through turbo 1, slow-down 4 and mirror 5. From 5, one
            // link goes up-left to 6 and one up-right to 7.
            Playground("ModifierTests_Cells", new[]
            {
                (CellType.Common, 0f, 0f), (CellType.TurboSpeed, 0f, 1.5f), (CellType.Common, 0f, 3f), (CellType.Common, 0f, 4.5f),
                (CellType.SlowDown, 0f, 6f), (CellType.MirrorControl, 0f, 7.5f), (CellType.Common, -1.5f, 9f), (CellType.Common, 1.5f, 9f)
            }, (0, 1), (1, 2), (2, 3), (3, 4), (4, 5), (5, 6), (5, 7));
            Play("ModifierTests_Cells");

            Move(0, 1.5f);
            var turbo = Modifier<ModifierTurboSpeed>();
            Host.Run(120);
            Assert.Equal(5f, turbo.timeRest);
            // A boosted move runs at 12, twice the playground's moveSpeed of 6.
            Assert.Equal(12f, Move(0, 1.5f).speed);
            Host.Run(120);
            // The countdown row shows whole seconds in two digits.
            Assert.Equal("02", Rows<ModifierTurboSpeed>().Single().transform.Find("TextValueSec").GetComponent<TextMesh>().text);
            // Entering turbo again while it runs keeps the same modifier and one row, and restarts
            // its time near 5 s.
            Key(KeyCode.Keypad3);
            Assert.Same(turbo, Modifier<ModifierTurboSpeed>());
            Assert.InRange(turbo.timeRest, 4.9f, 5f);
            Assert.Single(Rows<ModifierTurboSpeed>());
            // 310 frames are over 5 s, so the countdown has run out, the row is gone, and moves go
            // back to 6.
            Host.Run(310);
            Assert.False(turbo.isActive);
            Assert.Empty(Rows<ModifierTurboSpeed>());
            Assert.Equal(6f, Move(0, 1.5f).speed);

            Key(KeyCode.Keypad3);
            Assert.Equal(12f, Move(0, 1.5f).speed);
            // A turbo move onto the slow-down cell ends turbo and starts slow-down, whose moves
            // run at 3, half of 6.
            Assert.False(turbo.isActive);
            Assert.Single(Rows<ModifierSlowDown>());
            Assert.Equal(3f, Move(0, 1.5f).speed);

            Assert.Single(Rows<ModifierMirrorControl>());
            Assert.NotNull(Scenes.Find<MirrorControlEffectPanel>());
            var mirrored = Move(1.5f, 1.5f);
            // With mirror control on, an up-right swipe ends on cell 6, up-left.
            Assert.Equal(6, mirrored.endCell.objectIndexNumber);
            Assert.Equal(PlayControlFlags.SlowDown | PlayControlFlags.MirrorControl, mirrored.controlFlags);
            // The mirror-proof booster switches mirror control off at once, and its screen effect
            // goes with it.
            Lps.EnterPlayControlModifier(Resources.Load<ModifierBoosterMirrorProof>("LevelPlay/Modifiers/BoosterMirrorProof"));
            Assert.False(Lps.GetIsModifierActive(typeof(ModifierMirrorControl)));
            // Swipes now go where they point: down-right back to 5, then up-right to 7.
            Assert.Equal(5, Move(1.5f, -1.5f).endCell.objectIndexNumber);
            Assert.Null(Scenes.Find<MirrorControlEffectPanel>());
            Assert.Equal(7, Move(1.5f, 1.5f).endCell.objectIndexNumber);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void BoosterMenuSpendsAShieldThatHoldsOffAMineWhileItLasts()
        {
            Playground("ModifierTests_Mine", new[] { (CellType.Common, 0f, 0f), (CellType.BlinkMine, 0f, 1.5f), (CellType.Common, 0f, 3f) }, (0, 1), (1, 2));
            Play("ModifierTests_Mine");
            SetBalance(StoreAssets.BOOSTER_SHIELD_ITEM_ID, 1);
            SetBalance(StoreAssets.BOOSTER_MIRROR_PROOF_ITEM_ID, 0);

            TwoFingerPress();
            Assert.True(Scenes.Find<LevelPlayCanvas>().panelBoosterSelectMenu.gameObject.activeInHierarchy);
            Assert.True(Lps.isPaused);
            Assert.Equal(0f, Time.timeScale);
            var proof = Booster(BoosterType.MirrorProof);
            // A booster with a balance of 0 has its button disabled, shows 0, and does nothing
            // when used.
            Assert.False(proof.GetComponent<Button>().interactable);
            Assert.Equal("0", proof.countText.text);
            proof.CmdUseBooster();
            Assert.False(Lps.GetIsModifierActive(typeof(ModifierBoosterMirrorProof)));

            Booster(BoosterType.Shield).GetComponent<Button>().onClick.Invoke();
            Assert.True(Lps.GetIsModifierActive(typeof(ModifierBoosterShield)));
            // Using the shield spends the one item, closes the menu canvas, unpauses, and records
            // the action in playStats.
            Assert.Equal(0, StoreInventory.GetItemBalance(StoreAssets.BOOSTER_SHIELD_ITEM_ID));
            Assert.Null(Scenes.Find<LevelPlayCanvas>());
            Assert.False(Lps.isPaused);
            Assert.Equal(1, Lps.playStats.GetActionCountStartWithSum("Booster:Shield"));

            Move(0, 1.5f);
            // With the cursor on the mine, the shield still holds after 8 s; by 24 s it has run
            // out and the mine explodes.
            Host.Run(60 * 8);
            Assert.False(Lps.isFrozen);
            Host.Run(60 * 16);
            Assert.True(Lps.isFrozen);
            Assert.Equal(GameEndReason.Explosion, Lps.gameEndReason);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ThreePreciseSwipesInARowEarnGreatAccuracyPoints()
        {
            Play("002");
            MoveTo(2);
            MoveTo(3);
            var score = Lps.score;
            // The score is read right after the swipe to 4, before the cursor arrives, so only the
            // 300 accuracy points are in it and not the link's points.
            Scenes.Swipe(Lps.activeCursorPosition, To(4));

            Assert.Equal(score + 300, Lps.score);
            // Both sides are compared upper-cased, so the letter case of the shown text does not
            // matter.
            var text = GlobalManager.Localization.GetText("NotiGreatAccuracy").ToUpperInvariant();
            Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text.ToUpperInvariant() == text);
            Assert.Equal(1, Lps.playStats.GetActionCountStartWithSum("GreatAccuracy"));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void BonusQuestCountsFirstDiamondVisitsOnTheStatusPanel()
        {
            Play("002");
            var panel = Scenes.Find<StatusInfoPanel>();
            // Level 002 wants five diamonds, and the panel counts down the ones still missing.
            Assert.Equal("5", panel.bonusCountText.text);

            MoveTo(2);
            Assert.Equal("4", panel.bonusCountText.text);
            MoveTo(3);
            MoveTo(2);
            MoveTo(3);
            Assert.Equal("4", panel.bonusCountText.text);
            foreach (var cell in new[] { 4, 5, 6, 7, 8, 9 })
            {
                MoveTo(cell);
            }
            // Diamonds 5, 7 and 8 on the way bring the count to 1; cell 10 is the last one.
            Assert.Equal("1", panel.bonusCountText.text);
            Assert.False(Lps.levelBonusCompleted);
            MoveTo(10);
            Assert.True(Lps.levelBonusCompleted);
            // A completed bonus swaps the count for a check mark.
            Assert.True(panel.bonusDoneCheckImage.enabled);
            Assert.False(panel.bonusCountText.gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ActiveBoosterKeepsItsStepsFromTheBonusQuest()
        {
            Playground("ModifierTests_Mirrors", new[]
            {
                (CellType.Common, 0f, 0f), (CellType.MirrorControl, 0f, 1.5f), (CellType.Common, 0f, 3f), (CellType.MirrorControl, 0f, 4.5f), (CellType.Common, 0f, 6f)
            }, (0, 1), (1, 2), (2, 3), (3, 4));
            // A level chosen through LevelLoadingStaticData carries its bonus: one mirror cell to
            // enter.
            LevelLoadingStaticData.loadLevel = new ProgressPathLevel { levelNumber = 9, levelFile = "ModifierTests_Mirrors", levelBonusType = LevelBonusType.Mirror, levelBonusCount = 1 };
            Scenes.Load("LevelPlay");
            var panel = Scenes.Find<StatusInfoPanel>();

            Lps.EnterPlayControlModifier(Resources.Load<ModifierBoosterMirrorProof>("LevelPlay/Modifiers/BoosterMirrorProof"));
            Move(0, 1.5f);
            // Entering the first mirror cell under the mirror-proof booster leaves the count at 1.
            Assert.Equal("1", panel.bonusCountText.text);
            Move(0, 1.5f);
            // 11 s let the booster run out, so the second mirror cell both turns mirror control on
            // and completes the bonus.
            Host.Run(60 * 11);
            Move(0, 1.5f);
            Assert.True(Lps.GetIsModifierActive(typeof(ModifierMirrorControl)));
            Assert.True(Lps.levelBonusCompleted);
            Assert.True(panel.bonusDoneCheckImage.enabled);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void StatsDataReportsMovesAccuracyAndVisitedCells()
        {
            Play("002");
            Assert.Equal(0.0, (double)Lps.playStats.GetStatsData()["avgPlayerAccuracy"]);
            var moves = new[] { MoveTo(2), MoveTo(3, 5), MoveTo(2) };
            // A swipe 5 degrees off the line scores about 0.8.
            Assert.InRange(moves[1].accuracy, 0.75f, 0.85f);

            var stats = Lps.playStats.GetStatsData();
            Assert.Equal(3, (int)stats["movesPlayerCount"]);
            Assert.Equal(moves.Average(m => m.accuracy), (double)stats["avgPlayerAccuracy"], 5);
            // cellEnters counts every entry and cellVisited counts each cell once, so diamond 2
            // entered twice shows 2 and 1.
            Assert.Equal(2, (int)stats["cellEnters"]["Diamond"]);
            Assert.Equal(1, (int)stats["cellVisited"]["Diamond"]);
            Assert.Equal(1, (int)stats["cellVisited"]["Common"]);
            Assert.Equal("Diamond", (string)stats["levelBonus"]["levelBonusType"]);
            // The bonus counter holds the diamonds still missing, 4 of 5.
            Assert.Equal(4, (int)stats["levelBonus"]["counter"]);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void BoosterMenuStopsCountdownsAndTimeAnomalyHalvesTheScroll()
        {
            Play("002");
            SetBalance(StoreAssets.BOOSTER_TIME_ANOMALY_ITEM_ID, 1);
            MoveTo(2);
            MoveTo(3);
            // Turbo is started so there is a countdown for the open menu to stop.
            Key(KeyCode.Keypad3);
            TwoFingerPress();
            var turbo = Modifier<ModifierTurboSpeed>();
            var rest = turbo.timeRest;
            var camera = Lps.paralaxCameraPosition;
            Host.Run(120);
            // Two seconds in the open booster menu change neither turbo's time nor the view.
            Assert.Equal(rest, turbo.timeRest);
            Assert.Equal(camera, Lps.paralaxCameraPosition);
            Key(KeyCode.Escape);
            Assert.False(Lps.isPaused);

            TwoFingerPress();
            Booster(BoosterType.TimeAnomaly).CmdUseBooster();
            camera = Lps.paralaxCameraPosition;
            Host.Run(60);
            // The time anomaly halves level 002's scroll of 0.35 per second, giving 0.175 in one
            // second.
            Assert.Equal(0.35f * 0.5f, Lps.paralaxCameraPosition - camera, 3);
            Host.Run(60 * 10);
            // The anomaly is over within ten seconds, and the scroll is back to 0.35.
            Assert.False(Lps.GetIsModifierActive(typeof(ModifierBoosterTimeAnomaly)));
            camera = Lps.paralaxCameraPosition;
            Host.Run(60);
            Assert.Equal(0.35f, Lps.paralaxCameraPosition - camera, 3);
            Assert.Empty(Host.exceptions);
        }
    }
}
