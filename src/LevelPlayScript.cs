/*
 * Plays one level from load to result. Awake measures the orthographic view, loads the level
 * resource into the playground in one call and puts the cursor on the start cell. After that,
 * Update advances the level time, the move in progress and the upward scroll every frame. A player
 * gesture picks a link from the active cell and starts a CursorMoveInfo. UpdateCursorMove slides
 * the cursor along that link until FinishMove gives it to the end cell and runs the cell's enter
 * rule, which may chain further moves through MoveToCellFromBehaviour or GoToCellImmediately. The
 * level ends only once, through EndCellEntered or ActionPlayerGameOver, which freeze play, save
 * progress and coins, log the end and show a panel after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.PlayStats;
using Common;
using Services;
using Shared;
using UnityEngine;

/// <summary>
/// Runs a level: loads it into the playground, moves the cursor along links from the player's
/// gestures, scrolls the view up, keeps score, stars and time, runs the cells' rules and ends the
/// level in success or game over.
/// </summary>
public class LevelPlayScript : SingletonMonoBehaviour<LevelPlayScript>, ILevelAfterInfo
{
    /// <summary>
    /// A move in progress; a teleport jump has no link.
    /// </summary>
    public class CursorMoveInfo : IMoveInfo
    {
        public LinkObject link { get; internal set; }

        public CellObject startCell { get; internal set; }

        public CellObject endCell { get; internal set; }

        public float speed { get; internal set; }

        public bool isBehaviourMove { get; internal set; }

        /// <summary>
        /// Points paid when the move finishes. StartMove sets them only when the link's reward was
        /// still untaken; otherwise they stay 0.
        /// </summary>
        public int score { get; internal set; }

        /// <summary>
        /// Taken from the gesture for player moves. Behaviour moves and jumps reuse the accuracy of
        /// the last accepted player move.
        /// </summary>
        public float accuracy { get; internal set; }

        public PlayControlFlags controlFlags { get; internal set; }

        public bool moveWithLinkReward { get; internal set; }

        /// <summary>
        /// Captured when the move begins, from the end cell's visited flag.
        /// </summary>
        public bool endCellFirstVisit { get; internal set; }

        /// <summary>
        /// StartMove sets this to the start cell, and GoToCellImmediately to the target.
        /// UpdateCursorMove switches it to the end cell once the cursor passes the midpoint of the
        /// path.
        /// </summary>
        public CellObject nearestCell { get; internal set; }

        /// <summary>
        /// Distance along the path from the cursor to nearestCell, which is never more than half
        /// the link length.
        /// </summary>
        public float nearestCellDistance { get; internal set; }

        /// <summary>
        /// World distance travelled so far. It grows by speed times frame time until it reaches the
        /// current distance between the two cells.
        /// </summary>
        internal float distanceDone;
    }

    private const string cLevelsResourcesFolder = "Levels/";
    // Points for the first pass over a link.
    private const int cLinkMoveScore = 100;
    /// <summary>
    /// World units per second, used when the playground's own speed is 0.01 or less.
    /// </summary>
    private const float cDefaultMoveSpeed = 6f;
    /// <summary>
    /// Turbo and slow-down multiply together, so with both flags set the speed is 6 * 2 * 0.5 = 6,
    /// the same as the base.
    /// </summary>
    private const float cTurboSpeedFactor = 2f;
    private const float cSlowDownSpeedFactor = 0.5f;
    /// <summary>
    /// Becomes scrollSpeedCoef while any ModifierBoosterTimeAnomaly is active, which halves the
    /// automatic scroll.
    /// </summary>
    private const float cTimeAnomalyScrollSpeedCoef = 0.5f;
    // At the start the start cell sits a quarter of the view above its bottom edge.
    private const float cStartCellViewHeight = 0.25f;
    // The view moves up faster than it scrolls when the cursor goes above 60% of its height.
    private const float cCursorMaxViewHeight = 0.6f;
    /// <summary>
    /// Both delays are in seconds of scaled time, counted by WaitForSeconds.
    /// </summary>
    private const float cGameOverPanelDelay = 1.5f;
    private const float cLevelCompletedPanelDelay = 1f;

    public event TouchGestureStartHandler TouchGestureStart;
    public event TouchGestureTapHandler TouchGestureTap;
    public event TouchGestureMoveHandler TouchGestureEnd;
    public event SimpleEvent MoveEnd;
    public event SimpleEvent CameraPositionUpdated;

    /// <summary>
    /// Fed at level start and at each move's begin and end, then read by SaveLevelResult for the
    /// achievement counters and best values.
    /// </summary>
    private readonly PlayStatsManager _playStats = new PlayStatsManager();
    /// <summary>
    /// Keyed by the concrete type of the prefab, so each modifier kind keeps a single live instance
    /// under this object.
    /// </summary>
    private readonly Dictionary<Type, PlayControlModifier> _modifiers = new Dictionary<Type, PlayControlModifier>();
    /// <summary>
    /// How often each symbol has been switched on. A missing key reads as zero.
    /// </summary>
    private readonly Dictionary<CellSymbolType, int> _symbolsCount = new Dictionary<CellSymbolType, int>();

    private Camera _camera;
    private bool _isTutorial;
    private float _tutorialScrollSpeed;
    private bool _tutorialStartPlaced;
    private PlayControlFlags _controlFlags;
    /// <summary>
    /// Starts at 1 so that a behaviour move made before any player move still has a full accuracy.
    /// </summary>
    private float _lastPlayerAccuracy = 1f;
    /// <summary>
    /// Set by the first save, so SaveLevelTryAgain does not record a second result for the same
    /// attempt.
    /// </summary>
    private bool _levelResultSaved;

    public LevelPlaygroundScript playground { get; private set; }

    public PlayStatsManager playStats
    {
        get { return _playStats; }
    }

    public ProgressPathLevel levelCurrent { get; private set; }

    public string levelId
    {
        get { return levelCurrent != null ? levelCurrent.levelId : null; }
    }

    public bool loadingLevel { get; private set; }

    /// <summary>
    /// The y of the bottom edge of the view.
    /// </summary>
    public float paralaxCameraPosition { get; private set; }

    /// <summary>
    /// World size of the view.
    /// </summary>
    public Vector2 sceneWindowSize { get; private set; }

    /// <summary>
    /// 1 normally. ResolveControlFlags sets 0.5 while the time anomaly is active.
    /// </summary>
    public float scrollSpeedCoef { get; private set; }

    /// <summary>
    /// The cell the cursor stands on; null while a move is in progress.
    /// </summary>
    public CellObject activeCell { get; private set; }

    /// <summary>
    /// Not null exactly while a move runs, and during that time activeCell is null.
    /// </summary>
    public CursorMoveInfo activeCursorMoveInfo { get; private set; }

    /// <summary>
    /// The active cell's position while the cursor stands still, or the interpolated point while it
    /// moves. UpdateScroll uses it for the upward pull and the roll-out check.
    /// </summary>
    public Vector2 activeCursorPosition { get; private set; }

    /// <summary>
    /// The link of the move that entered the active cell; null after a teleport jump or a placement.
    /// </summary>
    public LinkObject lastLink { get; private set; }

    public bool teleportIsActive { get; private set; }

    /// <summary>
    /// The level time at which teleports last went from off to on. Calling activate again while
    /// they are on keeps it.
    /// </summary>
    public float teleportAnimSyncTime { get; private set; }

    public int score { get; private set; }

    public int starsCount { get; private set; }

    public float levelTime { get; private set; }

    public bool isPaused { get; private set; }

    /// <summary>
    /// True once the level has ended, in success or game over.
    /// </summary>
    public bool isFrozen { get; private set; }

    public GameEndReason gameEndReason { get; private set; }

    public Vector2 gameEndActivePointPosition { get; private set; }

    /// <summary>
    /// The played count stored before this attempt. SendLevelEnd adds one to it as the try counter.
    /// </summary>
    public int endStatsPlayedCountBefore { get; private set; }

    public bool endStatsFirstSuccess { get; private set; }

    /// <summary>
    /// Set only by a successful save. It stays 0 after a failure.
    /// </summary>
    public int rewardCoins { get; private set; }

    public bool levelBonusCounterEnabled { get; private set; }

    public int levelBonusCounter { get; private set; }

    public bool levelBonusCompleted { get; private set; }

    #region Unity events

    protected void Awake()
    {
        // The scroll runs at full rate until a modifier changes it.
        scrollSpeedCoef = 1f;
        _camera = Camera.main;
        // The orthographic size is half the view height. For example, size 5 and aspect 0.5625
        // give a view of 5.625 by 10 world units.
        sceneWindowSize = new Vector2(2f * _camera.orthographicSize * _camera.aspect, 2f * _camera.orthographicSize);

        paralaxCameraPosition = _camera.transform.position.y - sceneWindowSize.y * 0.5f;

        playground = FindObjectOfType<LevelPlaygroundScript>();
        _isTutorial = InstancesLevelPlay.isTutorial;
        if (_isTutorial)
        {
            // The tutorial's level is designed in its scene.
            return;
        }

        levelCurrent = LevelLoadingStaticData.loadLevel;
        // The counter runs only for a level that has a bonus type and a positive count.
        levelBonusCounterEnabled = levelCurrent != null && levelCurrent.levelBonusType != LevelBonusType.None && levelCurrent.levelBonusCount > 0;
        levelBonusCounter = levelBonusCounterEnabled ? levelCurrent.levelBonusCount : 0;

        if (playground == null)
        {
            // A scene without a playground gets one as a child of this object.
            var goPlayground = new GameObject("LevelPlayground");
            goPlayground.transform.SetParent(transform, false);
            playground = goPlayground.AddComponent<LevelPlaygroundScript>();
        }

        // Loaded at once, so that whoever created this script sees the level in place.
        LoadLevel(LevelLoadingStaticData.GetLoadLevelFile());

        var startCell = playground.GetStartCell();
        if (startCell != null)
        {
            PlaceCursor(startCell);
            // The start cell sits above the bottom edge by a quarter of the view height. For
            // example, with height 10 and the cell at y 3, the bottom is at 0.5.
            paralaxCameraPosition = startCell.tr.position.y - sceneWindowSize.y * cStartCellViewHeight;
        }
        // Moves the camera to the new bottom edge before the first frame is drawn.
        UpdateCameraPosition();
    }

    protected void Start()
    {
        playStats.NotifyLevelStart(levelCurrent);

        if (!_isTutorial)
        {
            if (StatusInfoPanel.instanceExists)
            {
                StatusInfoPanel.instance.Init();
            }

            // Hides the loading indicator, because the level is already in place from Awake.
            GlobalManager.LoadingProgressHide();
            // The touch controller takes no input while an event system is enabled.
            GlobalManager.EventSystemDisable();
            if (GlobalManager.instanceExists)
            {
                GlobalManager.instance.SetLevelPlayState(true);
                GlobalManager.AnalyticsLogEventProgress(LevelProgressStatus.Start, levelName: GetAnalyticsLevelName(), levelId: levelId);
            }

            if (levelCurrent != null && AudioManager.instanceExists)
            {
                AudioManager.instance.PlayLevelMusic(levelCurrent.musicFile);
            }
        }

        // Started last, so the point appears only after the cursor has been placed.
        StartCoroutine(ShowActivePointCoroutine());
    }

    protected void Update()
    {
        if (_isTutorial && !_tutorialStartPlaced)
        {
            // The scene's playground has found its start cell in its own Start.
            _tutorialStartPlaced = true;
            if (activeCell == null && activeCursorMoveInfo == null && playground != null && playground.GetStartCell() != null)
            {
                PlaceCursor(playground.GetStartCell());
            }
        }

        if (!isFrozen)
        {
            // Uses scaled frame time, so pausing with a time scale of 0 also stops the level
            // clock.
            levelTime += Time.deltaTime;

            // Checked before the move advances: a cell entered during this update may still start
            // its own move at the end of the frame.
            if (!_isTutorial && activeCell != null && activeCell.cellTypeObject.cellType != CellType.LevelEnd && !activeCell.CheckCanMoveFrom())
            {
                ActionPlayerGameOver(GameEndReason.PathMissing);
            }
        }

        if (!isFrozen && activeCursorMoveInfo != null)
        {
            UpdateCursorMove(activeCursorMoveInfo);
        }

        // Runs even after the level is frozen, so the current cell's per-frame rule and the cursor
        // position keep updating.
        if (activeCell != null)
        {
            activeCursorPosition = activeCell.tr.position;
            activeCell.cellTypeObject.PlayerUpdateIfCurrent();
        }

        if (!isFrozen)
        {
            // Frozen levels stop scrolling, which keeps the camera where the game ended.
            UpdateScroll();
        }
    }

    protected void OnDestroy()
    {
        // Restores the time scale, so leaving the level while paused does not keep the rest of the
        // game stopped.
        if (isPaused)
        {
            Time.timeScale = 1f;
        }

        if (GlobalManager.instanceExists)
        {
            GlobalManager.instance.SetLevelPlayState(false);
        }
    }

    #endregion

    #region Level loading

    /// <summary>
    /// While loadingLevel is true, canTakeInput rejects every gesture.
    /// </summary>
    private void LoadLevel(string levelFile)
    {
        loadingLevel = true;
        playground.ClearLevel();

        var levelAsset = Resources.Load<TextAsset>(cLevelsResourcesFolder + levelFile);
        // When the asset is missing, the error is logged, the playground stays empty and levelFile
        // is left unchanged.
        if (levelAsset == null)
        {
            Debug.LogError(string.Format("Level file '{0}' not found!", levelFile));
        }
        else
        {
            using (var stream = new MemoryStream(levelAsset.bytes))
            {
                // The loader is an enumerator. It is drained in the empty loop, so the whole level
                // loads within this call instead of over several frames.
                var loading = playground.LoadFromBson(new BsonReader(stream), false);
                while (loading.MoveNext())
                {
                }
            }
            playground.levelFile = levelFile;
        }

        loadingLevel = false;
    }

    private IEnumerator ShowActivePointCoroutine()
    {
        // One frame later the point already follows the cursor, so its trail starts there.
        yield return null;
        var activePoint = FindObjectOfType<ActivePointObject>();
        if (activePoint != null)
        {
            activePoint.ShowPoint();
        }
    }

    #endregion

    #region Cursor and moves

    /// <summary>
    /// Puts the cursor down without running the cell's enter rule. It also cancels any move and
    /// clears lastLink.
    /// </summary>
    private void PlaceCursor(CellObject cell)
    {
        activeCursorMoveInfo = null;
        lastLink = null;
        activeCell = cell;
        activeCursorPosition = cell.tr.position;
        cell.SetVisited();
        cell.cellTypeObject.isCurrent = true;
    }

    /// <summary>
    /// Precondition: activeCell is not null. activeCell is cleared before the cell's leave rule
    /// runs, so that rule already sees the cursor as moving.
    /// </summary>
    private void LeaveActiveCell(CellObject targetCell)
    {
        var cell = activeCell;
        activeCell = null;
        cell.cellTypeObject.isCurrent = false;
        cell.cellTypeObject.PlayerActionLeaveCell(targetCell);
    }

    private float GetMoveSpeed()
    {
        // A playground speed of 0.01 or less counts as unset and falls back to the default.
        var speed = playground.moveSpeed > 0.01f ? playground.moveSpeed : cDefaultMoveSpeed;
        if ((_controlFlags & PlayControlFlags.TurboSpeed) != 0)
        {
            speed *= cTurboSpeedFactor;
        }
        if ((_controlFlags & PlayControlFlags.SlowDown) != 0)
        {
            speed *= cSlowDownSpeedFactor;
        }
        return speed;
    }

    private void StartMove(LinkObject link, bool isBehaviourMove, float accuracy)
    {
        var startCell = activeCell;
        // The move goes to the other end of the link. MoveToCellFromBehaviour checks beforehand
        // that the active cell is one of the link's ends.
        var endCell = link.cellA == startCell ? link.cellB : link.cellA;
        if (endCell == null)
        {
            // A link with no cell at the far end starts no move, and the cursor stays on its cell.
            return;
        }

        var move = new CursorMoveInfo();
        move.link = link;
        move.startCell = startCell;
        move.endCell = endCell;
        move.speed = GetMoveSpeed();
        move.isBehaviourMove = isBehaviourMove;
        move.accuracy = accuracy;
        move.controlFlags = _controlFlags;
        move.endCellFirstVisit = !endCell.visited;
        move.moveWithLinkReward = !link.moveRewardTaken;
        // The reward is marked taken at the start of the move, so going back over the same link
        // pays nothing. The points themselves are added in FinishMove.
        if (move.moveWithLinkReward)
        {
            link.moveRewardTaken = true;
            move.score = cLinkMoveScore;
        }
        move.nearestCell = startCell;

        // The cell is left before the move is stored, so the move is in place only after the leave
        // rule has run.
        LeaveActiveCell(endCell);
        activeCursorMoveInfo = move;
        playStats.NotifyMoveBegin(move);
        AudioManager.PlaySound(SoundClipType.Move);
    }

    /// <summary>
    /// Example: the cells are 3 apart, the speed is 6 and a frame takes 0.1 s. distanceDone becomes
    /// 0.6, t is 0.2, and the nearest cell is the start cell at 0.6.
    /// </summary>
    private void UpdateCursorMove(CursorMoveInfo move)
    {
        // The cells wobble, so the path is taken from their current positions.
        Vector2 startPosition = move.startCell.tr.position;
        Vector2 endPosition = move.endCell.tr.position;
        var distance = Vector2.Distance(startPosition, endPosition);

        // A step that overshoots the distance ends the move on the end cell, and no remainder
        // carries over into a next move.
        move.distanceDone += move.speed * Time.deltaTime;
        if (move.distanceDone >= distance)
        {
            FinishMove(move);
            return;
        }

        var t = move.distanceDone / distance;
        activeCursorPosition = startPosition + (endPosition - startPosition) * t;
        if (t < 0.5f)
        {
            move.nearestCell = move.startCell;
            move.nearestCellDistance = move.distanceDone;
        }
        else
        {
            move.nearestCell = move.endCell;
            move.nearestCellDistance = distance - move.distanceDone;
        }
    }

    /// <summary>
    /// The state is set first and the enter rule runs last. A rule that starts another move
    /// therefore finds activeCell set and this move already cleared.
    /// </summary>
    private void FinishMove(CursorMoveInfo move)
    {
        activeCursorMoveInfo = null;
        activeCell = move.endCell;
        activeCursorPosition = move.endCell.tr.position;
        lastLink = move.link;

        if (move.link != null)
        {
            // Jumps have no link, so they skip both the link's after-move call and any score.
            move.link.linkTypeObject.AfterMoveTrhough();
        }
        if (move.score != 0)
        {
            ActionAddScore(move.score);
        }

        move.endCell.cellTypeObject.isCurrent = true;
        playStats.NotifyMoveEnd();
        // MoveEnd fires before the cell's enter rule, while the cursor is already on the end cell.
        if (MoveEnd != null)
        {
            MoveEnd();
        }

        move.endCell.cellTypeObject.PlayerActionEnterCell();
    }

    /// <summary>
    /// A move that a cell makes, e.g. a bounce back or a router's exit.
    /// </summary>
    public void MoveToCellFromBehaviour(LinkObject link)
    {
        // Ignored after the level ends or while a move is already running, when activeCell is
        // null.
        if (isFrozen || link == null || activeCell == null)
        {
            return;
        }
        // Only links that touch the active cell are accepted, which StartMove relies on to find
        // the far end.
        if (link.cellA != activeCell && link.cellB != activeCell)
        {
            return;
        }

        StartMove(link, true, _lastPlayerAccuracy);
    }

    /// <summary>
    /// A teleport jump: the cursor is on the target cell at once.
    /// </summary>
    public void GoToCellImmediately(CellObject cell)
    {
        // A jump to the cell the cursor already stands on does nothing.
        if (isFrozen || activeCell == null || cell == null || cell == activeCell)
        {
            return;
        }

        // The move has no link and no score, and its speed stays 0 because it never goes through
        // UpdateCursorMove.
        var move = new CursorMoveInfo();
        move.startCell = activeCell;
        move.endCell = cell;
        move.isBehaviourMove = true;
        move.accuracy = _lastPlayerAccuracy;
        move.controlFlags = _controlFlags;
        move.endCellFirstVisit = !cell.visited;
        move.nearestCell = cell;

        // The cell is left and entered in the same call, so lastLink becomes null and the target's
        // enter rule runs at once.
        LeaveActiveCell(cell);
        playStats.NotifyMoveBegin(move);
        FinishMove(move);
    }

    #endregion

    #region Touch gestures

    /// <summary>
    /// Input is blocked while the level loads, while it is paused and after it has ended.
    /// </summary>
    private bool canTakeInput
    {
        get { return !loadingLevel && !isPaused && !isFrozen; }
    }

    private Vector2 ApplyControlFlags(Vector2 gestureVector)
    {
        // Mirror control swaps left and right.
        if ((_controlFlags & PlayControlFlags.MirrorControl) != 0)
        {
            return new Vector2(-gestureVector.x, gestureVector.y);
        }
        return gestureVector;
    }

    /// <summary>
    /// Only raises the event, and only while input is taken.
    /// </summary>
    public void DoTouchGestureStart()
    {
        if (canTakeInput && TouchGestureStart != null)
        {
            TouchGestureStart();
        }
    }

    /// <summary>
    /// The preview goes through the same mirroring as the real move, so it shows the link the
    /// gesture would take.
    /// </summary>
    public void DoTouchGesturePreview(Vector2 gestureVector)
    {
        if (canTakeInput && activeCell != null)
        {
            activeCell.cellTypeObject.SetMovePreviewVector(ApplyControlFlags(gestureVector));
        }
    }

    public void DoTouchGestureMove(Vector2 gestureVector)
    {
        if (canTakeInput && activeCell != null)
        {
            var cellTypeObject = activeCell.cellTypeObject;
            Vector2 linkVector;
            float accuracy;
            // The accuracy comes out of the link match and is kept only when the move is accepted.
            var link = activeCell.GetLinkFromGestureVector(ApplyControlFlags(gestureVector), out linkVector, out accuracy);
            // IsOpen gets the direction of travel: true when the cursor stands on cellA.
            if (link != null && link.linkTypeObject.IsOpen(link.cellA == activeCell))
            {
                _lastPlayerAccuracy = accuracy;
                StartMove(link, false, accuracy);
            }
            else
            {
                AudioManager.PlaySound(SoundClipType.BadMoveGesture);
            }
            // Uses the cell captured before StartMove, because activeCell is already null once a
            // move has started.
            cellTypeObject.SetMovePreveiwVectorDone();
        }

        // TouchGestureEnd fires even when input is blocked, with the gesture vector before
        // mirroring.
        if (TouchGestureEnd != null)
        {
            TouchGestureEnd(gestureVector);
        }
    }

    /// <summary>
    /// point is in world space; camera is null for the tutorial's taps.
    /// </summary>
    public void DoTouchGestureTap(Vector2 point, Vector2 screenPosition, Camera camera)
    {
        if (canTakeInput)
        {
            // The status panel is checked first and may pause the game, which the following check
            // then respects.
            if (camera != null && StatusInfoPanel.instanceExists)
            {
                StatusInfoPanel.instance.CheckClick(screenPosition, camera);
            }

            // A tap on the menu corner has just paused the game and goes no further.
            if (!isPaused)
            {
                var cell = FindCellAtPoint(point);
                if (cell != null)
                {
                    cell.cellTypeObject.DoTouchGestureTap();
                }
            }
        }

        // Listeners get every tap, whether or not input was taken.
        if (TouchGestureTap != null)
        {
            TouchGestureTap(point);
        }
    }

    public void DoTouchDualGesture()
    {
        // Boosters cannot be chosen in the tutorial.
        if (canTakeInput && !_isTutorial)
        {
            SingletonMonoBehaviour<InstancesLevelPlay>.instance.levelPlayCanvas.ShowBoostersSelectMenu();
        }
    }

    /// <summary>
    /// Returns the active cell nearest to the point whose centre is closer than its cell size. On
    /// an exact tie the first cell found is kept, and null is returned if none is close enough.
    /// </summary>
    private CellObject FindCellAtPoint(Vector2 point)
    {
        CellObject found = null;
        var foundDistance = float.MaxValue;
        foreach (var cell in playground.cells)
        {
            if (!cell.gameObject.activeInHierarchy)
            {
                continue;
            }
            var distance = Vector2.Distance(point, cell.tr.position);
            if (distance < cell.GetCellSize() && distance < foundDistance)
            {
                found = cell;
                foundDistance = distance;
            }
        }
        return found;
    }

    #endregion

    #region Scroll

    /// <summary>
    /// The bottom edge only ever moves up. Automatic scroll adds to it, and the cursor limit can
    /// only raise it.
    /// </summary>
    private void UpdateScroll()
    {
        var position = paralaxCameraPosition;
        var scrollSpeed = _isTutorial ? _tutorialScrollSpeed : playground.scrollSpeed;
        if (scrollSpeed > 0f)
        {
            position += scrollSpeed * scrollSpeedCoef * Time.deltaTime;
        }

        if (!_isTutorial)
        {
            // Example: the view is 10 high and the cursor is at y 20. The limit is 14, so the
            // bottom is pulled up to 14 and the cursor sits at 60% of the view.
            var cursorLimit = activeCursorPosition.y - sceneWindowSize.y * cCursorMaxViewHeight;
            if (position < cursorLimit)
            {
                position = cursorLimit;
            }
        }

        // The camera and the CameraPositionUpdated listeners are touched only on frames where the
        // edge moved.
        if (position != paralaxCameraPosition)
        {
            paralaxCameraPosition = position;
            UpdateCameraPosition();
        }

        // The level is lost by roll-out once the cursor falls below the bottom edge.
        if (!_isTutorial && activeCursorPosition.y < paralaxCameraPosition)
        {
            ActionPlayerGameOver(GameEndReason.RollOut);
        }
    }

    private void UpdateCameraPosition()
    {
        var cameraPosition = _camera.transform.position;
        // Centres the camera half a view above the bottom edge and keeps its x and z.
        _camera.transform.position = new Vector3(cameraPosition.x, paralaxCameraPosition + sceneWindowSize.y * 0.5f, cameraPosition.z);
        if (CameraPositionUpdated != null)
        {
            CameraPositionUpdated();
        }
    }

    #endregion

    #region Play state

    public void SetPause(bool pause)
    {
        isPaused = pause;
        // Pausing stops every time-scaled clock, which includes the level time, the moves and the
        // scroll.
        Time.timeScale = pause ? 0f : 1f;
    }

    public void NotificationText(string text, float showTextTime, int priority)
    {
        if (GuiNotificationManager.instanceExists)
        {
            GuiNotificationManager.instance.ShowNotificationText(text, showTextTime, priority);
        }
    }

    /// <summary>
    /// Example: star limits of 500, 1000 and 2000 with a score of 1200 give 2 stars. A limit of 0
    /// never awards its star.
    /// </summary>
    public void ActionAddScore(int points)
    {
        score += points;

        var stars = 0;
        if (playground.scoreLimitStar1 > 0 && score >= playground.scoreLimitStar1)
        {
            stars = 1;
        }
        if (playground.scoreLimitStar2 > 0 && score >= playground.scoreLimitStar2)
        {
            stars = 2;
        }
        if (playground.scoreLimitStar3 > 0 && score >= playground.scoreLimitStar3)
        {
            stars = 3;
        }
        // Stars once earned stay earned.
        if (stars > starsCount)
        {
            starsCount = stars;
        }
    }

    public void SetLevelBonusCounter(int counter)
    {
        levelBonusCounter = counter;
        UpdateStatusBonusCount();
    }

    public void SetLevelBonusCompleted()
    {
        levelBonusCompleted = true;
        levelBonusCounter = 0;
        UpdateStatusBonusCount();
    }

    private void UpdateStatusBonusCount()
    {
        if (StatusInfoPanel.instanceExists)
        {
            StatusInfoPanel.instance.UpdateBonusCount();
        }
    }

    #endregion

    #region Cell rules

    public int SymbolsCount(CellSymbolType symbol)
    {
        int count;
        _symbolsCount.TryGetValue(symbol, out count);
        return count;
    }

    /// <summary>
    /// Each gate gets the new total. For the first switch of a symbol that total is 1.
    /// </summary>
    public void SymbolSwitchAdd(CellSymbolType symbol)
    {
        var count = SymbolsCount(symbol) + 1;
        _symbolsCount[symbol] = count;

        // Gates that are off catch up through SymbolsCount when they turn on.
        foreach (var cell in playground.cells)
        {
            if (cell.gameObject.activeInHierarchy)
            {
                var gate = cell.GetComponent<CellSymbolGate>();
                if (gate != null)
                {
                    gate.SymbolAdded(symbol, count);
                }
            }
        }
    }

    public void TeleportActivate()
    {
        // The open sound and the sync time change only on a switch from off to on.
        if (!teleportIsActive)
        {
            teleportIsActive = true;
            teleportAnimSyncTime = Time.timeSinceLevelLoad;
            AudioManager.PlaySound(SoundClipType.TeleportOpen);
        }
        // Every active teleport cell updates on each call, whether or not the state changed.
        UpdateTeleports();
    }

    public void TeleportDeactivate()
    {
        teleportIsActive = false;
        UpdateTeleports();
    }

    /// <summary>
    /// Calls each active teleport cell's update with the argument false.
    /// </summary>
    private void UpdateTeleports()
    {
        foreach (var cell in playground.cells)
        {
            if (cell.gameObject.activeInHierarchy)
            {
                var teleport = cell.GetComponent<CellTeleport>();
                if (teleport != null)
                {
                    teleport.UpdateActiveState(false);
                }
            }
        }
    }

    public void ExplodeScene(CellObject cell)
    {
        cell.Explode();
        var explosionMain = SingletonMonoBehaviour<GlobalManager>.instance.effectManager.explosionMain;
        if (explosionMain != null)
        {
            // The effect plays at the cell's x and y with a fixed z of -1.5.
            explosionMain.PlayEffectAtPoint(new Vector3(cell.tr.position.x, cell.tr.position.y, -1.5f));
        }
    }

    #endregion

    #region Play control modifiers

    /// <summary>
    /// Each kind of modifier has one instance, made on first use and entered again on each call.
    /// </summary>
    public void EnterPlayControlModifier(PlayControlModifier modifierPrefab)
    {
        if (modifierPrefab == null || isFrozen)
        {
            return;
        }

        PlayControlModifier modifier;
        // The check for null also catches a stored instance that has since been destroyed, which
        // is then replaced.
        if (!_modifiers.TryGetValue(modifierPrefab.GetType(), out modifier) || modifier == null)
        {
            modifier = Instantiate(modifierPrefab, transform);
            _modifiers[modifierPrefab.GetType()] = modifier;
        }

        modifier.EnterModifier();
        // Recomputes the flags after entering, so moves started from now on use the modifier's
        // flags.
        ResolveControlFlags();
    }

    public void ClearModifiersByInterface(Type type, PlayControlModifier except)
    {
        // Loops over a copy of the values, so ForceDone can change the dictionary without breaking
        // the loop.
        foreach (var modifier in _modifiers.Values.ToArray())
        {
            if (modifier != null && modifier != except && modifier.isActive && type.IsInstanceOfType(modifier))
            {
                modifier.ForceDone();
            }
        }
    }

    /// <summary>
    /// Matches by IsInstanceOfType, so a base type or interface matches every active modifier
    /// derived from it.
    /// </summary>
    public bool GetIsModifierActive(Type modifierType)
    {
        foreach (var modifier in _modifiers.Values)
        {
            if (modifier != null && modifier.isActive && modifierType.IsInstanceOfType(modifier))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ORs the flags of all active modifiers that carry flags. A move already running keeps the
    /// speed and flags it captured in StartMove.
    /// </summary>
    public void ResolveControlFlags()
    {
        var flags = PlayControlFlags.None;
        foreach (var modifier in _modifiers.Values)
        {
            var flagsModifier = modifier as IPlayControlModifierPlayControlFlags;
            if (modifier != null && modifier.isActive && flagsModifier != null)
            {
                flags |= flagsModifier.playControlFlags;
            }
        }
        _controlFlags = flags;

        scrollSpeedCoef = GetIsModifierActive(typeof(ModifierBoosterTimeAnomaly)) ? cTimeAnomalyScrollSpeedCoef : 1f;
    }

    #endregion

    #region Game end

    public void EndCellEntered()
    {
        // Only the first end counts. Any later call after a success or game over is ignored.
        if (isFrozen)
        {
            return;
        }

        // A bonus level counts only with its bonus.
        if (!_isTutorial && levelCurrent != null && !string.IsNullOrEmpty(levelCurrent.bonusName) && !levelBonusCompleted)
        {
            ActionPlayerGameOver(GameEndReason.BonusNotCompleted);
            return;
        }

        FreezeGame(GameEndReason.Success);
        if (_isTutorial)
        {
            return;
        }

        SaveLevelResult(true);
        SendLevelEnd(LevelProgressStatus.Complete);

        AudioManager.PlaySound(SoundClipType.JingleLevelCompleted);
        StartCoroutine(ShowLevelCompletedPanelCoroutine());
    }

    public void ActionPlayerGameOver(GameEndReason reason)
    {
        // Repeated game-over calls, such as roll-out and path-missing in the same frame, keep the
        // first reason.
        if (isFrozen)
        {
            return;
        }

        FreezeGame(reason);
        if (_isTutorial)
        {
            return;
        }

        SaveLevelResult(false);
        SendLevelEnd(LevelProgressStatus.Fail);

        AudioManager.PlaySound(SoundClipType.JingleGameOver);
        // A roll-out plays its own sound on top of the jingle.
        if (reason == GameEndReason.RollOut)
        {
            AudioManager.PlaySound(SoundClipType.GameOverRollOut);
        }
        StartCoroutine(ShowGameOverPanelCoroutine(reason));
    }

    /// <summary>
    /// Called before the level is played again; an unfinished attempt counts as failed.
    /// </summary>
    public void SaveLevelTryAgain()
    {
        if (!_levelResultSaved && !_isTutorial)
        {
            SaveLevelResult(false);
        }
    }

    /// <summary>
    /// Records where the cursor ended and forces every active modifier to finish.
    /// </summary>
    private void FreezeGame(GameEndReason reason)
    {
        isFrozen = true;
        gameEndReason = reason;
        gameEndActivePointPosition = activeCursorPosition;

        foreach (var modifier in _modifiers.Values.ToArray())
        {
            if (modifier != null && modifier.isActive)
            {
                modifier.ForceDone();
            }
        }
    }

    private void SaveLevelResult(bool success)
    {
        _levelResultSaved = true;
        // Whole seconds only, so 59.9 s counts as 59.
        var playedSeconds = (int)levelTime;

        AddAchievementCounter(AchievementDefinition.cCounterPlayTimeSum, playedSeconds);
        AddAchievementCounter(AchievementDefinition.cCounterPlayerMoves, playStats.movesPlayerCount);
        AddAchievementCounter(AchievementDefinition.cCounterCollectedDiamonds, playStats.GetCellTypeVisitedCount(CellType.Diamond));
        // Counts the recorded actions whose names begin with the given prefix.
        AddAchievementCounter(AchievementDefinition.cCounterGreatAccuracy, playStats.GetActionCountStartWithSum("GreatAccuracy"));
        AddAchievementCounter(AchievementDefinition.cCounterBoosterUse, playStats.GetActionCountStartWithSum("Booster:"));

        // Only levels of the progress path keep progress.
        if (levelCurrent == null)
        {
            return;
        }

        // Gets this level's stored progress through FoceLevelInfo, keyed by the level file.
        var levelInfo = PlayerProgressData.data.FoceLevelInfo(levelCurrent.levelFile);
        var starsBefore = levelInfo.starsCount;
        var maxScoreBefore = levelInfo.maxScore;
        var levelBonusSuccessBefore = levelInfo.levelBonusSuccess;
        endStatsPlayedCountBefore = levelInfo.playedCount;
        // True only for the first success ever on this level.
        endStatsFirstSuccess = success && !levelInfo.isDoneSuccess;

        levelInfo.lastPlayTime = DateTime.Now;
        levelInfo.playedSecondsSum += playedSeconds;
        if (success)
        {
            levelInfo.playedCountSuccess++;
            levelInfo.starsCount = Math.Max(levelInfo.starsCount, starsCount);
            levelInfo.maxScore = Math.Max(levelInfo.maxScore, score);
            if (playStats.movesPlayerCount > 0)
            {
                levelInfo.maxAccuracy = Math.Max(levelInfo.maxAccuracy, playStats.avgPlayerAccuracy);
                // A stored minMoves of 0 means no value yet, so the first success always sets it.
                if (levelInfo.minMoves == 0 || playStats.movesPlayerCount < levelInfo.minMoves)
                {
                    levelInfo.minMoves = playStats.movesPlayerCount;
                }
            }
            if (levelBonusCompleted)
            {
                levelInfo.levelBonusSuccess++;
            }
        }
        else
        {
            levelInfo.playedCountFail++;
        }
        PlayerProgressData.Save();

        if (!success)
        {
            return;
        }

        // Coins come for stars and a bonus reached for the first time.
        var coins = 0;
        // Only newly gained stars pay. Example: one star before and three now pays the rewards for
        // stars 2 and 3.
        for (var star = starsBefore + 1; star <= levelInfo.starsCount; star++)
        {
            coins += star == 1 ? levelCurrent.rewardStar1 : star == 2 ? levelCurrent.rewardStar2 : levelCurrent.rewardStar3;
        }
        // The bonus reward is paid only if the bonus had never been completed before this attempt.
        var firstBonusSuccess = levelBonusCompleted && levelBonusSuccessBefore == 0;
        if (firstBonusSuccess)
        {
            coins += levelCurrent.rewardBonus;
        }
        rewardCoins = coins;
        if (rewardCoins > 0)
        {
            StoreHelper.AddCoinsAfterLevelDone(rewardCoins, levelId);
        }

        AddAchievementCounter(AchievementDefinition.cCounterStars, levelInfo.starsCount - starsBefore);
        // Adds only the amount by which the best score rose, so a run that does not beat it adds
        // nothing.
        AddAchievementCounter(AchievementDefinition.cCounterScoreSum, levelInfo.maxScore - maxScoreBefore);
        // Counts a level once, when it first reaches three stars.
        if (starsBefore < 3 && levelInfo.starsCount == 3)
        {
            AddAchievementCounter(AchievementDefinition.cCounterThreeStarsLevelsCount, 1);
        }
        if (firstBonusSuccess)
        {
            AddAchievementCounter(AchievementDefinition.cCounterLevelBonusSuccessCount, 1);
        }
        if (!string.IsNullOrEmpty(levelCurrent.bonusName))
        {
            PlayerAchievementsManager.AddHashSetIdentifier(AchievementDefinition.cHashSetBonusLevelsCompleted, levelId);
        }
        PlayerAchievementsManager.SetReached(AchievementDefinition.cAchievementFirstLevelComplete);
    }

    /// <summary>
    /// Amounts of zero or less are dropped, so differences that did not grow never reach the
    /// counter.
    /// </summary>
    private static void AddAchievementCounter(string counterId, int amount)
    {
        if (amount > 0)
        {
            PlayerAchievementsManager.IncrementCounter(counterId, amount);
        }
    }

    private void SendLevelEnd(LevelProgressStatus status)
    {
        if (GlobalManager.instanceExists)
        {
            // While a move runs, the start cell is reported.
            var cell = activeCell != null ? activeCell : activeCursorMoveInfo != null ? activeCursorMoveInfo.startCell : null;
            GlobalManager.AnalyticsLogEventProgress(status, levelName: GetAnalyticsLevelName(), levelId: levelId,
                currentCell: cell != null ? cell.objectIndexNumber.ToString() : null, score: score, starsCount: starsCount,
                yposition: (long)paralaxCameraPosition, tryCounter: endStatsPlayedCountBefore + 1);
            GlobalManager.instance.SetLevelPlayState(false);
        }

        // Sent whether or not the global manager exists.
        GameServicesManager.SendLevelEndStats();
    }

    private string GetAnalyticsLevelName()
    {
        // Levels of the progress path get a prefixed id. Other levels use the playground's file
        // name.
        return levelCurrent != null ? "Level_" + levelId : playground.levelFile;
    }

    private IEnumerator ShowGameOverPanelCoroutine(GameEndReason reason)
    {
        // The explosion is seen before the panel comes.
        yield return new WaitForSeconds(cGameOverPanelDelay);
        // Re-enables the event system that Start turned off, so the panel can receive input.
        GlobalManager.EventSystemEnable();
        SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelGameOverPanel>(d => d.Init(reason));
    }

    private IEnumerator ShowLevelCompletedPanelCoroutine()
    {
        yield return new WaitForSeconds(cLevelCompletedPanelDelay);
        GlobalManager.EventSystemEnable();
        // The panel gets this script and reads its results through ILevelAfterInfo.
        SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelCompletedPanel>(d => d.Init(this));
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// The tutorial's level is designed in its scene and scrolls at scrollSpeed (0 keeps it still);
    /// its camera moves by TutorialSetCameraPosition.
    /// </summary>
    public void InitTutorial(float scrollSpeed)
    {
        // Sets the tutorial mode that Awake otherwise takes from InstancesLevelPlay.isTutorial.
        _isTutorial = true;
        _tutorialScrollSpeed = scrollSpeed;
    }

    /// <summary>
    /// Puts the cursor on the cell at once; a tutorial that showed a game over goes on from there.
    /// </summary>
    public void TutorialSetActiveCell(CellObject cell)
    {
        if (cell == null)
        {
            return;
        }

        // Only the flag of the old cell is cleared, and its leave rule is not run.
        if (activeCell != null)
        {
            activeCell.cellTypeObject.isCurrent = false;
        }
        _tutorialStartPlaced = true;
        // Unfreezes the level and resets the end reason, so play resumes after a game over.
        isFrozen = false;
        gameEndReason = GameEndReason.Success;
        PlaceCursor(cell);
    }

    public void TutorialSetCameraPosition(Vector2 cameraPosition)
    {
        // Turns the camera's centre y into the bottom edge the scroll works from. For example,
        // centre 12 with a view height of 10 gives 7.
        paralaxCameraPosition = cameraPosition.y - sceneWindowSize.y * 0.5f;
        UpdateCameraPosition();
    }

    #endregion
}
