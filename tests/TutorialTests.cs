/*
 * Checks the tutorial flow by building the "Tutorial_Basics" scene in code: four cells linked
 * through B, plus a PlayMaker state machine whose states each test supplies. LoadTutorial stores
 * the test's state builder in the static states field, registers the scene builder, and picks the
 * first progress-path level whose tutorial is Basics before loading. TutorialBasics reads states
 * while the scene is built, so states must be set before any load. Tests then advance frames and
 * follow the active state, the tutorial hand, the active cell and cursor, the music, the canvas
 * panels and the camera.
 */
using System;
using System.Linq;
using Calnerex.PlayMaker.Actions;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class TutorialTests : EngineTest
    {
        // The states of the scene's state machine, made from its cells A (0,0), B (0,2),
        // C (2,4) and the level end D (-2,4); B links to each of the others.
        static Func<CellObject[], FsmState[]> states;

        /// <summary>
        /// Adds T to an inactive object so init runs before the component's Awake and OnEnable,
        /// which then see the assigned fields when the object is activated.
        /// </summary>
        static T Make<T>(string name, Action<T> init) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            init(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Places the cell at world (x, y, 0) under the playground, sets its index number and adds
        /// the given cell behaviour, CellCommon or CellLevelEnd here.
        /// </summary>
        static CellObject Cell(Transform playground, int index, float x, float y, Type type)
        {
            var go = new GameObject();
            go.transform.SetParent(playground, false);
            go.transform.position = new Vector3(x, y, 0);
            var cell = go.AddComponent<CellObject>();
            cell.objectIndexNumber = index;
            go.AddComponent(type);
            return cell;
        }

        /// <summary>
        /// Joins the two cells in the order passed, as cellA and cellB, and adds a LinkCommon
        /// behaviour.
        /// </summary>
        static void Link(Transform playground, CellObject a, CellObject b)
        {
            var go = new GameObject();
            go.transform.SetParent(playground, false);
            var link = go.AddComponent<LinkObject>();
            link.cellA = a;
            link.cellB = b;
            go.AddComponent<LinkCommon>();
        }

        // The engine scene "Tutorial_Basics" as the editor would hold it.
        static void TutorialBasics()
        {
            Scenes.Camera();
            new GameObject("GlobalInit").AddComponent<GlobalInit>();
            Make<InstancesLevelPlay>("InstancesLevelPlay", i =>
            {
                i.levelSkinData = Resources.Load<LevelSkinCatalogData>("LevelPlay/LevelSkin");
                i.decorations = Resources.Load<DecorationsCatalogData>("LevelPlay/Decorations");
            });
            new GameObject("InstancesLevelTutorial").AddComponent<InstancesLevelTutorial>();
            var playground = new GameObject("LevelPlayground").AddComponent<LevelPlaygroundScript>().transform;
            // Index numbers 1 to 4 set the order the tests rebuild with OrderBy on
            // objectIndexNumber, so A, B, C, D stay at positions 0 to 3.
            var cells = new[]
            {
                Cell(playground, 1, 0, 0, typeof(CellCommon)), Cell(playground, 2, 0, 2, typeof(CellCommon)),
                Cell(playground, 3, 2, 4, typeof(CellCommon)), Cell(playground, 4, -2, 4, typeof(CellLevelEnd))
            };
            Link(playground, cells[0], cells[1]);
            Link(playground, cells[1], cells[2]);
            Link(playground, cells[1], cells[3]);
            Make<LevelTutorial>("LevelTutorial", t =>
            {
                t.musicFile = "LevelMusic02";
                t.tutorialNameLangKey = "TutorialBasics";
            });
            // The tutorial canvas and hand are instantiated from resources, so each scene load
            // gets its own copies.
            Object.Instantiate(Resources.Load("Tutorial/TutorialCanvas"));
            Object.Instantiate(Resources.Load("Tutorial/TutorialHand"));
            // states is called here with the cells just made, so every target in the states points
            // at this scene's cells.
            Make<PlayMakerFSM>("FSM", f => f.Fsm.States.AddRange(states(cells)));
        }

        static void LoadTutorial(Func<CellObject[], FsmState[]> fsmStates, Action<LevelPlaygroundScript> editPlayground = null)
        {
            // Set before the scene is registered and loaded, since TutorialBasics reads it during
            // the build.
            states = fsmStates;
            Host.RegisterScene("Tutorial_Basics", () =>
            {
                TutorialBasics();
                // The optional edit runs after the scene is built and gets its playground, so a
                // test can move it or change its start cell.
                editPlayground?.Invoke(Scenes.Find<LevelPlaygroundScript>());
            });
            // First throws if no level has tutorialBefore set to Basics.
            LevelLoadingStaticData.loadLevel = Scenes.progressPathData.levels.First(l => l.tutorialBefore == "Basics");
            Scenes.Load("Tutorial_Basics");
        }

        static AudioSource Music()
        {
            // The music is the looping AudioSource on the audio manager. First throws if none
            // loops.
            return AudioManager.instance.GetComponents<AudioSource>().First(s => s.loop);
        }

        static FsmGameObject Target(CellObject cell)
        {
            return new FsmGameObject { Value = cell.gameObject };
        }

        /// <summary>
        /// A press and release at (10, 10), one frame apart. The frame after the release is left
        /// for the caller to run.
        /// </summary>
        static void Click()
        {
            Host.SetMouse(new Vector3(10, 10, 0), true);
            Host.Step();
            Host.SetMouse(new Vector3(10, 10, 0), false);
        }

        [Fact]
        public void PlayTutorialLoadsTheTutorialSceneInTutorialMode()
        {
            // This test registers the builder itself and uses one 100 s wait, so the state machine
            // changes nothing during the checks.
            Host.RegisterScene("Tutorial_Basics", TutorialBasics);
            states = cells => new[] { new FsmState("Wait", null, new TutorialWait { time = 100f }) };
            Scenes.Load("ProgressPath");
            var level = Scenes.progressPathData.levels.First(l => l.levelNumber == 1);
            // Going through the fork opens the ask dialog, and its TutorialButton chooses the
            // tutorial over plain play.
            GlobalManager.LoadLevelWithTutorialFork(level);
            Host.Step();
            Scenes.Find<LevelTutorialAskDialog>().transform.Find("TutorialButton").GetComponent<Button>().onClick.Invoke();
            Host.Run(60);

            Assert.Equal("Tutorial_Basics", SceneManager.GetActiveScene().name);
            // Entering the tutorial records Basics in the tutorial_shown hash set of the
            // achievements data.
            Assert.Contains("Basics", PlayerAchievementsManager.data.hashSets.First(s => s.hashSetId == "tutorial_shown").hashes);
            // In tutorial mode touch control is disabled and no level info canvas is created.
            Assert.False(Scenes.Find<TouchController>().enabled);
            Assert.Null(Scenes.Find<LevelPlayInfoCanvas>());
            Assert.Equal("LevelMusic02", Music().clip.name);
            Assert.True(Music().isPlaying);
            Assert.Equal("TUTORIALBASICS", Scenes.Find<TutorialCanvas>().panelTitleText.text);
            // The scene's lowest cell is the start, and the view does not scroll.
            Assert.Equal(0f, LevelPlayScript.instance.activeCell.transform.position.y, 0.2f);
            Host.Run(600);
            Assert.Equal(0f, Camera.main.transform.position.y, 3);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void GuidedMovesLeadTheHandAndTheCursorOverTheCells()
        {
            // Gesture moves the hand to B over 1 s. Tap moves it to half a unit above C and taps,
            // over 0.5 s. Set returns the cursor to A after 0.2 s, and waits 0.5 s. Jump goes
            // straight to C, then after 0.2 s moves the hand to B over 0.5 s.
            LoadTutorial(c => new[]
            {
                new FsmState("Gesture", "Tap", new HandMoveGestureTo { transformPosition = Target(c[1]), time = 1f }),
                new FsmState("Tap", "Set", new HandMoveAndTap { transformPosition = Target(c[2]), vectorPosition = new FsmVector3 { Value = new Vector3(0, 0.5f, 0) }, time = 0.5f }),
                new FsmState("Set", "Jump", new SetActiveCell { delay = 0.2f, targetCell = Target(c[0]) }, new TutorialWait { time = 0.5f }),
                new FsmState("Jump", null, new GoToCell { cell = c[2] }, new HandMoveGestureTo { transformPosition = Target(c[1]), time = 0.5f, delay = 0.2f }),
            });
            var play = LevelPlayScript.instance;
            var fsm = Scenes.Find<PlayMakerFSM>().Fsm;
            var hand = Scenes.Find<TutorialHandScript>().transform;
            var cells = play.playground.cells.OrderBy(c => c.objectIndexNumber).ToArray();
            // Keeps the position of the last tap the play script raises, to check where the
            // tutorial's tap landed.
            Vector2? tap = null;
            play.TouchGestureTap += p => tap = p;

            // The hand goes up to B; at 0.7 of its way the drag sends the cursor along the link.
            Host.Run(30);
            Assert.Equal("Gesture", fsm.ActiveStateName);
            Assert.InRange(hand.position.y, 0.5f, 1.5f);
            Assert.Same(cells[0], play.activeCell);
            Host.Run(20);
            // Mid-drag the cursor has left A and has no active cell. Its y lies between A and B.
            Assert.Null(play.activeCell);
            Assert.InRange(play.activeCursorPosition.y, 0.3f, 1.7f);
            Host.Run(20);
            Assert.Equal("Tap", fsm.ActiveStateName);
            Assert.Same(cells[1], play.activeCell);
            // The tap lands where the hand stops: half a unit above C.
            Host.Run(30);
            Assert.Equal("Set", fsm.ActiveStateName);
            Assert.Equal(2f, tap.Value.x, 0.15f);
            Assert.Equal(4.5f, tap.Value.y, 0.15f);
            Assert.Same(cells[1], play.activeCell);
            Host.Run(12);
            // Once the SetActiveCell delay passes, A is active again while Set's 0.5 s wait still
            // runs.
            Assert.Same(cells[0], play.activeCell);
            Host.Run(15);
            Assert.Equal("Jump", fsm.ActiveStateName);
            // GoToCell moves the cursor to C as soon as Jump is entered, before the delayed hand
            // move.
            Assert.Same(cells[2], play.activeCell);
            // The hand goes back down to B and the cursor follows it from C.
            Host.Run(65);
            // Jump has no next state, so the machine is expected to report finished once its
            // actions end.
            Assert.True(fsm.Finished);
            Assert.Equal(2f, hand.position.y, 0.15f);
            Assert.Same(cells[1], play.activeCell);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ActionsStartAfreshWhenTheirStateIsEnteredAgain()
        {
            // The states loop Gesture, Back, Billboard and back to Gesture, so each action runs a
            // second time on re-entry.
            LoadTutorial(c => new[]
            {
                new FsmState("Gesture", "Back", new HandMoveGestureTo { transformPosition = Target(c[1]), time = 1f }),
                new FsmState("Back", "Billboard", new SetActiveCell { delay = 0f, targetCell = Target(c[0]) }, new HandMoveTo { transformPosition = Target(c[0]), time = 0.3f }),
                new FsmState("Billboard", "Gesture", new BillboardScreenShow { time = 100f, title = "Again", message = "Tap", showImmediately = true }),
            });
            var play = LevelPlayScript.instance;
            var fsm = Scenes.Find<PlayMakerFSM>().Fsm;
            var cells = play.playground.cells.OrderBy(c => c.objectIndexNumber).ToArray();
            // After 100 frames the first gesture and the return to A are done, and the billboard
            // is waiting out its 100 s time.
            Host.Run(100);
            Assert.Equal("Billboard", fsm.ActiveStateName);
            Assert.Same(cells[0], play.activeCell);
            // A tap ends the billboard, and the drag entered again sends the cursor up once more.
            Click();
            Host.Run(95);
            Assert.Null(play.activeCell);
            Assert.InRange(play.activeCursorPosition.y, 0.3f, 1.7f);
            // The billboard entered again waits for a new tap.
            Host.Run(110);
            Assert.Equal("Billboard", fsm.ActiveStateName);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void WaitsTextsPanelsAndCameraFollowTheirTiming()
        {
            // Six states in a row: a 0.5 s wait, a notification, a billboard kept after exit, its
            // hide over 0.3 s, a camera move to y 3 after 0.5 s, and the end panel.
            LoadTutorial(c => new FsmState[]
            {
                new FsmState("Wait", "Text", new TutorialWait { time = 0.5f }),
                new FsmState("Text", "Billboard", new TutorialNotificationText { delay = 0f, message = "Swipe up" }),
                new FsmState("Billboard", "Hide", new BillboardScreenShow { time = 100f, title = ":NotiGreatAccuracy", message = "Tap", showImmediately = true, hideOnExit = false }),
                new FsmState("Hide", "Camera", new BillboardScreenHide { time = 0.3f }),
                new FsmState("Camera", "End", new CameraSetPosition { delay = 0.5f, cameraPosition = new Vector2(0, 3) }),
                new FsmState("End", null, new TutorialEndShow { title = "Done", message = "Well done" }),
            });
            var fsm = Scenes.Find<PlayMakerFSM>().Fsm;
            var canvas = Scenes.Find<TutorialCanvas>();
            var billboard = canvas.tutorialBillboardPanel.gameObject;

            Host.Run(25);
            Assert.Equal("Wait", fsm.ActiveStateName);
            // The text state ends at once: ten frames after the wait was still running, the
            // machine is already in Billboard.
            Host.Run(10);
            Assert.Equal("Billboard", fsm.ActiveStateName);
            Assert.Equal("SWIPE UP", Scenes.Find<GuiNotificationTextScript>().transform.Find("Text").GetComponent<TextMesh>().text);
            Assert.True(billboard.activeSelf);
            // A title starting with a colon is shown as the localized text of the key after the
            // colon.
            Assert.Equal(GlobalManager.Localization.GetText("NotiGreatAccuracy"), canvas.billboardTextTitle.text);
            Assert.Equal("Tap", canvas.billboardTextMessage.text);
            Assert.False(canvas.tutorialEndPanel.gameObject.activeSelf);
            // A tap is kept until the billboard has been up for 1.1 s; its own time does not end it.
            Click();
            Host.Run(49);
            Assert.Equal("Billboard", fsm.ActiveStateName);
            Host.Run(25);
            Assert.Equal("Hide", fsm.ActiveStateName);
            // hideOnExit is false, so the billboard stays up after its state is left, until
            // BillboardScreenHide takes it down.
            Assert.True(billboard.activeSelf);
            Host.Run(12);
            Assert.Equal("Camera", fsm.ActiveStateName);
            // During the 0.5 s delay the camera holds y 0. It has reached y 3 by the time End is
            // active.
            Assert.Equal(0f, Camera.main.transform.position.y, 3);
            Host.Run(40);
            Assert.False(billboard.activeSelf);
            Assert.Equal("End", fsm.ActiveStateName);
            Assert.Equal(3f, Camera.main.transform.position.y, 3);
            Host.Run(40);
            Assert.True(canvas.tutorialEndPanel.gameObject.activeSelf);
            Assert.Equal("Done", canvas.endTextTitle.text);
            Assert.Equal("Well done", canvas.endTextMessage.text);
            // The end panel hides the skip button.
            Assert.False(canvas.panelSkipButton.gameObject.activeSelf);
            Assert.Equal("Tutorial_Basics", SceneManager.GetActiveScene().name);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void SkipOrContinueStopsTheMusicAndLoadsTheChosenLevel()
        {
            LoadTutorial(c => new[]
            {
                new FsmState("Wait", "End", new TutorialWait { time = 1f }),
                new FsmState("End", null, new TutorialEndShow { title = "Done", message = "Well done" }),
            });
            Host.Run(10);
            var skip = Scenes.Find<TutorialCanvas>().panelSkipButton;
            // The skip button is visible during the first one-second wait.
            Assert.True(skip.gameObject.activeInHierarchy);
            skip.onClick.Invoke();
            // Pressing skip stops the music at once, before any frame runs.
            Assert.False(Music().isPlaying);
            Host.Run(60);
            Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
            // The tutorial was entered for the level whose tutorialBefore is Basics, so skipping
            // plays its file 001 outside tutorial mode.
            Assert.Equal("001", LevelPlayScript.instance.levelCurrent.levelFile);
            Assert.Equal("001", LevelPlayScript.instance.playground.levelFile);
            Assert.False(InstancesLevelPlay.isTutorial);

            // Again, to the end panel: a click there continues.
            GlobalManager.LoadTutorial();
            Host.Run(90);
            Assert.Equal("Tutorial_Basics", SceneManager.GetActiveScene().name);
            Assert.Equal("LevelMusic02", Music().clip.name);
            Click();
            // Clicking the end panel stops the music by the time the press frame has run, and then
            // loads the same level.
            Assert.False(Music().isPlaying);
            Host.Run(60);
            Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
            Assert.Equal("001", LevelPlayScript.instance.playground.levelFile);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void AMoveCutShortSendsItsGestureAndStopsTheHand()
        {
            // Cut ends after its 0.5 s wait, a quarter of the 2 s hand move, so the hand stops
            // partway to B.
            LoadTutorial(c => new[]
            {
                new FsmState("Cut", "Next", new HandMoveGestureTo { transformPosition = Target(c[1]), time = 2f }, new TutorialWait { time = 0.5f }),
                new FsmState("Next", null, new TutorialWait { time = 3f }),
            });
            var play = LevelPlayScript.instance;
            var hand = Scenes.Find<TutorialHandScript>().transform;
            Host.Run(40);
            Assert.Equal("Next", Scenes.Find<PlayMakerFSM>().Fsm.ActiveStateName);
            // The hand's y between 0.05 and 0.5 shows it stopped well short of B at y 2.
            var stopped = hand.position;
            Assert.InRange(stopped.y, 0.05f, 0.5f);
            // The old tween neither moves the hand on nor ends the next state.
            Host.Run(120);
            Assert.Equal("Next", Scenes.Find<PlayMakerFSM>().Fsm.ActiveStateName);
            Assert.Equal(stopped, hand.position);
            // The cut move still sent its gesture: the cursor ends on B at y 2.
            Assert.Equal(2f, play.activeCell.transform.position.y, 0.2f);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheLevelEndFreezesTheTutorialQuietlyUntilSetActiveCell()
        {
            // The hand drags from B to the level end D. Reaching D freezes play with a success
            // result, and the later SetActiveCell on A unfreezes it.
            LoadTutorial(c => new[]
            {
                new FsmState("Place", "Go", new SetActiveCell { delay = 0f, targetCell = Target(c[1]) }, new HandMoveTo { transformPosition = Target(c[1]), time = 0.3f }),
                new FsmState("Go", "Hold", new HandMoveGestureTo { transformPosition = Target(c[3]), time = 0.6f }),
                new FsmState("Hold", "Again", new TutorialWait { time = 1f }),
                new FsmState("Again", null, new SetActiveCell { delay = 0f, targetCell = Target(c[0]) }, new TutorialWait { time = 100f }),
            });
            var play = LevelPlayScript.instance;
            var fsm = Scenes.Find<PlayMakerFSM>().Fsm;
            Host.Run(80);
            Assert.Equal("Hold", fsm.ActiveStateName);
            Assert.True(play.isFrozen);
            Assert.Equal(GameEndReason.Success, play.gameEndReason);
            Assert.Equal(4f, play.activeCell.transform.position.y, 0.2f);
            Host.Run(60);
            Assert.Equal("Again", fsm.ActiveStateName);
            Assert.False(play.isFrozen);
            Assert.Equal(0f, play.activeCell.transform.position.y, 0.2f);
            Host.Run(60);
            // Even after the success, no level-completed panel appears.
            Assert.Null(Scenes.Find<LevelCompletedPanel>());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CellsOfAPlaygroundAwayFromTheOriginStayWhereTheyWerePlaced()
        {
            // The playground is moved to (1, 2, 0), and its first child, a cell, is pushed one
            // unit in z before play starts.
            LoadTutorial(c => new[] { new FsmState("Wait", null, new TutorialWait { time = 100f }) }, playground =>
            {
                playground.transform.position = new Vector3(1, 2, 0);
                playground.transform.GetChild(0).localPosition += new Vector3(0, 0, 1);
            });
            var cells = LevelPlayScript.instance.playground.cells.ToArray();
            var placed = cells.Select(cell => cell.transform.position).ToArray();
            Host.Run(30);
            // Each cell may drift less than 0.15 in the plane and must keep its z exactly.
            for (var i = 0; i < cells.Length; i++)
            {
                Assert.True(Vector2.Distance(placed[i], cells[i].transform.position) < 0.15f);
                Assert.Equal(placed[i].z, cells[i].transform.position.z);
            }
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ADeletedDesignerStartCellLeavesTheLowestCellAsTheStart()
        {
            // cellStartDesigner is left pointing at a destroyed object, so the start has to fall
            // back to the lowest cell, A at y 0.
            LoadTutorial(c => new[] { new FsmState("Wait", null, new TutorialWait { time = 100f }) }, playground =>
            {
                playground.cellStartDesigner = new GameObject().AddComponent<CellObject>();
                Object.DestroyImmediate(playground.cellStartDesigner.gameObject);
            });
            Host.Run(2);
            Assert.Equal(0f, LevelPlayScript.instance.activeCell.transform.position.y, 0.2f);
            Assert.Empty(Host.exceptions);
        }
    }
}
