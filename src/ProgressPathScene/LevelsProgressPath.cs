/*
 * Builds and runs a scrollable level map from the children of its own transform. Start indexes the
 * level items and binds each one to its ProgressPathData level and section. It links the levels
 * with generated LevelLink objects, places the section gates on those links and groups the levels
 * and gates under their SectionInfo. It then sets each section's lock state from the player's
 * stars, focuses a starting level and may show a new-system-unlocked dialog. On every frame an
 * active-point marker eases toward the selected level and the camera follows the scroll view.
 * Clicking a playable level moves the marker there and opens that level's detail dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using Shared;
using JetBrains.Annotations;
using Services;
using UnityEngine;
using UnityEngine.UI;

namespace ProgressPathScene
{
    public class LevelsProgressPath : MonoBehaviour
    {
        /// <summary>
        /// SmoothDamp limits for the marker: at most 300 units per second, and about 0.2 seconds to
        /// close the gap.
        /// </summary>
        private const float cActivePointMaxSpeed = 300f;
        private const float cActivePointSmoothTime = 0.2f;
        /// <summary>
        /// When the marker comes within 0.3 world units of its target, a pending level-detail
        /// dialog may open before the move fully settles.
        /// </summary>
        private const float cDialogRaiseRadiusTolerance = 0.3f;

        public Material levelLinkMaterial;

        public GameObject activePointPrefab;
        public ProgressPathData progressPathData;
        GameObject _activePointGameObject;

        /// <summary>
        /// Holds every level item, regular and bonus, and is filled once near the end of Start. It
        /// is used for click hit tests, the level-id lookup and section grouping.
        /// </summary>
        private readonly List<LevelItem> _levelItemsAll = new List<LevelItem>();
        /// <summary>
        /// Maps each regular (non-bonus) level number to its item. Add throws on a duplicate key,
        /// so each regular level number may appear only once among the children.
        /// </summary>
        private readonly Dictionary<int, LevelItem> _levelDictionary = new Dictionary<int, LevelItem>();
        /// <summary>
        /// Regular levels sorted by level number. This order defines the link chain and the upward
        /// and downward searches, and index 0 is the last-resort focus.
        /// </summary>
        private List<LevelItem> _levelItems;
        /// <summary>
        /// Bonus levels. Each one is linked from the regular level that has the same number.
        /// </summary>
        private readonly List<LevelItem> _levelItemsBonuses = new List<LevelItem>();
        private List<SectionInfo> _sectionInfos = new List<SectionInfo>();
        /// <summary>
        /// The last section in sorted order whose star requirement the player meets.
        /// InitSectionsVisibility sets it.
        /// </summary>
        private SectionInfo _lastUnlockedSection;
        /// <summary>
        /// Set when the star requirement of _lastUnlockedSection is above the stored
        /// newSystemCheckStarsCount.
        /// </summary>
        private bool _newSystemUnlocked = false;

        public ScrollRect scrollView;
        public Transform cameraObject;
        /// <summary>
        /// The world-space height that the scroll view's 0..1 normalized range covers. It is used
        /// both for the camera offset and for scroll targets.
        /// </summary>
        public float scrollHeight = 98;
        LevelItem _selectedLevelItem;
        Vector3 _activePointTargetPosition;
        Vector3 _activePointCurrentVelocity;
        bool _activePointMoveToLevelActive;
        /// <summary>
        /// These three flags form a one-shot handshake for each move. WillRaise asks for the dialog
        /// when the move ends, Raise is set once the marker is within tolerance, and Raised stops a
        /// second firing. Raised starts true, so nothing is pending before the first move.
        /// </summary>
        bool _activePointMoveAfterActionRaised = true;
        bool _activePointMoveAfterActionRaise;
        bool _activePointMoveAfterActionWillRaise;

        protected void Awake()
        {
            // Resets the time scale to 1 so that the scaled-time WaitForSeconds delays and the
            // SmoothDamp movement below keep progressing even if the time scale was left at zero.
            Time.timeScale = 1;
        }

        protected void Start()
        {
            var sectionGateList = new List<SectionGate>();

            for (int n = 0; n < transform.childCount; n++)
            {
                var child = transform.GetChild(n);

                var levelItem = child.GetComponent<LevelItem>();
                if (levelItem != null)
                {
                    // An empty bonusName marks a regular level. Any other value marks a bonus
                    // level, which shares its number with the regular level it branches from.
                    if (String.IsNullOrEmpty(levelItem.bonusName))
                    {
                        _levelDictionary.Add(levelItem.levelNumber, levelItem);
                    }
                    else
                    {
                        _levelItemsBonuses.Add(levelItem);
                    }

                    // The data level must match both the number and the bonus name. If none
                    // matches, FirstOrDefault gives null, and that null is passed to
                    // AssignProgressPathData as is.
                    var dataLevel = progressPathData.levels.FirstOrDefault(ppdl => ppdl.levelNumber == levelItem.levelNumber && ppdl.bonusName == levelItem.bonusName);
                    // Picks the first section whose inclusive range fromLevelNumber..toLevelNumber
                    // contains the level number. For example, level 12 falls into a section
                    // spanning 11..20.
                    var section = progressPathData.sections.FirstOrDefault(s => levelItem.levelNumber >= s.fromLevelNumber && !(levelItem.levelNumber > s.toLevelNumber));
                    levelItem.AssignProgressPathData(dataLevel, section);
                }

                var sectionInfo = child.GetComponent<SectionInfo>();
                if (sectionInfo != null)
                {
                    // sectionNumber is 1-based. A value of 0, or one beyond the data's section
                    // count, throws here.
                    var section = progressPathData.sections[sectionInfo.sectionNumber - 1];
                    sectionInfo.AssignProgressPathData(section);
                    _sectionInfos.Add(sectionInfo);
                }

                var sectionGate = child.GetComponent<SectionGate>();
                if (sectionGate != null)
                {
                    var section = progressPathData.sections[sectionGate.sectionNumber - 1];
                    sectionGate.AssignProgressPathData(section);
                    sectionGateList.Add(sectionGate);
                }
            }

            LevelItem prevLevel = null;
            // Sorting by number builds the chain in level order, whatever order the children have
            // in the hierarchy.
            _levelItems = _levelDictionary.Values.OrderBy(o => o.levelNumber).ToList();
            // Each consecutive pair gets a new child GameObject with a LevelLink wired both ways.
            // The lowest level gets no incoming link.
            foreach (var itemInScene in _levelItems)
            {
                if (prevLevel != null)
                {
                    var goLink = new GameObject();
                    goLink.transform.name = "LinkTo_" + itemInScene.levelNumber;
                    goLink.transform.parent = transform;
                    var levelLink = goLink.AddComponent<LevelLink>();
                    levelLink.levelPrev = prevLevel;
                    prevLevel.linkToNext = levelLink;
                    levelLink.levelNext = itemInScene;
                    itemInScene.linkToPrev = levelLink;
                    InitLink(levelLink);
                }

                prevLevel = itemInScene;
            }

            foreach (var itemInScene in _levelItemsBonuses)
            {
                // TryGetValue leaves prevLevel null when no regular level has this number, so such
                // a bonus gets no link. Assigning linkToNext replaces the link to the next regular
                // level that the loop above set.
                _levelDictionary.TryGetValue(itemInScene.levelNumber, out prevLevel);
                if (prevLevel != null)
                {
                    var goLink = new GameObject();
                    goLink.transform.name = "LinkTo_" + itemInScene.levelNumber + "_" + itemInScene.bonusName;
                    goLink.transform.parent = transform;
                    var levelLink = goLink.AddComponent<LevelLink>();
                    levelLink.levelPrev = prevLevel;
                    prevLevel.linkToNext = levelLink;
                    levelLink.levelNext = itemInScene;
                    itemInScene.linkToPrev = levelLink;
                    InitLink(levelLink);
                }
            }

            // Each gate is moved onto the link that enters the first level of its section. Gates
            // whose first level is missing or has no incoming link, such as level 1, stay where
            // they were placed.
            foreach (var sectionGate in sectionGateList)
            {
                LevelItem sectionGateLevel;
                _levelDictionary.TryGetValue(sectionGate.progressPathDataSection.fromLevelNumber, out sectionGateLevel);
                if (sectionGateLevel != null && sectionGateLevel.linkToPrev != null)
                {
                    sectionGate.SetLevelLinkAttached(sectionGateLevel.linkToPrev);
                }
            }

            // The order of a Dictionary's values is not defined, so this list has no guaranteed
            // order.
            _levelItemsAll.AddRange(_levelDictionary.Values.Concat(_levelItemsBonuses));

            // Sorted so that index sectionNumber - 1 finds a section. This holds only if the
            // section numbers run 1, 2, 3 and so on with no gaps.
            _sectionInfos = _sectionInfos.OrderBy(s => s.sectionNumber).ToList();
            foreach (var levelItem in _levelItemsAll)
            {
                // A level whose section number is above the count of SectionInfo objects is only
                // logged. It stays ungrouped, so InitVisibility never sets its lock state.
                if (_sectionInfos.Count >= levelItem.sectionNumber)
                {
                    _sectionInfos[levelItem.sectionNumber - 1].AssignLevelItem(levelItem);
                }
                else
                {
                    Debug.LogWarning(String.Format("Can't add level {0} to section {1}!", levelItem.levelNumber, levelItem.sectionNumber));
                }
            }
            foreach (var sectionGate in sectionGateList)
            {
                if (_sectionInfos.Count >= sectionGate.sectionNumber)
                {
                    _sectionInfos[sectionGate.sectionNumber - 1].AssignSectionGate(sectionGate);
                }
                else
                {
                    Debug.LogWarning(String.Format("Can't add section gate to section {0}!", sectionGate.sectionNumber));
                }
            }

            // This must run after the levels and gates are grouped, because InitVisibility pushes
            // each section's lock state to its grouped items.
            InitSectionsVisibility();

            // The marker has to exist before FocusLevelAfterStart, which moves it at once onto the
            // focused level.
            _activePointGameObject = Instantiate(activePointPrefab);

            // Open last opened level
            FocusLevelAfterStart();

            // The callback that runs when the dialog is done plays the unlock, records the star
            // check and focuses a level again.
            if (_newSystemUnlocked)
            {
                GlobalManager.instance.ShowDialog<NewSystemUnlockedDialog>(d =>
                {
                    d.InitDialog(_lastUnlockedSection.progressPathDataSection);
                    d.actionAfterDone += NewSystemUnlockedDialogAfter;
                });
            }
        }
        /// <summary>
        /// Runs after the new-system dialog closes, whatever its result. It records the star check,
        /// reveals the section that InitSectionsVisibility held locked, marks the achievement and
        /// focuses a level again.
        /// </summary>
        private void NewSystemUnlockedDialogAfter(PopupDialogResult popupDialogResult)
        {
            if (_lastUnlockedSection != null && _newSystemUnlocked)
            {
                PlayerProgressData.SetNewSystemCheckStarsCount();
                Debug.Log("System unlock animation ...");
                _lastUnlockedSection.DoSystemUnlockAnimation();
                PlayerAchievementsManager.SetReached("first_system_unlock");
                FocusLevelAfterStart();
            }
        }

        /// <summary>
        /// A section is unlocked when its starsRequired is at most the player's stars. Walking the
        /// sections in order leaves _lastUnlockedSection on the last such one. Example:
        /// requirements of 0, 30 and 60 with 45 stars unlock the first two and pick the second. If
        /// that section's requirement is above the stored check count, the unlock is new: the
        /// section stays shown as locked for now, and _newSystemUnlocked makes Start show the
        /// dialog.
        /// </summary>
        private void InitSectionsVisibility()
        {
            var playerStarsCount = PlayerProgressData.starsCount;
            int checkStarsCount = PlayerProgressData.data.newSystemCheckStarsCount;
            foreach (var sectionInfo in _sectionInfos)
            {
                var isLocked = sectionInfo.progressPathDataSection.starsRequired > playerStarsCount;
                if (!isLocked)
                {
                    _lastUnlockedSection = sectionInfo;
                }
                sectionInfo.isLocked = isLocked;
            }
            if (_lastUnlockedSection != null)
            {
                var unlockAlreadyChecked = _lastUnlockedSection.progressPathDataSection.starsRequired <= checkStarsCount;
                if (!unlockAlreadyChecked)
                {
                    _newSystemUnlocked = true;
                    _lastUnlockedSection.isLocked = true;
                }
            }
            foreach (var sectionInfo in _sectionInfos)
            {
                sectionInfo.InitVisibility();
            }
        }

        protected void Update()
        {
            // The dialog trigger is checked before the marker moves, so the dialog opens on the
            // frame after the marker comes within tolerance.
            ActivePointMoveUpdate();
            UpdateScrollPosition();
        }

        /// <summary>
        /// Chooses the level to centre on. In either selected-level start mode, it is the playable
        /// level with the requested id. Otherwise it is the top unplayed level or the top level,
        /// and failing that the first level. In the "or next if not played" mode, a regular focused
        /// level also yields the first playable level with no successful play, counting from that
        /// level itself. That level is selected 0.3 s later, and the marker appears after 0.4 s.
        /// </summary>
        void FocusLevelAfterStart()
        {
            LevelItem levelToFocus = null;
            LevelItem levelToSelect = null;
            var levelTopNonPlayed = FindOutTopNonPlayedOrTopLevel();
            if (LevelLoadingStaticData.mainSceneStartType == MainSceneStartType.SelectedLevel && LevelLoadingStaticData.mainStartInSelectedLevelId != null)
            {
                levelToFocus = FindOutLevelToPlay(LevelLoadingStaticData.mainStartInSelectedLevelId);
            }
            if (LevelLoadingStaticData.mainSceneStartType == MainSceneStartType.SelectedLevelOrNextIfNotPlayedYet && LevelLoadingStaticData.mainStartInSelectedLevelId != null)
            {
                levelToFocus = FindOutLevelToPlay(LevelLoadingStaticData.mainStartInSelectedLevelId);
                if (levelToFocus != null && !levelToFocus.isBonusLevel)
                {
                    levelToSelect = FindOutNextNotPlayed(levelToFocus);
                }
            }
            if (levelToFocus == null)
            {
                levelToFocus = levelTopNonPlayed;
            }
            if (levelToFocus == null)
            {
                // Indexing [0] throws when the scene has no regular levels.
                levelToFocus = _levelItems[0];
            }
            SelectAndFocusLevel(levelToFocus, true, true);
            if (levelToSelect != null)
            {
                StartCoroutine(SelectAndFocusDelayed(levelToSelect));
            }

            StartCoroutine(ShowActivePointDelayed());
        }

        System.Collections.IEnumerator ShowActivePointDelayed()
        {
            yield return new WaitForSeconds(0.4F);
            _activePointGameObject.GetComponent<ActivePointObject>().ShowPoint();
        }

        System.Collections.IEnumerator SelectAndFocusDelayed(LevelItem levelSelected)
        {
            yield return new WaitForSeconds(0.3F);
            SelectAndFocusLevel(levelSelected, true, false);
        }

        /// <summary>
        /// Returns the first playable level, regular or bonus, whose data levelId equals
        /// LevelLoadingStaticData.mainStartInSelectedLevelId. Returns null if there is none.
        /// </summary>
        LevelItem FindOutLevelToPlay(string levelId)
        {
            return _levelItemsAll.FirstOrDefault(li => li.canPlay && li.progressPathDataLevel.levelId == LevelLoadingStaticData.mainStartInSelectedLevelId);
        }

        /// <summary>
        /// Scans the regular levels upward from the given one, including it. Returns the first
        /// playable level that has no progress record or zero successful plays. Returns null when
        /// the given level is not in the regular list or no level qualifies.
        /// </summary>
        LevelItem FindOutNextNotPlayed(LevelItem levelItem)
        {
            var index = _levelItems.IndexOf(levelItem);
            if (index != -1)
            {
                for (; index < _levelItems.Count; index++)
                {
                    var candidate = _levelItems[index];
                    if (candidate.canPlay)
                    {
                        if (candidate.playerProgressLevelInfo == null || candidate.playerProgressLevelInfo.playedCountSuccess == 0)
                        {
                            return candidate;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the regular levels from the highest number down. It keeps the lowest playable
        /// zero-star level seen so far and stops at the first playable level with stars. Example:
        /// levels 1-3 have stars and 4-5 are playable with none; 5 and then 4 are kept, 3 stops the
        /// walk, and 4 is returned. If the highest playable level already has stars, that level is
        /// returned. If no level is playable, the result is null.
        /// </summary>
        LevelItem FindOutTopNonPlayedOrTopLevel()
        {
            LevelItem result = null;
            for (var index = _levelItems.Count - 1; index >= 0; index--)
            {
                var candidate = _levelItems[index];
                if (candidate.canPlay)
                {
                    if (candidate.playerProgressLevelInfo == null || candidate.playerProgressLevelInfo.starsCount == 0)
                    {
                        result = candidate;
                    }
                    if (candidate.playerProgressLevelInfo != null && candidate.playerProgressLevelInfo.starsCount > 0)
                    {
                        if(result == null)
                        {
                            result = candidate;
                        }
                        break;
                    }
                }
            }
            return result;
        }

        void UpdateScrollPosition()
        {
            // Maps the 0..1 scroll position to a camera height of 0..scrollHeight, with z fixed at
            // 5. For example, 0.5 with the default 98 gives 49.
            var normalizedPosFactor = scrollView.normalizedPosition.y * scrollHeight;
            cameraObject.localPosition = new Vector3(0, normalizedPosFactor, 5);
        }

        void SelectAndFocusLevel(LevelItem levelItem, bool toCenter, bool immediately)
        {
            ScrollToLevel(levelItem, toCenter, immediately);
            MoveActivePointToLevelItem(levelItem, immediately);
        }

        void ScrollToLevel(LevelItem levelItem, bool toCenter, bool immediately)
        {
            var posY = levelItem.transform.position.y;

            ScrollToWorldPointPosY(posY, toCenter, immediately);
        }

        /// <summary>
        /// Shifts the target down by 3 units to centre it, or by 1 unit otherwise. It then divides
        /// by scrollHeight and clamps to 0..1. Example: a level at y = 52 with toCenter gives (52 -
        /// 3) / 98 = 0.5.
        /// </summary>
        void ScrollToWorldPointPosY(float positionY, bool toCenter, bool immediately)
        {
            if (toCenter)
            {
                positionY -= 3;
            }
            else
            {
                positionY -= 1;
            }
            var vertScrollNormalizedValue = positionY / scrollHeight;
            if (immediately)
            {
                scrollView.verticalNormalizedPosition = Mathf.Clamp01(vertScrollNormalizedValue);
            }
            else
            {
                StartCoroutine(ScrollViewToNormalizedPos(Mathf.Clamp01(vertScrollNormalizedValue)));
            }
        }

        System.Collections.IEnumerator ScrollViewToNormalizedPos(float vertScrollNormalizedValue)
        {
            const float cMoveTime = 0.3F;
            // Tweens from the current position to the target over 0.3 s. iTween calls
            // TweenOnUpdateCallBack by name on this object at each step.
            iTween.ValueTo(gameObject, iTween.Hash("from", scrollView.verticalNormalizedPosition, "to", vertScrollNormalizedValue, "time", cMoveTime, "onupdatetarget", gameObject, "onupdate", "TweenOnUpdateCallBack", "easetype", iTween.EaseType.easeInOutCubic));
            yield return new WaitForSeconds(cMoveTime);
        }

        /// <summary>
        /// iTween invokes this through the "onupdate" string, so renaming it breaks the scroll
        /// tween.
        /// </summary>
        [UsedImplicitly]
        // ReSharper disable once UnusedMember.Local
        void TweenOnUpdateCallBack(float floatValue)
        {
            scrollView.verticalNormalizedPosition = Mathf.Clamp01(floatValue);
        }

        void InitLink(LevelLink levelLink)
        {
            levelLink.SetMeshRenderMaterial(levelLinkMaterial);
        }

        public void OnPointerClick(Vector2 worldPosition)
        {
            // Hit-tests every level by its distance from the click against cLevelPointRadius and
            // takes the first hit. A click on another playable level moves the marker there and
            // opens the dialog when it arrives. A click on the level already selected opens the
            // dialog at once. Non-playable levels are ignored.
            var levelMouseOver = _levelItemsAll.FirstOrDefault(li => Math.Abs((((Vector2)li.transform.position) - worldPosition).magnitude) < LevelItem.cLevelPointRadius);
            if (levelMouseOver != null)
            {
                if (levelMouseOver != _selectedLevelItem)
                {
                    if (levelMouseOver.canPlay)
                    {
                        MoveActivePointToLevelItem(levelMouseOver, false, true);
                    }
                }
                else
                {
                    ActivePointMoveAfterAction();
                }
            }
        }

        /// <summary>
        /// Resets the dialog handshake for the new target and keeps the marker's own z, so only x
        /// and y change. An immediate move snaps into place without sound. An animated move starts
        /// SmoothDamp in Update and plays the selection sound. _selectedLevelItem changes at once,
        /// before the marker arrives.
        /// </summary>
        void MoveActivePointToLevelItem(LevelItem levelItem, bool immediately, bool raiseActionAfter = false)
        {
            _activePointMoveAfterActionRaised = false;
            _activePointMoveAfterActionRaise = false;
            _activePointMoveAfterActionWillRaise = raiseActionAfter;
            _activePointTargetPosition = new Vector3(levelItem.transform.position.x, levelItem.transform.position.y, _activePointGameObject.transform.position.z);
            if (immediately)
            {
                _activePointGameObject.transform.position = _activePointTargetPosition;
            }
            else
            {
                _activePointMoveToLevelActive = true;
            }
            _selectedLevelItem = levelItem;
            if (!immediately)
            {
                AudioManager.PlaySound(SoundClipType.ProgressPathLevelSelected);
            }
        }

        void ActivePointMoveUpdate()
        {
            // Fires once per move: it clears Raise and sets Raised before opening the dialog.
            if (_activePointMoveAfterActionWillRaise && _activePointMoveAfterActionRaise && !_activePointMoveAfterActionRaised)
            {
                _activePointMoveAfterActionRaise = false;
                _activePointMoveAfterActionRaised = true;
                ActivePointMoveAfterAction();
            }
            if (_activePointMoveToLevelActive)
            {
                var newPos = Vector3.SmoothDamp(_activePointGameObject.transform.position, _activePointTargetPosition,
                    ref _activePointCurrentVelocity, cActivePointSmoothTime, cActivePointMaxSpeed);
                if (!_activePointMoveAfterActionRaised)
                {
                    var newPosDist = newPos - _activePointTargetPosition;
                    if (newPosDist.magnitude < cDialogRaiseRadiusTolerance)
                    {
                        _activePointMoveAfterActionRaise = true;
                    }
                }
                // Within 0.001 units the marker snaps exactly onto the target and the movement
                // stops.
                if ((newPos - _activePointTargetPosition).magnitude < 0.001F)
                {
                    _activePointMoveToLevelActive = false;
                    newPos = _activePointTargetPosition;
                }
                _activePointGameObject.transform.position = newPos;
            }
        }

        /// <summary>
        /// Opens the detail dialog for the selected level and scrolls it into view with the smaller
        /// 1-unit offset, animated.
        /// </summary>
        void ActivePointMoveAfterAction()
        {
            if (_selectedLevelItem != null)
            {
                GlobalManager.instance.ShowDialog<LevelDetailDialog>(d => d.InitDialog(_selectedLevelItem.progressPathDataLevel));
                ScrollToLevel(_selectedLevelItem, false, false);
            }
        }
    }
}
