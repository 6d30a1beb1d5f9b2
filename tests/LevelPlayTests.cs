/*
 * Plays levels frame by frame through the Scenes and Host helpers and checks movement, scoring,
 * cell and link rules, scrolling, game end, saving and skin effects. Levels come either from the
 * shipped level files or from playgrounds built with AddCell and AddLink. PlayBuiltLevel saves
 * such a playground into the build's Resources, plays it, and deletes the file again. Walk turns
 * cell indices into swipes and waits for each arrival. Most checks read the static
 * LevelPlayScript.instance, which is replaced whenever a level scene loads, and every test ends by
 * asserting that the engine logged no exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelPlayTests : EngineTest
    {
        /// <summary>
        /// Read on every use, so after a scene reload it returns the new script and not the one
        /// from the previous play.
        /// </summary>
        static LevelPlayScript Lps => LevelPlayScript.instance;

        /// <summary>
        /// Looks a cell up by its objectIndexNumber, the number a level file stores as
        /// "idx.number".
        /// </summary>
        static CellObject Cell(int index) => Lps.playground.FindCellObjectByIndexNumber(index);

        /// <summary>
        /// A null activeCell means the cursor is between cells. A frozen game also ends the wait,
        /// since the cursor may never arrive. 120 frames are two seconds at the 60 frames per
        /// second the pause test measures.
        /// </summary>
        static void Arrive() => RunUntil(() => Lps.activeCell != null || Lps.isFrozen, 120);

        // Swipes from the cursor towards each cell in turn, each time waiting until the cursor stands on a cell.
        static void Walk(params int[] path)
        {
            foreach (var index in path)
            {
                // Waiting first makes sure activeCell is set before its position is read for the
                // swipe.
                Arrive();
                // The swipe follows the line between the two cells' centres, so it points exactly
                // along the link to the target.
                Scenes.Swipe(Lps.activeCursorPosition, Cell(index).tr.position - Lps.activeCell.tr.position);
                Arrive();
            }
        }

        static void RunUntil(Func<bool> done, int maxFrames)
        {
            // The condition is checked before each frame, so nothing is stepped when it already
            // holds. Running out of frames does not fail; callers assert afterwards.
            for (var i = 0; i < maxFrames && !done(); i++)
            {
                Host.Step();
            }
        }

        static void WithoutAds(Action body)
        {
            // The item is held only while body runs. The finally block takes it back even when an
            // assertion inside throws, so later tests start with the same balance.
            StoreInventory.GiveItem(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
            try
            {
                body();
            }
            finally
            {
                StoreInventory.TakeItem(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
            }
        }

        static List<BsonObject> Docs(byte[] bytes, string objectType = null)
        {
            var reader = new BsonReader(new MemoryStream(bytes));
            var docs = new List<BsonObject>();
            // A level file is a run of documents ending with the one whose objectType is
            // "levelEnd"; the do-while decodes that one too before stopping.
            do
            {
                docs.Add(reader.DecodeDocument());
            } while ((string)docs.Last()["objectType"] != "levelEnd");
            // A null objectType keeps every document, the levelEnd one included. Otherwise only
            // documents of that type remain, in file order.
            return docs.Where(d => objectType == null || (string)d["objectType"] == objectType).ToList();
        }

        // A document as text, its keys in order, numbers with two decimals.
        static string Text(BsonValue value)
        {
            switch (value.valueType)
            {
                case BsonValue.ValueType.Object:
                    var doc = (BsonObject)value;
                    // Keys are sorted so that two documents holding the same values in another
                    // order print alike; nested objects print recursively.
                    return "{" + string.Join(", ", doc.keys.OrderBy(k => k).Select(k => k + ": " + Text(doc[k]))) + "}";
                case BsonValue.ValueType.Vector2:
                case BsonValue.ValueType.Vector3:
                    // Both vector kinds print through vector3Value, with the kind name in front,
                    // so a Vector2 and a Vector3 of equal coordinates still differ.
                    return value.valueType + value.vector3Value.ToString();
                case BsonValue.ValueType.Float:
                    // Two decimals in the invariant culture hide float noise after a save and
                    // load, so 0.25 prints as "0.25f" either way.
                    return value.floatValue.ToString("0.00f", System.Globalization.CultureInfo.InvariantCulture);
                case BsonValue.ValueType.Boolean:
                    // Booleans need their own case because stringValue throws for them.
                    return value.boolValue.ToString();
                default:
                    // Other kinds print as their kind name and text, so the int 5 and the string
                    // "5" stay apart.
                    return value.valueType + " " + value.stringValue;
            }
        }

        static LevelPlaygroundScript NewPlayground(float scrollSpeed)
        {
            var playground = new GameObject().AddComponent<LevelPlaygroundScript>();
            playground.scrollSpeed = scrollSpeed;
            return playground;
        }

        static T AddCell<T>(LevelPlaygroundScript playground, float x, float y, Action<T> set = null) where T : CellTypeObject
        {
            var go = new GameObject();
            go.transform.SetParent(playground.transform);
            go.transform.position = new Vector3(x, y, 0);
            // The count already includes the new CellObject, so subtracting one numbers cells 0,
            // 1, 2 in the order they are added; the third AddCell call gets index 2.
            go.AddComponent<CellObject>().objectIndexNumber = playground.GetComponentsInChildren<CellObject>(true).Length - 1;
            var cell = go.AddComponent<T>();
            // The callback runs after the cell type component exists, so the fields it sets are
            // saved with the level.
            set?.Invoke(cell);
            return cell;
        }

        static void AddLink<T>(Component a, Component b) where T : LinkTypeObject
        {
            var link = new GameObject().AddComponent<LinkObject>();
            // The link goes under the playground holding cell a and is numbered like cells, from
            // the links already there.
            link.transform.SetParent(a.transform.parent);
            link.objectIndexNumber = a.transform.parent.GetComponentsInChildren<LinkObject>(true).Length - 1;
            // a becomes cellA and b becomes cellB. For one-way links this order sets the
            // direction, which the reachability check reads as IsOpen(true) from A to B.
            link.cellA = a.GetComponent<CellObject>();
            link.cellB = b.GetComponent<CellObject>();
            link.gameObject.AddComponent<T>();
        }

        // Saves the playground with SaveToBson as a level file of the build's Resources and plays that level.
        static byte[] PlayBuiltLevel(string name, LevelPlaygroundScript playground)
        {
            var stream = new MemoryStream();
            playground.SaveToBson(new BsonWriter(stream));
            UnityEngine.Object.DestroyImmediate(playground.gameObject);
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", name + ".bytes");
            File.WriteAllBytes(file, stream.ToArray());
            Scenes.PlayLevel(name);
            // The level is already loaded by then, so deleting the file leaves no test level in
            // Resources for later tests.
            File.Delete(file);
            return stream.ToArray();
        }

        [Fact]
        public void TheLevelLoadsFromItsFileWithTheCursorOnTheStartCell()
        {
            Scenes.PlayLevel("002");

            var file = Resources.Load<TextAsset>("Levels/002").bytes;
            var links = Lps.playground.GetComponentsInChildren<LinkObject>(true);
            // Every cell and link document of the file becomes one object in the playground,
            // inactive ones counted.
            Assert.Equal(Docs(file, "cell").Count, Lps.playground.cells.Count());
            Assert.Equal(Docs(file, "link").Count, links.Length);
            foreach (var doc in Docs(file, "cell"))
            {
                var cell = Cell((int)doc["idx.number"]);
                Assert.Equal((CellType)(int)doc["type"], cell.cellTypeObject.cellType);
                // Positions are compared within 0.15 because cells move a little around their
                // places while the level plays.
                Assert.True(Vector2.Distance((Vector3)doc["position"], cell.tr.position) < 0.15f);
            }
            foreach (var doc in Docs(file, "link"))
            {
                var link = links.Single(l => l.objectIndexNumber == (int)doc["idx.number"]);
                Assert.Equal((LinkType)(int)doc["type"], link.linkTypeObject.linkType);
                Assert.Same(Cell((int)doc["cellA"]), link.cellA);
                Assert.Same(Cell((int)doc["cellB"]), link.cellB);
            }
            var start = Cell((int)Docs(file, "levelInfo")[0]["cellStart"]);
            Assert.Same(start, Lps.activeCell);
            // paralaxCameraPosition is the bottom of the view and sceneWindowSize.y its height, so
            // the start cell must be on screen.
            Assert.InRange(start.tr.position.y, Lps.paralaxCameraPosition, Lps.paralaxCameraPosition + Lps.sceneWindowSize.y);

            // Every level of the map loads, and its LevelEnd cell can be reached from the start cell.
            foreach (var level in Scenes.progressPathData.levels)
            {
                Scenes.PlayLevel(level.levelFile);
                // This is a flood fill from the start cell. Each pass adds the far end of every
                // open link leaving a reached cell, and the loop stops once a pass adds nothing.
                var reached = new HashSet<CellObject> { Lps.activeCell };
                var grew = true;
                while (grew)
                {
                    grew = false;
                    foreach (var link in Lps.playground.GetComponentsInChildren<LinkObject>(true))
                    {
                        // The && chain short-circuits, and HashSet.Add returns false for a cell
                        // already in the set, so grew turns true only when a new cell is added.
                        grew |= reached.Contains(link.cellA) && link.linkTypeObject.IsOpen(true) && reached.Add(link.cellB);
                        grew |= reached.Contains(link.cellB) && link.linkTypeObject.IsOpen(false) && reached.Add(link.cellA);
                    }
                }
                Assert.Contains(reached, c => c.cellTypeObject.cellType == CellType.LevelEnd);
            }
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void SwipesMoveAlongOpenLinksOnly()
        {
            // Level 005: from cell 1 links go up-left and up-right; link 8 goes one way, from cell 6 to cell 7.
            Scenes.PlayLevel("005");
            // No link leaves cell 1 to the right, so a sideways swipe leaves the cursor where it
            // is and starts no move.
            Scenes.Swipe(Lps.activeCursorPosition, new Vector2(1.5f, 0));
            Assert.Same(Cell(1), Lps.activeCell);
            Assert.Null(Lps.activeCursorMoveInfo);
            Scenes.Swipe(Lps.activeCursorPosition, Cell(3).tr.position - Cell(1).tr.position);
            // This is read straight after the swipe, before the cursor arrives: a started move
            // already names its end cell.
            Assert.Same(Cell(3), Lps.activeCursorMoveInfo.endCell);
            Walk(4, 6, 7);
            Assert.Same(Cell(7), Lps.activeCell);
            // The swipe back along the one-way link 8 is refused, and the cursor stays on 7.
            Walk(6);
            Assert.Same(Cell(7), Lps.activeCell);
            Walk(5);
            Assert.Same(Cell(5), Lps.activeCell);

            // Level 007: link 6 from cell 6 to cell 7 takes one move.
            Scenes.PlayLevel("007");
            // Once the cursor has crossed link 6, the way back is gone, and the last swipe leaves
            // it on 7.
            Walk(2, 6, 7, 6);
            Assert.Same(Cell(7), Lps.activeCell);
            Host.Run(30);
            Assert.False(Lps.playground.GetComponentsInChildren<LinkOneMove>(true).Single().gameObject.activeSelf);
            Walk(8);
            Assert.Same(Cell(8), Lps.activeCell);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void MovesAndRewardsAddScoreAndStarsFollowTheLimits()
        {
            // Level 002: stars at 2200, 4000 and 5800; cells 2, 5, 7 and 8 are diamonds. A first pass over a
            // link earns 100, a diamond 1000 once, and three accurate moves in a row 300.
            Scenes.PlayLevel("002");
            Walk(2);
            // 100 for the new link plus 1000 for diamond 2.
            Assert.Equal(1100, Lps.score);
            Host.Run(40);
            Walk(1, 2);
            Assert.Equal(1100, Lps.score);
            Host.Run(40);
            Walk(3, 4);
            Assert.Equal(1300, Lps.score);
            Assert.Equal(0, Lps.starsCount);
            Walk(5);
            // 1300, plus 100 for the link, 1000 for diamond 5 and 300 for the moves to 3, 4 and 5
            // in a row, gives 2700, past the first star at 2200.
            Assert.Equal(2700, Lps.score);
            Assert.Equal(1, Lps.starsCount);
            Walk(6, 7);
            // Two new links and diamond 7 add 1200, still short of the second star at 4000.
            Assert.Equal(3900, Lps.score);
            Assert.Equal(1, Lps.starsCount);
            Walk(8);
            Assert.Equal(5000, Lps.score);
            Assert.Equal(2, Lps.starsCount);
            // The counter counts down the diamonds still wanted; with diamonds 2, 5, 7 and 8
            // taken, one is left.
            Assert.Equal(1, Lps.levelBonusCounter);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CellRulesMoveTheCursorAsTheirFilesSay()
        {
            var playground = NewPlayground(-1);
            // Cells get indices in call order: start 0, symbolSwitch 1, gate 2, teleportA 3,
            // teleportB 4, router 5, upLeft 6, upRight 7, bounce 8, routerRight 9, and the two
            // plain cells added inside the last links 10 and 11.
            var start = AddCell<CellCommon>(playground, 0, 0);
            var symbolSwitch = AddCell<CellSymbolSwitch>(playground, -1.5f, 1.2f, c => c.symbol = CellSymbolType.Planet);
            var gate = AddCell<CellSymbolGate>(playground, 1.5f, 1.2f, c => c.symbol = CellSymbolType.Planet);
            var teleportA = AddCell<CellTeleport>(playground, 1.5f, 2.7f);
            var teleportB = AddCell<CellTeleport>(playground, -1.5f, 2.7f);
            var router = AddCell<CellRouter>(playground, -1.5f, 4.2f, c =>
            {
                c.startRouterStartOutputDirection = CellRouterStartOutputDirection.Down;
                c.timing = CellRouterTimingType.Slow;
            });
            var upLeft = AddCell<CellCommon>(playground, -2.5f, 5.2f);
            var upRight = AddCell<CellCommon>(playground, -0.5f, 5.2f);
            var bounce = AddCell<CellBounceBack>(playground, 0, 1.5f, c => c.syncTimeShift = -0.75f);
            var routerRight = AddCell<CellRouter>(playground, -0.5f, 6.7f, c =>
            {
                c.startRouterStartOutputDirection = CellRouterStartOutputDirection.Right;
                c.timing = CellRouterTimingType.Slow;
            });
            AddLink<LinkCommon>(start, symbolSwitch);
            AddLink<LinkCommon>(start, gate);
            AddLink<LinkCommon>(start, bounce);
            AddLink<LinkCommon>(gate, teleportA);
            AddLink<LinkOneDirection>(teleportB, router);
            AddLink<LinkCommon>(router, upLeft);
            AddLink<LinkCommon>(router, upRight);
            AddLink<LinkCommon>(upRight, routerRight);
            AddLink<LinkCommon>(routerRight, AddCell<CellCommon>(playground, -2f, 6.7f));
            AddLink<LinkCommon>(routerRight, AddCell<CellCommon>(playground, 1f, 6.7f));
            PlayBuiltLevel("TestCellRules", playground);
            var entered = new List<int>();
            // Logs the cell under the cursor each time a move ends, bounces included, so the order
            // of entered cells can be checked.
            Lps.MoveEnd += () => entered.Add(Lps.activeCell.objectIndexNumber);

            // The bounce-back cell is off at the start and on while the level time modulo 4 is from 1 to 3.
            Walk(8);
            Host.Run(5);
            Assert.Same(Cell(8), Lps.activeCell);
            Walk(0);
            // Waits until the bounce-back cell is on; 240 frames cover a whole 4 s cycle.
            RunUntil(() => Mathf.Repeat(Time.timeSinceLevelLoad, 4) > 1.2f, 240);
            Walk(8);
            // The second visit to cell 8 enters it and is thrown back to 0.
            Assert.Equal(new[] { 8, 0, 8, 0 }, entered);

            Walk(2);
            // Without a Planet symbol, the gate sends the cursor back to the start, so the log
            // shows 2 and then 0.
            Assert.Same(Cell(0), Lps.activeCell);
            Walk(1);
            Assert.Equal(1, Lps.SymbolsCount(CellSymbolType.Planet));
            Walk(0, 2);
            Host.Run(5);
            Assert.Same(Cell(2), Lps.activeCell);
            Assert.Equal(new[] { 2, 0, 1, 0, 2 }, entered.Skip(4));

            Walk(3);
            Assert.True(Lps.teleportIsActive);
            // While a teleport is active, a tap on the other teleport moves the cursor there
            // without any link.
            Scenes.Swipe(Cell(4).tr.position, Vector2.zero);
            Assert.Same(Cell(4), Lps.activeCell);
            Assert.Null(Lps.lastLink);

            // The router points down at the start of each 6 s round and turns left at 60 degrees a second:
            // early in a round the cursor goes on up-right.
            RunUntil(() => Mathf.Repeat(Time.timeSinceLevelLoad, 6) < 1f, 400);
            Walk(5);
            Assert.Equal(new[] { 5, 7 }, entered.Skip(entered.Count - 2));
            // A router that starts pointing right sends the cursor on to the right early in a round.
            RunUntil(() => Mathf.Repeat(Time.timeSinceLevelLoad, 6) < 1f, 400);
            Walk(9);
            // Cell 11 lies right of routerRight and cell 10 left of it, so 9 followed by 11 shows
            // the rightward exit.
            Assert.Equal(new[] { 9, 11 }, entered.Skip(entered.Count - 2));
            Assert.False(Lps.isFrozen);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ABlinkMineTurningActiveUnderTheCursorEndsTheGameAndTryAgainReplays()
        {
            var playground = NewPlayground(-1);
            // The mine is off for the first 1.2 s of the level, then on for 1.5 s.
            AddLink<LinkCommon>(AddCell<CellCommon>(playground, 0, 0), AddCell<CellBlinkMine>(playground, 0, 1.5f, c => c.syncTimeShift = -0.6f));
            PlayBuiltLevel("TestBlinkMine", playground);
            WithoutAds(() =>
            {
                Walk(1);
                Assert.Same(Cell(1), Lps.activeCell);
                Assert.False(Lps.isFrozen);
                // 90 frames are 1.5 s, enough for the mine to switch on under the cursor.
                RunUntil(() => Lps.isFrozen, 90);
                Assert.Equal(GameEndReason.Explosion, Lps.gameEndReason);

                // The game-over panel opens some frames after the game ends, so the test waits
                // before looking for it.
                Host.Run(100);
                var panel = Scenes.Find<LevelGameOverPanel>();
                Assert.Equal(GlobalManager.Localization.GetText("GameOverReasonExplosion"), panel.reasonText.text);
                var played = Lps;
                panel.CmdTryAgain();
                Host.Run(2);
                Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
                // Try again loads the level scene afresh: a new script, not frozen, with the
                // cursor back on the start cell.
                Assert.NotSame(played, Lps);
                Assert.False(Lps.isFrozen);
                Assert.Same(Cell(0), Lps.activeCell);
            });
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheViewScrollsAndACursorLeftBehindRollsOut()
        {
            // Level 001: scroll speed 0.3, cells 1 to 9 in a chain up to y 13.
            WithoutAds(() =>
            {
                Scenes.PlayLevel("001");
                var bottom = Lps.paralaxCameraPosition;
                Host.Run(60);
                // 60 frames are one second, so the view bottom rises by the level's scroll speed
                // of 0.3.
                Assert.Equal(0.3f, Lps.paralaxCameraPosition - bottom, 2);
                // The camera sits half a view height above the view bottom, centred in the view.
                Assert.Equal(Lps.paralaxCameraPosition + Lps.sceneWindowSize.y / 2, Camera.main.transform.position.y, 3);
                // Cells outside the view are kept inactive: cell 9 at the top until the cursor
                // climbs, and cell 1 once the view has passed it.
                Assert.False(Cell(9).gameObject.activeSelf);
                Walk(2, 3, 4, 5, 6, 7, 8);
                Assert.True(Cell(9).gameObject.activeSelf);
                Assert.True(Cell(1).gameObject.activeSelf);
                RunUntil(() => !Cell(1).gameObject.activeSelf, 400);
                Assert.False(Cell(1).gameObject.activeSelf);
                Assert.False(Lps.isFrozen);

                // With the cursor left on cell 8, the view keeps scrolling until the cursor falls
                // below its bottom.
                RunUntil(() => Lps.isFrozen, 1500);
                Assert.Equal(GameEndReason.RollOut, Lps.gameEndReason);
                Assert.True(Lps.paralaxCameraPosition > Lps.gameEndActivePointPosition.y);
                Assert.Equal(1, PlayerProgressData.FindLevelInfo("001").playedCountFail);

                Host.Run(100);
                var panel = Scenes.Find<LevelGameOverPanel>();
                Assert.Equal(GlobalManager.Localization.GetText("GameOverReasonRollOut"), panel.reasonText.text);
                panel.CmdMainMenu();
                Host.Run(2);
                Assert.Equal("ProgressPath", SceneManager.GetActiveScene().name);
                Assert.Equal(MainSceneStartType.SelectedLevel, LevelLoadingStaticData.mainSceneStartType);
                // The map is asked to open on the selected level, whose id is "1" while its file
                // is "001".
                Assert.Equal("1", LevelLoadingStaticData.mainStartInSelectedLevelId);
            });
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ALevelLoadedAgainAfterScrollingHidesTheCellsLeftBelow()
        {
            Scenes.PlayLevel("001");
            Walk(2, 3, 4, 5, 6, 7, 8);
            RunUntil(() => !Cell(1).gameObject.activeSelf, 400);
            // Clears the level and loads its file again into the same playground after the view
            // has scrolled.
            Lps.playground.ClearLevel();
            var loading = Lps.playground.LoadFromBson(new BsonReader(new MemoryStream(Resources.Load<TextAsset>("Levels/001").bytes)), false);
            // LoadFromBson returns an enumerator; stepping it to the end here loads the whole
            // level at once.
            while (loading.MoveNext())
            {
            }
            Host.Run(2);
            Assert.False(Cell(1).gameObject.activeSelf);
            Assert.True(Cell(9).gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void EnteringTheLevelEndCompletesTheLevelAndContinueGoesToTheMap()
        {
            // Level 001: eight links to the end, stars at 200, 400 and 600 points worth 10, 20 and 30 coins.
            var coins = StoreInventory.GetItemBalance(StoreAssets.CALNEREX_CURRENCY_ITEM_ID);
            WithoutAds(() =>
            {
                Scenes.PlayLevel("001");
                // Entering the LevelEnd cell 9 ends the game at once with success.
                Walk(2, 3, 4, 5, 6, 7, 8, 9);
                Assert.True(Lps.isFrozen);
                Assert.Equal(GameEndReason.Success, Lps.gameEndReason);
                var info = PlayerProgressData.FindLevelInfo("001");
                Assert.Equal(1, info.playedCountSuccess);
                Assert.Equal(3, info.starsCount);
                // The level's progress holds one success, all three stars, and the final score as
                // the best one.
                Assert.Equal(Lps.score, info.maxScore);
                Assert.Equal(coins + 60, StoreInventory.GetItemBalance(StoreAssets.CALNEREX_CURRENCY_ITEM_ID));

                Host.Run(70);
                var panel = Scenes.Find<LevelCompletedPanel>();
                Assert.Equal(GameUtils.FormatScore(Lps.score), panel.scoreText.text);
                panel.CmdContinue();
                Host.Run(30);
                // A tester build asks for the level's ranking before the map.
                Scenes.Find<LevelRankingDialogTags>().CmdSend();
                Host.Run(30);
                Assert.Equal("ProgressPath", SceneManager.GetActiveScene().name);
                Assert.Equal(MainSceneStartType.SelectedLevelOrNextIfNotPlayedYet, LevelLoadingStaticData.mainSceneStartType);
                Assert.Equal("1", LevelLoadingStaticData.mainStartInSelectedLevelId);
            });
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ABonusLevelEndsInGameOverWithoutItsBonus()
        {
            // Level 003 is the bonus level "Diamonds": 8 diamonds wanted, this path takes 5.
            Scenes.PlayLevel("003");
            Walk(2, 4, 5, 7, 8, 10, 11, 13, 14);
            Assert.Equal(GameEndReason.BonusNotCompleted, Lps.gameEndReason);
            // Three of the eight diamonds are still missing after five.
            Assert.Equal(3, Lps.levelBonusCounter);
            var info = PlayerProgressData.FindLevelInfo("003");
            Assert.Equal(0, info.playedCountSuccess);
            Assert.Equal(1, info.playedCountFail);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ASavedLevelLoadsBackWithTheSameContent()
        {
            // The playground, cells, links and a decoration get varied settings so the round trip
            // covers many saved fields.
            var playground = NewPlayground(1.5f);
            playground.moveSpeed = 5;
            playground.scoreLimitStar3 = 900;
            var start = AddCell<CellCommon>(playground, 0, 0, c => c.GetComponent<CellObject>().sizeType = 2);
            var mine = AddCell<CellBlinkMine>(playground, 1.2f, 1.5f, c =>
            {
                c.timing = CellBlinkMineTimingType.Quick;
                c.syncTimeShift = 0.25f;
            });
            var router = AddCell<CellRouter>(playground, 0, 3, c =>
            {
                c.startRouterStartOutputDirection = CellRouterStartOutputDirection.Left;
                c.reverse = true;
            });
            var gate = AddCell<CellSymbolGate>(playground, -1.2f, 1.5f, c => c.symbolCountRequired = 2);
            var end = AddCell<CellLevelEnd>(playground, 0, 4.5f, c => c.skewRotation = 20);
            playground.cellStart = start.GetComponent<CellObject>();
            AddLink<LinkCommon>(start, mine);
            AddLink<LinkOneDirection>(start, gate);
            AddLink<LinkOneMove>(mine, router);
            AddLink<LinkTimedDestroy>(gate, router);
            AddLink<LinkCommon>(router, end);
            var decoration = new GameObject().AddComponent<DecorationObject>();
            decoration.transform.SetParent(playground.transform);
            decoration.decorationType = DecorationType.Asteroid3;
            decoration.layer = DecorationLayer.Front;
            decoration.fallMove = new Vector2(0.3f, -0.5f);
            decoration.fallMoveDelay = 5;
            decoration.transform.position = new Vector3(2, 3, 0);
            decoration.transform.localRotation = Quaternion.Euler(0, 0, 30);

            var saved = Docs(PlayBuiltLevel("TestFormat", playground));
            var stream = new MemoryStream();
            // The loaded playground is saved again so its documents can be compared with those
            // written before playing.
            Lps.playground.SaveToBson(new BsonWriter(stream));
            var loaded = Docs(stream.ToArray());
            Assert.Equal(saved.Count, loaded.Count);
            foreach (var doc in saved)
            {
                // Documents are paired by objectType and, where present, by idx.number; Single
                // throws unless exactly one match exists.
                var back = loaded.Single(d => (string)d["objectType"] == (string)doc["objectType"] && (!doc.ContainsKey("idx.number") || (int)d["idx.number"] == (int)doc["idx.number"]));
                // Cells drift a little around their places once the level plays.
                if (doc.ContainsKey("position"))
                {
                    Assert.True(Vector2.Distance((Vector3)doc["position"], (Vector3)back["position"]) < 0.15f);
                    // Positions are removed after their loose check, so the text comparison covers
                    // every other field exactly, floats to two decimals.
                    doc.Remove("position");
                    back.Remove("position");
                }
                Assert.Equal(Text(doc), Text(back));
            }
            Assert.Single(Lps.playground.GetComponentsInChildren<LinkTimedDestroy>(true));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ThePauseMenuStopsScrollAndTimeUntilResumed()
        {
            Scenes.PlayLevel("002");
            Host.Run(10);
            // A tap at the top right corner of the screen opens the pause menu.
            Scenes.Swipe((Vector2)Camera.main.transform.position + new Vector2(Lps.sceneWindowSize.x * 0.45f, Lps.sceneWindowSize.y * 0.47f), Vector2.zero);
            Assert.True(Lps.isPaused);
            Assert.Equal(0f, Time.timeScale);
            var bottom = Lps.paralaxCameraPosition;
            var levelTime = Lps.levelTime;
            Host.Run(60);
            Assert.Equal(bottom, Lps.paralaxCameraPosition);
            Assert.Equal(levelTime, Lps.levelTime);

            Scenes.Find<LevelPlayCanvas>().panelGamePlayMenu.Find("ResumeButton").GetComponent<Button>().onClick.Invoke();
            Assert.False(Lps.isPaused);
            Host.Run(60);
            // After resuming, 60 frames move the view by level 002's scroll speed of 0.35 and add
            // one second of level time.
            Assert.Equal(0.35f, Lps.paralaxCameraPosition - bottom, 2);
            Assert.Equal(levelTime + 1f, Lps.levelTime, 2);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void RelativeMoveEffectsTurnPulseAndWobbleCellSkinsUnderATurnedCell()
        {
            var cell = new GameObject();
            cell.transform.rotation = Quaternion.Euler(0, 0, 30);
            // Components added to an inactive object do not run Awake until it is activated, so
            // each effect is configured before it starts.
            GameObject Skin(Action<GameObject> addEffect)
            {
                var skin = new GameObject();
                skin.SetActive(false);
                // Passing false for worldPositionStays keeps the skin's local angle at 0, so the
                // cell's 30 degrees do not show in localEulerAngles.
                skin.transform.SetParent(cell.transform, false);
                skin.AddComponent<CellPrefabBase>();
                addEffect(skin);
                skin.SetActive(true);
                return skin;
            }
            var turn = Skin(s => s.AddComponent<RelativeMoveRotation>().rotationSpeed = 90);
            var beat = Skin(s => { var b = s.AddComponent<RelativeMoveBeat>(); b.beatPeriodTime = 1; b.beatScaleCoef = 1.2f; });
            var noise = Skin(s => s.AddComponent<RelativeMoveScaleNoise>());
            Host.Run(15);
            // A quarter second: the skin turns about 21 degrees from its own angle and the beat is halfway to 1.2.
            Assert.InRange(turn.transform.localEulerAngles.z, 338f, 340f);
            Assert.InRange(beat.transform.localScale.x, 1.08f, 1.11f);
            Assert.NotEqual(1f, noise.transform.localScale.x);
            Assert.Empty(Host.exceptions);
        }
    }
}
