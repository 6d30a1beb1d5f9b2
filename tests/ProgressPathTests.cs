/*
 * Exercises the level map. Saved progress builds the level items, their links, stars and section
 * locks; taps move the marker or open the level details; Play loads the chosen level. Tests write
 * progress through SetLevel, persist it with SaveAndReload, then load ProgressPath and run steps
 * before asserting, so each test reads the map as a fresh start of the game would. Item finds a
 * level by number and branch, Tap feeds a world point through the events panel, and MarkerY gives
 * the marker's height for position checks. The last tests cover the encrypted save: the totals,
 * storage under a hashed key, and empty progress after a wrong password or a damaged value.
 */
using System;
using System.Linq;
using ProgressPathScene;
using Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ProgressPathTests : EngineTest
    {
        /// <summary>
        /// Overwrites the fields of the record FoceLevelInfo returns for the file; the defaults
        /// describe one successful play scoring 100.
        /// </summary>
        static void SetLevel(string file, int stars, int score = 100, int bonus = 0, int seconds = 0, int successes = 1)
        {
            var info = PlayerProgressData.data.FoceLevelInfo(file);
            info.starsCount = stars;
            info.maxScore = score;
            info.levelBonusSuccess = bonus;
            info.playedSecondsSum = seconds;
            info.playedCountSuccess = successes;
        }

        // Saves what SetLevel set and reads it back, as a new start of the game would.
        static void SaveAndReload(int checkedStars)
        {
            // newSystemCheckStarsCount is the star total already announced. When it is below the
            // real total the map shows NewSystemUnlockedDialog, as NewSectionIsAnnouncedOnce
            // checks with 3 against 5.
            PlayerProgressData.data.newSystemCheckStarsCount = checkedStars;
            PlayerProgressData.Save();
            PlayerProgressData.Load();
        }

        /// <summary>
        /// With bonus false only items with an empty bonusName match, and with true only the bonus
        /// branch does; Single throws if zero or several items match.
        /// </summary>
        static LevelItem Item(int number, bool bonus = false) =>
            Object.FindObjectsOfType<LevelItem>().Single(l => l.levelNumber == number && string.IsNullOrEmpty(l.bonusName) != bonus);

        // A tap on the map as the scene's events panel passes it on: a screen point turned into a world point.
        static void Tap(Vector2 world)
        {
            var panel = Scenes.Find<ProgressPathEventsPanel>();
            // Reuses the scene's events panel, or makes one wired to the scene's
            // LevelsProgressPath.
            if (panel == null)
            {
                panel = new GameObject("EventsPanel").AddComponent<ProgressPathEventsPanel>();
                panel.progressPath = Scenes.Find<LevelsProgressPath>();
            }
            // Only the raycast screen position is filled in.
            panel.OnPointerClick(new PointerEventData { pointerCurrentRaycast = new RaycastResult { screenPosition = Scenes.ScreenOf(world) } });
        }

        static void TapAndPlay(int number)
        {
            Tap(Item(number).transform.position);
            // One step lets the tap raise the detail dialog before Play is pressed, so the number
            // passed in must be the level that already has focus.
            Host.Step();
            Press(Scenes.Find<LevelDetailDialog>(), "PlayButton");
            Host.Run(30);
        }

        // The prefs key that SecurePlayerPrefs keeps the progress under.
        static string StoredKey()
        {
            // MD5 of the UTF-8 bytes of cPrefsKey, written as upper-case hex with two digits per
            // byte; the assert fails if nothing is stored under that key.
            var hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(PlayerProgressData.cPrefsKey));
            var key = string.Concat(hash.Select(b => b.ToString("X2")));
            Assert.True(PlayerPrefs.HasKey(key));
            return key;
        }

        static float MarkerY() => Scenes.Find<ActivePointObject>().transform.position.y;

        [Fact]
        public void MapLinksLevelsLocksSectionsAndShowsSavedStars()
        {
            // Stars total 3 + 1 + 0 = 4, and 4 were already announced, so no unlock dialog shows.
            SetLevel("001", 3);
            SetLevel("002", 1, bonus: 1);
            SetLevel("003", 0, bonus: 1);
            SaveAndReload(4);
            Scenes.Load("ProgressPath");
            Host.Run(30);

            // Main levels 2 to 6 each link back to the level before them.
            for (var n = 2; n <= 6; n++)
            {
                Assert.Same(Item(n - 1), Item(n).linkToPrev.levelPrev);
            }
            // The bonus branch after level 2 links back to level 2 and plays file 003, so the
            // bonus set on 003 is what lights that branch's crown.
            Assert.Same(Item(2), Item(2, true).linkToPrev.levelPrev);
            Assert.Equal("003", Item(2, true).progressPathDataLevel.levelFile);

            // 4 stars: section 2 (needs 4) is open, section 3 (needs 9) is locked.
            Assert.True(Item(4).canPlay);
            Assert.False(Item(5).canPlay);
            Assert.Equal("StarFilled", Item(1).GetComponentInChildren<LevelStars>().star3.sprite.name);
            var stars2 = Item(2).GetComponentInChildren<LevelStars>();
            Assert.Equal("StarFilled", stars2.star1.sprite.name);
            Assert.Equal("StarEmpty", stars2.star2.sprite.name);
            // Level 2's crown shows because its record has levelBonusSuccess set to 1.
            Assert.True(stars2.crown.gameObject.activeSelf);
            Assert.True(Item(2, true).GetComponentInChildren<LevelBonusCrown>().crown.gameObject.activeSelf);
            Assert.Equal("StarEmpty", Item(3).GetComponentInChildren<LevelStars>().star1.sprite.name);
            // Items in a locked section hide their stars.
            Assert.False(Item(5).GetComponentInChildren<LevelStars>().star1.gameObject.activeSelf);
            var gate3 = Object.FindObjectsOfType<SectionGate>().Single(g => g.sectionNumber == 3);
            var gateStars = gate3.GetComponentsInChildren<SectionGateStars>(true).Single();
            Assert.True(gateStars.gameObject.activeSelf);
            Assert.Equal("4 / 9", gateStars.starsCountText.text);
            Assert.Null(Scenes.Find<NewSystemUnlockedDialog>());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TapOnTheSelectedLevelRaisesDetailsAndPlayLoadsTheLevel()
        {
            // With level 1 starred, level 2 has focus, so one tap and one step open its detail
            // dialog. The bonus panel shows for level 2, which has a bonus branch, and Play loads
            // LevelPlay with file 002.
            SetLevel("001", 3);
            SaveAndReload(3);
            Scenes.Load("ProgressPath");
            Host.Run(30);

            // Level 2 is focused: the first level without stars.
            Tap(Item(2).transform.position);
            Host.Step();
            var dialog = Scenes.Find<LevelDetailDialog>();
            Assert.Equal("2", dialog.levelNumberText.text);
            Assert.True(dialog.bonusPanel.gameObject.activeSelf);
            Press(dialog, "PlayButton");
            Host.Run(60);
            Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
            Assert.Equal("002", LevelLoadingStaticData.loadLevel.levelFile);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TapMovesTheMarkerFirstAndIgnoresLockedLevelsAndEmptyPlaces()
        {
            SetLevel("001", 3);
            SaveAndReload(3);
            Scenes.Load("ProgressPath");
            Host.Run(30);

            // Level 3 needs section 2's 4 stars and only 3 are saved, so both this tap and the tap
            // on an empty point leave the marker on level 2 and open nothing.
            Tap(Item(3).transform.position);
            Tap(new Vector2(5, 5));
            Host.Run(60);
            Assert.Null(Scenes.Find<LevelDetailDialog>());
            Assert.Equal(Item(2).transform.position.y, MarkerY(), 3);

            // A tap on an open level without focus first moves the marker there; the dialog
            // appears only after the move, not on the next step.
            Tap(Item(1).transform.position);
            Host.Step();
            Assert.Null(Scenes.Find<LevelDetailDialog>());
            Host.Run(60);
            var dialog = Scenes.Find<LevelDetailDialog>();
            Assert.Equal("1", dialog.levelNumberText.text);
            Assert.Equal("StarFilled", dialog.starImages[2].sprite.name);
            Assert.False(dialog.bonusPanel.gameObject.activeSelf);
            Assert.Equal(Item(1).transform.position.y, MarkerY(), 3);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void LevelWithTutorialBeforeAsksFirst()
        {
            Scenes.Load("ProgressPath");
            Host.Run(30);
            TapAndPlay(1);
            Assert.Null(Scenes.Find<LevelDetailDialog>());
            Assert.Equal("001", LevelLoadingStaticData.loadLevel.levelFile);
            Press(Scenes.Find<LevelTutorialAskDialog>(), "TutorialButton");
            Host.Run(60);
            Assert.Equal("Tutorial_Basics", SceneManager.GetActiveScene().name);

            Scenes.Load("ProgressPath");
            Host.Run(30);
            TapAndPlay(1);
            Press(Scenes.Find<LevelTutorialAskDialog>(), "SkipButton");
            Host.Run(60);
            Assert.Equal("LevelPlay", SceneManager.GetActiveScene().name);
            Assert.Equal("001", LevelLoadingStaticData.loadLevel.levelFile);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void BackToTheMapFromALevelStartsOnThatLevel()
        {
            SetLevel("001", 3);
            SetLevel("002", 3);
            SaveAndReload(6);
            Scenes.PlayLevel("002");
            Host.Run(10);
            // MainMenuButton in the level's play menu returns to the map with start type
            // SelectedLevel, so the marker starts on level 2.
            Press(Scenes.Find<InstancesLevelPlay>().levelPlayCanvas, "GamePlayMenu/MainMenuButton");
            Host.Run(60);
            Assert.Equal("ProgressPath", SceneManager.GetActiveScene().name);
            Assert.Equal(MainSceneStartType.SelectedLevel, LevelLoadingStaticData.mainSceneStartType);
            Assert.Equal(Item(2).transform.position.y, MarkerY(), 3);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ReturnStartsOnTheSelectedLevelThenMovesToTheNextNotPlayed()
        {
            SetLevel("001", 3);
            SetLevel("002", 1);
            // File 004 belongs to main level 3, since 003 is the bonus branch after level 2.
            SetLevel("004", 0, successes: 0);
            SetLevel("005", 1);
            // Stars total 3 + 1 + 0 + 1 = 5, all of them already announced.
            SaveAndReload(5);
            LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.SelectedLevelOrNextIfNotPlayedYet;
            LevelLoadingStaticData.mainStartInSelectedLevelId = "1";
            Scenes.Load("ProgressPath");
            // Right after the load, before any step, the marker is on the selected level 1; the
            // 120 steps then move it on.
            Assert.Equal(Item(1).transform.position.y, MarkerY(), 3);
            Host.Run(120);
            // Level 3 has been played without success: it is the next one not played.
            Assert.Equal(Item(3).transform.position.y, MarkerY(), 2);

            LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.SelectedLevel;
            // Ids are level numbers, and the bonus branch after level 2 is "2_Bonus";
            // SelectedLevel keeps the marker there without moving on.
            LevelLoadingStaticData.mainStartInSelectedLevelId = "2_Bonus";
            Scenes.Load("ProgressPath");
            Host.Run(120);
            Assert.Equal(Item(2, true).transform.position.y, MarkerY(), 3);

            // A locked level is not selected: the map starts above the highest level with stars.
            LevelLoadingStaticData.mainStartInSelectedLevelId = "5";
            Scenes.Load("ProgressPath");
            Host.Run(120);
            // Level 4, file 005, is the highest level with stars.
            Assert.Equal(Item(4).transform.position.y, MarkerY(), 3);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void NewSectionIsAnnouncedOnce()
        {
            // Stars total 5 against 3 announced. The dialog names section ORBIT, and level 3 stays
            // locked until Ok, which unlocks it, reaches first_system_unlock and saves 5 as
            // announced, so the reload shows no dialog.
            SetLevel("001", 3);
            SetLevel("002", 2);
            SaveAndReload(3);
            Scenes.Load("ProgressPath");
            Host.Run(30);
            var dialog = Scenes.Find<NewSystemUnlockedDialog>();
            Assert.Equal("ORBIT", dialog.sectionNameText.text);
            Assert.False(Item(3).canPlay);
            Assert.False(PlayerAchievementsManager.IsReached("first_system_unlock"));

            Press(dialog, "OkButton");
            Host.Run(30);
            Assert.True(Item(3).canPlay);
            Assert.True(PlayerAchievementsManager.IsReached("first_system_unlock"));
            PlayerProgressData.Load();
            Assert.Equal(5, PlayerProgressData.data.newSystemCheckStarsCount);

            Scenes.Load("ProgressPath");
            Host.Run(30);
            Assert.Null(Scenes.Find<NewSystemUnlockedDialog>());
            Assert.True(Item(3).canPlay);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void SavedProgressReadsBackAndTotalsAreSums()
        {
            Assert.Empty(PlayerProgressData.data.levels);
            // Totals: stars 3 + 2 = 5, score 1200 + 800 = 2000, bonus successes 0 + 1 = 1, seconds
            // 40 + 20 = 60.
            SetLevel("001", 3, 1200, 0, 40);
            SetLevel("003", 2, 800, 1, 20);
            SaveAndReload(4);

            Assert.Equal(1200, PlayerProgressData.FindLevelInfo("001").maxScore);
            Assert.Equal(4, PlayerProgressData.data.newSystemCheckStarsCount);
            Assert.Equal(5, PlayerProgressData.starsCount);
            Assert.Equal(2000, PlayerProgressData.scoreSum);
            Assert.Equal(1, PlayerProgressData.levelBonusSuccessCount);
            Assert.Equal(60, PlayerProgressData.GetTotalPlayedSecondsSum());
            // Stored encrypted under a hashed key only.
            Assert.False(PlayerPrefs.HasKey(PlayerProgressData.cPrefsKey));
            // The raw prefs string under the hashed key differs from the decrypted value.
            Assert.NotEqual(SecurePlayerPrefs.GetString(PlayerProgressData.cPrefsKey, PlayerProgressData.cPrefsPassword), PlayerPrefs.GetString(StoredKey()));
        }

        [Fact]
        public void WrongPasswordOrDamagedValueGivesEmptyProgress()
        {
            SetLevel("001", 3);
            SetLevel("002", 1);
            PlayerProgressData.Save();
            // The decrypted value is Base64 text, which the truncation below relies on.
            var stored = SecurePlayerPrefs.GetString(PlayerProgressData.cPrefsKey, PlayerProgressData.cPrefsPassword);

            // Re-encrypts the same value under another password, so Load, which uses
            // cPrefsPassword, finds no progress.
            SecurePlayerPrefs.SetString(PlayerProgressData.cPrefsKey, stored, "wrong password");
            PlayerProgressData.Load();
            Assert.Empty(PlayerProgressData.data.levels);

            var bytes = Convert.FromBase64String(stored);
            // Cuts ten bytes off the decoded value, re-encodes it and stores it with the right
            // password, so only the content is broken.
            SecurePlayerPrefs.SetString(PlayerProgressData.cPrefsKey, Convert.ToBase64String(bytes.Take(bytes.Length - 10).ToArray()), PlayerProgressData.cPrefsPassword);
            PlayerProgressData.Load();
            Assert.Empty(PlayerProgressData.data.levels);

            // The encrypted value itself damaged in the prefs.
            PlayerPrefs.SetString(StoredKey(), "garbage!!");
            // Each of these failures leaves the levels empty and starsCount at 0; Load does not
            // throw.
            PlayerProgressData.Load();
            Assert.Empty(PlayerProgressData.data.levels);
            Assert.Equal(0, PlayerProgressData.starsCount);
        }

        [Fact]
        public void BackKeyAsksToExitAndYesQuits()
        {
            Scenes.Load("ProgressPath");
            Host.Run(30);
            Host.PressKey(KeyCode.Escape);
            Host.Run(30);
            var confirm = Scenes.Find<ConfirmDialog>();
            Assert.Equal(GlobalManager.Localization.GetText("AppExitConfirmDialogTitle"), confirm.titleText.text);
            Press(confirm, "NoButton");
            Host.Run(30);
            Assert.Null(Scenes.Find<ConfirmDialog>());

            // Asked again; the back key on the open question closes it without a second one.
            Host.PressKey(KeyCode.Escape);
            Host.Run(30);
            Assert.NotNull(Scenes.Find<ConfirmDialog>());
            Host.PressKey(KeyCode.Escape);
            Host.Run(30);
            Assert.Null(Scenes.Find<ConfirmDialog>());
            Assert.False(Application.quitRequested);

            Host.PressKey(KeyCode.Escape);
            Host.Run(30);
            Press(Scenes.Find<ConfirmDialog>(), "YesButton");
            Host.Run(30);
            Assert.True(Application.quitRequested);
            Assert.Empty(Host.exceptions);
        }
    }
}
