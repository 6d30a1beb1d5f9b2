/*
 * Drives the game's popup dialogs, settings audio toggles, level loading screen, in-level
 * notification banners and pooled sprite-sheet effects through the engine test host, then checks
 * their visible state after a set number of steps. Each test loads a scene, usually ProgressPath
 * through StartProgressPath, and acts through the calls the game itself uses: key presses, button
 * onClick invocations, GlobalManager.ShowDialog and the LoadingProgress calls. It then advances
 * time with Host.Step or Host.Run before asserting. Dialogs share one canvas,
 * GlobalManager.instance.generalInterfaceCanvas, and the tests read its topDialog,
 * activeDialogsCount and active flag to follow the stack. Most tests end by asserting that
 * Host.exceptions is empty, so an error raised during any step fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DialogTests : EngineTest
    {
        /// <summary>
        /// Clears RateTheAppRequestDialog.showDialogRequested before loading ProgressPath, so the
        /// map starts without that pending request, then runs five steps before the test acts.
        /// </summary>
        static void StartProgressPath()
        {
            RateTheAppRequestDialog.showDialogRequested = false;
            Scenes.Load("ProgressPath");
            Host.Run(5);
        }

        /// <summary>
        /// AudioManager carries two AudioSource components: index 0 plays sound effects as
        /// one-shots and index 1 plays music, and these helpers rely on that order.
        /// </summary>
        static AudioSource Sfx() => AudioManager.instance.GetComponents<AudioSource>()[0];
        static AudioSource Music() => AudioManager.instance.GetComponents<AudioSource>()[1];
        /// <summary>
        /// The true argument includes inactive children; First takes the first button with that
        /// object name and throws if none matches.
        /// </summary>
        static Button FindButton(Component root, string name) => root.GetComponentsInChildren<Button>(true).First(b => b.name == name);

        /// <summary>
        /// Escape on the map opens the exit ConfirmDialog, and a MessageBoxDialog shown over it
        /// becomes the canvas's top dialog. A second Escape closes only that box, with
        /// PopupDialogResult.None, and the exit question stays open until its No button answers.
        /// </summary>
        [Fact]
        public void DialogsStackOverTheCanvasAndEscapeClosesOnlyTheTopOne()
        {
            StartProgressPath();
            Host.PressKey(KeyCode.Escape);
            // One step lets the key press be handled, so the exit dialog exists before Scenes.Find
            // looks for it.
            Host.Step();
            var canvas = GlobalManager.instance.generalInterfaceCanvas;
            var exit = Scenes.Find<ConfirmDialog>();
            Assert.Equal("Exit", exit.titleText.text);
            PopupDialogResult? exitResult = null, boxResult = null;
            // += keeps any handler the dialog already had, while the box below replaces its
            // handler outright with =.
            exit.actionAfterDone += r => exitResult = r;
            // ShowDialog puts the new dialog under the shared canvas, passes it to the lambda for
            // set-up and returns it.
            var box = GlobalManager.instance.ShowDialog<MessageBoxDialog>(d =>
            {
                d.InitDialog("Title", "Text");
                d.actionAfterDone = r => boxResult = r;
            });
            Assert.Equal(canvas.transform, box.transform.parent);
            Assert.Same(box, canvas.topDialog);
            Assert.Equal(2, canvas.activeDialogsCount);

            Host.PressKey(KeyCode.Escape);
            // Thirty steps cover the close; the box is then destroyed, which Unity's overloaded ==
            // reports as box == null.
            Host.Run(30);
            Assert.Equal(PopupDialogResult.None, boxResult);
            Assert.True(box == null);
            Assert.Null(exitResult);
            Assert.Same(exit, canvas.topDialog);
            Assert.True(canvas.gameObject.activeSelf);

            FindButton(exit, "NoButton").onClick.Invoke();
            Host.Run(30);
            Assert.Equal(PopupDialogResult.No, exitResult);
            // No answers the exit question without quitting, and with the last dialog gone the
            // canvas switches itself off.
            Assert.False(Application.quitRequested);
            Assert.True(exit == null);
            Assert.False(canvas.gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        /// <summary>
        /// Time.timeScale stays 0 for the rest of this test, so every close that completes here
        /// shows that the fades do not depend on scaled time.
        /// </summary>
        [Fact]
        public void DialogCloseRulesHoldUnderAStoppedClock()
        {
            StartProgressPath();
            var canvas = GlobalManager.instance.generalInterfaceCanvas;
            var results = new List<string>();
            var lower = GlobalManager.instance.ShowDialog<MessageBoxDialog>(d => d.actionAfterDone = r => results.Add("lower " + r));
            var upper = GlobalManager.instance.ShowDialog<ConfirmDialog>(d =>
            {
                // A null title hides the title text object, as the assert below checks.
                d.InitDialog(null, "Sure?");
                // Turns off Escape handling for this dialog only.
                d.defaultCloseKeysEnabled = false;
                d.actionAfterDone = r => results.Add("upper " + r);
            });
            Assert.False(upper.titleText.gameObject.activeSelf);
            Time.timeScale = 0f;

            // Escape is ignored by a dialog that disables the close keys, and a dialog below the top stays.
            Host.PressKey(KeyCode.Escape);
            // CmdClose on a dialog that is not on top is ignored, so results stays empty and both
            // dialogs remain after 30 steps.
            lower.CmdClose();
            Host.Run(30);
            Assert.Empty(results);
            Assert.Equal(2, canvas.activeDialogsCount);

            // Fades run on unscaled time; a dialog shown during the last fade keeps the canvas up.
            FindButton(upper, "YesButton").onClick.Invoke();
            FindButton(lower, "OkButton").onClick.Invoke();
            var late = GlobalManager.instance.ShowDialog<MessageBoxDialog>(null);
            Host.Run(30);
            // The order in results shows that the callbacks ran in close order: upper first, then
            // lower.
            Assert.Equal(new[] { "upper Yes", "lower Ok" }, results);
            Assert.True(canvas.gameObject.activeSelf);
            Assert.Same(late, canvas.topDialog);
            // An alpha of 1 means late finished its own fade-in even though the clock is stopped.
            Assert.Equal(1f, late.GetComponent<CanvasGroup>().alpha);
            late.CmdClose();
            Host.Run(30);
            Assert.False(canvas.gameObject.activeSelf);
            // Showing a dialog re-activates the canvas at once, before any step.
            GlobalManager.instance.ShowDialog<MessageBoxDialog>(null);
            Assert.True(canvas.gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        /// <summary>
        /// upper's close starts one step before lower's, so the two closes overlap. Both callbacks
        /// must still run in that order, lower must be destroyed, and the canvas must end inactive.
        /// </summary>
        [Fact]
        public void TwoDialogsClosedInQuickSuccessionBothFinish()
        {
            StartProgressPath();
            var results = new List<string>();
            var lower = GlobalManager.instance.ShowDialog<MessageBoxDialog>(d => d.actionAfterDone = r => results.Add("lower"));
            var upper = GlobalManager.instance.ShowDialog<MessageBoxDialog>(d => d.actionAfterDone = r => results.Add("upper"));
            upper.CmdClose();
            Host.Step();
            lower.CmdClose();
            Host.Run(30);
            Assert.Equal(new[] { "upper", "lower" }, results);
            Assert.True(lower == null);
            Assert.False(GlobalManager.instance.generalInterfaceCanvas.gameObject.activeSelf);
        }

        /// <summary>
        /// A dialog subclass with no registered prefab, used to reach ShowDialog's error path.
        /// </summary>
        class StrayDialog : MessageBoxDialog { }

        [Fact]
        public void EveryDialogClassHasItsOwnPrefab()
        {
            Scenes.Load("Intro");
            // Compares every subclass of PopupDialogBase in that class's assembly with the runtime
            // types of the registered prefabs, both sorted by name. A missing prefab, an extra one
            // or a second prefab of the same type makes the two sequences differ.
            var dialogTypes = typeof(PopupDialogBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(PopupDialogBase)));
            var prefabTypes = GlobalManager.instance.dialogs.dialogPrefabs.Select(d => d.GetType());
            Assert.Equal(dialogTypes.OrderBy(t => t.Name), prefabTypes.OrderBy(t => t.Name));
            // Assert.Throws demands exactly System.Exception, and the message must name the class
            // that has no prefab.
            var e = Assert.Throws<System.Exception>(() => GlobalManager.instance.ShowDialog<StrayDialog>(null));
            Assert.Equal("Dialog prefab is not defined: StrayDialog", e.Message);
        }

        /// <summary>
        /// Turning a toggle off writes its pref as 0 at once and applies it. With sound effects off
        /// PlaySound adds no one-shot, and turning them back on plays the click again.
        /// </summary>
        [Fact]
        public void SettingsStoreTheAudioPrefsAndRestoreReportsInAMessageBox()
        {
            StartProgressPath();
            Assert.True(Music().isPlaying);
            new GameObject("SettingsButton").AddComponent<SettingsMenuButton>().DoAction();
            // DoAction on a bare SettingsMenuButton opens the settings dialog, which exists after
            // two steps.
            Host.Run(2);
            var dialog = Scenes.Find<SettingsDialog>();
            var panel = dialog.GetComponentInChildren<PanelSettings>();
            Assert.True(panel.toggleMusic.isOn && panel.toggleSfx.isOn);
            // Both toggles start on while the pref key is still absent.
            Assert.False(PlayerPrefs.HasKey("Audio.MusicEnabled"));

            panel.toggleMusic.isOn = false;
            // The -1 default tells a missing key apart from a stored 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Audio.MusicEnabled", -1));
            Assert.True(Music().mute);
            Assert.Equal("ToggleOff", panel.toggleMusic.GetComponent<ToggleSwitch>().target.sprite.name);
            panel.toggleSfx.isOn = false;
            Assert.Equal(0, PlayerPrefs.GetInt("Audio.SfxEnabled", -1));
            // The one-shot count taken before and after the call shows whether PlaySound played
            // anything.
            var played = Sfx().standInOneShots.Count;
            AudioManager.PlaySound(SoundClipType.ButtonClick);
            Assert.Equal(played, Sfx().standInOneShots.Count);
            panel.toggleSfx.isOn = true;
            AudioManager.PlaySound(SoundClipType.ButtonClick);
            Assert.Equal("ButtonClick", Sfx().standInOneShots.Last().name);

            // CmdRestoreTransactions closes the settings dialog and reports through a title-less
            // MessageBoxDialog, which becomes the top dialog.
            dialog.CmdRestoreTransactions();
            Host.Run(30);
            Assert.True(dialog == null);
            var box = Scenes.Find<MessageBoxDialog>();
            Assert.False(box.titleText.gameObject.activeSelf);
            Assert.Equal("Restoring purchases has started.", box.messageText.text);
            Assert.Same(box, GlobalManager.instance.generalInterfaceCanvas.topDialog);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void AudioStartsFromTheStoredPrefsAndMutedMusicResumes()
        {
            // Both prefs are stored as 0 before the scene loads, so AudioManager has to read them
            // when it starts.
            PlayerPrefs.SetInt("Audio.SfxEnabled", 0);
            PlayerPrefs.SetInt("Audio.MusicEnabled", 0);
            StartProgressPath();
            // Muted music is still playing, so turning it on needs no restart; the clip afterwards
            // is still MenuMusic.
            Assert.True(Music().isPlaying && Music().mute);
            var panel = GlobalManager.instance.ShowDialog<SettingsDialog>(null).GetComponentInChildren<PanelSettings>();
            Host.Run(2);
            // Opening the dialog while sound effects are off plays no one-shot.
            Assert.Empty(Sfx().standInOneShots);
            Assert.False(panel.toggleMusic.isOn || panel.toggleSfx.isOn);
            Assert.Equal("ToggleOff", panel.toggleSfx.GetComponent<ToggleSwitch>().target.sprite.name);

            panel.toggleMusic.isOn = true;
            Assert.False(Music().mute);
            Assert.True(Music().isPlaying);
            Assert.Equal("MenuMusic", Music().clip.name);
            // Turning music on leaves the sound-effect pref at 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Audio.SfxEnabled", -1));
            Assert.Empty(Host.exceptions);
        }

        /// <summary>
        /// The loading canvas's four tip screens; a random-tip load shows exactly one of them.
        /// </summary>
        static RectTransform[] Tips(LevelLoadingCanvas loading) => new[] { loading.screenBoosterCall, loading.screenTimeAnomaly, loading.screenShield, loading.screenMirrorProof };

        [Fact]
        public void LoadingScreenShowsATipFollowsProgressAndEnds()
        {
            // Loading the first map level shows the screen version with one tip and stops the
            // music. The bar width is progress times 400, so 0.25 gives 100.
            StartProgressPath();
            GlobalManager.LoadLevel(Scenes.progressPathData.levels[0]);
            var loading = Scenes.Find<LevelLoadingCanvas>();
            Assert.True(loading.screenVersion.gameObject.activeSelf && loading.progressBarFrame.gameObject.activeSelf);
            Assert.False(loading.plainVersion.gameObject.activeSelf);
            Assert.Single(Tips(loading), t => t.gameObject.activeSelf);
            Assert.False(Music().isPlaying);
            GlobalManager.LoadingProgressSet(0.25f);
            Assert.Equal(100f, loading.progressBarLine.sizeDelta.x);

            // The level load fills the bar while the screen still shows, then the level ends it.
            var full = false;
            // Steps at most 60 times while the loading screen is active, recording whether the bar
            // reached its full width of 400 on any step before the level hid it.
            for (var i = 0; i < 60 && loading.gameObject.activeSelf; i++)
            {
                full |= loading.progressBarLine.sizeDelta.x == 400f;
                Host.Step();
            }
            Assert.True(full);
            Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal("LevelMusic01", Music().clip.name);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void LoadingScreenKindsAndProgressLimits()
        {
            Scenes.Load("Intro");
            // Setting progress before any show finds no loading canvas and creates none.
            GlobalManager.LoadingProgressSet(0.5f);
            Assert.Null(Scenes.Find<LevelLoadingCanvas>());
            GlobalManager.LoadingProgressShow(LevelLoadingShowType.InitPlain);
            var loading = Scenes.Find<LevelLoadingCanvas>();
            Assert.True(loading.plainVersion.gameObject.activeSelf && loading.progressBarFrame.gameObject.activeSelf);
            Assert.False(loading.screenVersion.gameObject.activeSelf);
            GlobalManager.LoadingProgressSet(1.5f);
            Assert.Equal(400f, loading.progressBarLine.sizeDelta.x);
            GlobalManager.LoadingProgressSet(-1f);
            Assert.Equal(0f, loading.progressBarLine.sizeDelta.x);
            var seen = new HashSet<RectTransform>();
            // Sixty random-tip shows must reach each of the four tips, and each show keeps exactly
            // one tip active.
            for (var i = 0; i < 60; i++)
            {
                GlobalManager.LoadingProgressShow(LevelLoadingShowType.InitRandomLoadingTip);
                seen.Add(Assert.Single(Tips(loading), t => t.gameObject.activeSelf));
            }
            Assert.Equal(4, seen.Count);
            // InitPlainNoProgress hides all the tips and the progress frame.
            GlobalManager.LoadingProgressShow(LevelLoadingShowType.InitPlainNoProgress);
            Assert.DoesNotContain(Tips(loading), t => t.gameObject.activeSelf);
            Assert.False(loading.progressBarFrame.gameObject.activeSelf);
            GlobalManager.LoadingProgressSet(0.5f);
            // Hide deactivates the canvas and resets the bar to 0, even after a progress of 0.5.
            GlobalManager.LoadingProgressHide();
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal(0f, loading.progressBarLine.sizeDelta.x);
            Assert.Empty(Host.exceptions);
        }

        /// <summary>
        /// BannerText expects exactly one banner, since Single throws on none or several, and reads
        /// the TextMesh on its Text child.
        /// </summary>
        static GuiNotificationTextScript[] Banners() => Object.FindObjectsOfType<GuiNotificationTextScript>();
        static string BannerText() => Banners().Single().transform.Find("Text").GetComponent<TextMesh>().text;
        /// <summary>
        /// Row&lt;T&gt; picks the single modifier row whose playControlModifier is of type T;
        /// Seconds reads that row's TextValueSec text.
        /// </summary>
        static GuiNotificationModScript Row<T>() => Object.FindObjectsOfType<GuiNotificationModScript>().Single(r => r.playControlModifier is T);
        static string Seconds(GuiNotificationModScript row) => row.transform.Find("TextValueSec").GetComponent<TextMesh>().text;

        [Fact]
        public void NotificationsShowByPriorityForTheirTimeAndModifierRowsCountDown()
        {
            Scenes.PlayLevel("001");
            Host.Run(5);
            var level = LevelPlayScript.instance;
            Host.PressKey(KeyCode.Keypad7);
            Host.Step();
            Assert.Equal("EXCELLENT TIMING!", BannerText());
            // A priority-50 notification leaves the current banner in place, while the
            // priority-100 one after it replaces it on the next step; the shown text is
            // upper-cased.
            level.NotificationText("low", 0.4f, 50);
            Assert.Equal("EXCELLENT TIMING!", BannerText());
            level.NotificationText("same", 0.4f, 100);
            Host.Step();
            Assert.Equal("SAME", BannerText());
            level.NotificationText("high", 1f, 500);
            Host.Step();
            Assert.Equal("HIGH", BannerText());
            // Grow 0.2 s, show 1 s, fade 0.3 s.
            Host.Run(80);
            // Eighty steps is about 1.33 s at the 60 steps per second that the sprite-sheet test
            // implies, inside the 1.5 s lifetime; 20 more steps reach 1.67 s, past it.
            Assert.Single(Banners());
            Host.Run(20);
            Assert.Empty(Banners());

            Host.PressKey(KeyCode.Keypad3);
            Host.Step();
            Assert.Equal("TURBO SPEED!", BannerText());
            var turbo = Row<ModifierTurboSpeed>();
            Host.Run(60);
            Assert.Equal("03", Seconds(turbo));
            Host.PressKey(KeyCode.Keypad1);
            Host.Step();
            var mirror = Row<ModifierMirrorControl>();
            // Each new row sits 0.9 units to the right of the previous one, compared to three
            // decimals.
            Assert.Equal(0.9f, mirror.transform.localPosition.x - turbo.transform.localPosition.x, 3);

            // Turbo again: its old row gives way, the new one counts from 5 s and moves behind the mirror row.
            Host.PressKey(KeyCode.Keypad3);
            Host.Run(30);
            Assert.True(turbo == null);
            var again = Row<ModifierTurboSpeed>();
            Assert.Equal("04", Seconds(again));
            Host.Run(30);
            Assert.Equal(0.9f, again.transform.localPosition.x - mirror.transform.localPosition.x, 2);
            Host.PressKey(KeyCode.Keypad3);
            Host.Run(2);
            // A third turbo press two steps later keeps the same row instead of replacing it.
            Assert.Same(again, Row<ModifierTurboSpeed>());

            // Slow down ends turbo, whose row fades out; the rows leave when their time runs out.
            Host.PressKey(KeyCode.Keypad2);
            Host.Run(30);
            Assert.True(again == null);
            // Two rows remain once turbo's row has faded.
            Assert.Equal(2, Object.FindObjectsOfType<GuiNotificationModScript>().Length);
            // Three hundred steps, five seconds, outlast the remaining rows.
            Host.Run(300);
            Assert.Empty(Object.FindObjectsOfType<GuiNotificationModScript>());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ABannerTakenBackFromThePoolShowsItsNewText()
        {
            Scenes.PlayLevel("001");
            var prefab = InstancesLevelPlay.levelSkin.notificationText;
            Shared.ObjectPool.CreatePool(prefab, 0);
            var banner = Shared.ObjectPool.Spawn(prefab).GetComponent<GuiNotificationTextScript>();
            banner.Init("first", b => { });
            Host.Run(70);
            Assert.False(banner.gameObject.activeSelf);
            Assert.Same(banner.gameObject, Shared.ObjectPool.Spawn(prefab));
            // Init on the reused banner must show it again with a text alpha of 1 after its
            // earlier fade.
            banner.Init("second", b => { });
            Host.Run(20);
            Assert.True(banner.gameObject.activeSelf);
            Assert.Equal(1f, banner.transform.Find("Text").GetComponent<TextMesh>().color.a);
        }

        [Fact]
        public void AnExplosionPlaysAndItsEffectGoesBackToThePool()
        {
            StartProgressPath();
            var effects = GlobalManager.instance.effectManager;
            var sounds = Sfx().standInOneShots.Count;
            effects.PlayCellExplosion(4, new Vector3(1, 2, 0));
            Assert.Equal(sounds + 1, Sfx().standInOneShots.Count);
            Assert.StartsWith("GameOverExplode", Sfx().standInOneShots.Last().name);
            var effect = Object.FindObjectsOfType<SpriteSheetMinimal>().Single().gameObject;
            Assert.Equal(new Vector3(1, 2, -1.5f), effect.transform.position);
            // The effect builds its quad, as its filter came with no mesh.
            Assert.Equal(4, effect.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Host.Run(40);
            Assert.False(effect.activeSelf);
            Assert.True(effect != null);

            // The same explosion (index 4 wraps to 1) comes back from the pool.
            effects.PlayCellExplosion(1, new Vector3(3, 2, 0));
            Assert.True(effect.activeSelf);
            Assert.Equal(new Vector3(3, 2, -1.5f), effect.transform.position);
            Host.Run(40);
            Assert.False(effect.activeSelf);

            // The scene load destroys the pooled effects; a game-over explosion then makes new ones.
            Scenes.PlayLevel("001");
            Host.Run(5);
            var level = LevelPlayScript.instance;
            // ExplodeScene on the active cell spawns Explosion2 and ExplosionMain.
            // FindObjectsOfType skips inactive objects, so an empty result after 40 steps together
            // with the != null check shows the effects were deactivated, not destroyed.
            level.ExplodeScene(level.activeCell);
            var shown = Object.FindObjectsOfType<SpriteSheetMinimal>();
            Assert.Equal(new[] { "Explosion2(Clone)", "ExplosionMain(Clone)" }, shown.Select(e => e.name).OrderBy(n => n));
            Host.Run(40);
            Assert.Empty(Object.FindObjectsOfType<SpriteSheetMinimal>());
            Assert.All(shown, e => Assert.True(e != null));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ASpriteSheetGrowsFromItsStartSizeTowardsItsEndSize()
        {
            var go = new GameObject();
            go.SetActive(false);
            var sheet = go.AddComponent<SpriteSheet>();
            sheet.spriteSheetMaterial = new Material();
            sheet.spriteCount = 16;
            sheet.uvAnimationTileX = 4;
            sheet.uvAnimationTileY = 4;
            sheet.framesPerSecond = 16;
            sheet.sizeEnd = new Vector3(2, 2, 1);
            go.SetActive(true);
            // Half of the one-second cycle: halfway from size 1 to 2.
            Host.Run(30);
            // Thirty steps are half the cycle, which puts the scale at 1.5; it is checked within
            // 1.45 to 1.55.
            Assert.InRange(go.transform.localScale.x, 1.45f, 1.55f);
            Assert.Empty(Host.exceptions);
        }
    }
}
