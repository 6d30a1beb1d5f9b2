/*
 * Holds a level's cells, links and decorations as children, saves and loads them as a stream of
 * BSON documents, and keeps active only what lies near the camera. After content arrives,
 * AfterLevelContentLoad indexes cells by number, initializes links, normalizes scroll speed and
 * sets up the activator. Every frame the activator walks two forward-only pointers through the
 * children sorted by height: one enables objects ahead of the camera and the other disables cells
 * behind it, while decorations leave through a separate list. A coroutine redraws link geometry
 * for the links that enabled cells put into _activeLinks, about 33 links per frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Shared;
using UnityEngine;

public class LevelPlaygroundScript : MonoBehaviour
{
    public string levelFile;
    public CellObject cellStart;
    public CellObject cellStartDesigner;
    public float moveSpeed;
    public float scrollSpeed;

    public int scoreLimitStar1;
    public int scoreLimitStar2;
    public int scoreLimitStar3;
    public int scoreLimitMax;

    /// <summary>
    /// Cached in Awake; the activator does nothing in edit mode.
    /// </summary>
    private bool _isPlaying;
    private int _linksToUpdateCount;
    /// <summary>
    /// Reusable snapshot buffer for the link coroutine; it grows to count + 128 when too small and
    /// never shrinks.
    /// </summary>
    private LinkObject[] _linksToUpdate = new LinkObject[128];
    /// <summary>
    /// Decorations enabled by the activator that wait here until they drop below the camera.
    /// </summary>
    private readonly SmartList<GameObject> _playGroundObjectsLateDisable = new SmartList<GameObject>(256);
    private readonly SmartList<CellObject> _activeCells = new SmartList<CellObject>(256);
    private readonly SmartList<LinkObject> _activeLinks = new SmartList<LinkObject>(256);
    /// <summary>
    /// Cells keyed by objectIndexNumber; null until BuildCellIndex runs and again after ClearLevel.
    /// </summary>
    private Dictionary<int, CellObject> _cells;
    private List<CellObject> _cellsByPosition;

    /// <summary>
    /// Non-link children sorted by y minus yBoundaryBottom; the enable and disable indices below
    /// point into this list and only move forward, and each matching position holds the threshold
    /// of the entry that pointer stopped at.
    /// </summary>
    private List<GameObject> _playGroundObjectsByPosition;
    private int _playGroundObjectsByPositionEnableIndex;
    private float _playGroundObjectsByPositionEnablePos;
    private int _playGroundObjectsByPositionDisableIndex;
    private float _playGroundObjectsByPositionDisablePos;

    protected void Awake()
    {
        _isPlaying = Application.isPlaying;
    }

    protected void Start()
    {
        AfterLevelContentLoad(false);
        // AfterLevelContentLoad has to run before the first Update, which reads the activator list
        // it builds; Unity calls Start before this object's first Update.
        StartCoroutine(UpdateLinksCoroutine());
    }

    private IEnumerator UpdateLinksCoroutine()
    {
        while (true)
        {
            // Working on a copy lets the activator change _activeLinks during the yields below
            // without disturbing this pass, which covers the links present at its start.
            _linksToUpdateCount = _activeLinks.Count;
            // Example: 200 active links against the 128-slot buffer allocate 328 slots.
            if (_linksToUpdateCount > _linksToUpdate.Length)
            {
                _linksToUpdate = new LinkObject[_linksToUpdateCount + 128];
            }

            _activeLinks.CopyTo(_linksToUpdate, 0);
            var batchCount = 0;
            for (var index = 0; index < _linksToUpdateCount; index++)
            {
                var linkObject = _linksToUpdate[index];
                batchCount++;
                linkObject.linkTypeObject.UpdateGeometryByCellPositions(false);
                // batchCount is raised before this test, so a frame ends after every 33 links:
                // with 100 links the pass yields after 33, 66 and 99, then once more below.
                if (batchCount > 32)
                {
                    batchCount = 0;
                    yield return null;
                }
            }

            // This yield also keeps the endless loop from blocking a frame when no links are
            // active.
            yield return null;
        }
    }

    protected void Update()
    {
        ScrollMoveObjectActivatorUpdate();
    }

    public CellObject GetStartCell()
    {
        // A designer-set start cell overrides the one from the level; LoadFromBson clears that
        // override.
        return cellStartDesigner != null ? cellStartDesigner : cellStart;
    }

    /// <summary>
    /// Runs from Start with fromFile false, and from LoadFromBson with fromFile true in play mode.
    /// </summary>
    private void AfterLevelContentLoad(bool fromFile)
    {
        // BuildCellIndex fills _cells only when it is null, so a second call reuses the existing
        // index.
        BuildCellIndex();
        InitCellLinks();

        // Normalizes scroll speed: below -0.01 means stopped (-1 becomes 0), anything from -0.01
        // up to 0.01 counts as unset and becomes 0.5 (0 becomes 0.5), and larger values are kept.
        if (scrollSpeed < -0.01f)
        {
            scrollSpeed = 0;
        }
        else if(scrollSpeed < 0.01f)
        {
            scrollSpeed = 0.5f;
        }

        // Cells are ordered from lowest to highest y, so a missing start cell falls back to the
        // lowest one.
        _cellsByPosition = _cells.Values.OrderBy(cell => cell.transform.position.y).ToList();

        if (cellStart == null && _cellsByPosition != null && _cellsByPosition.Count > 0)
        {
            cellStart = _cellsByPosition[0];
        }

        ScrollMoveObjectActivatorInit();

        // While LevelPlayScript is still loading a level, the call from Start stays quiet, since
        // the start cell is checked again when the loaded file calls in with fromFile true.
        if (!SingletonMonoBehaviour<LevelPlayScript>.instance.loadingLevel || fromFile)
        {
            if (GetStartCell() == null)
            {
                Debug.LogWarning("Start cell is not asigned!");
            }
        }
    }

    internal SmartList<CellObject> activeCells
    {
        get { return _activeCells; }
    }
    internal IEnumerable<CellObject> cells {
        get
        {
            // Yields nothing instead of failing before the index is built.
            return _cells == null ? Enumerable.Empty<CellObject>() : _cells.Values;
        }
    }

    /// <summary>
    /// Deactivates every child and builds the enable queue. Links stay out of the queue and
    /// are shown by their cells.
    /// </summary>
    private void ScrollMoveObjectActivatorInit()
    {
        if (_isPlaying)
        {
            _playGroundObjectsByPosition = new List<GameObject>();

            for (var i = 0; i < transform.childCount; i++)
            {
                var go = transform.GetChild(i).gameObject;
                // gameObjectType is read without a null check, so every child needs a component
                // implementing IDisableGameObjectRules.
                var idisableRules = go.GetComponentByInterface<IDisableGameObjectRules>();
                if (idisableRules.gameObjectType != GameObjectType.Link)
                {
                    _playGroundObjectsByPosition.Add(go);
                }

                go.SetActive(false);
            }

            // The sort key is the height at which an object must appear, y - yBoundaryBottom; for
            // example, y 50 with boundary 3 gives 47.
            _playGroundObjectsByPosition = _playGroundObjectsByPosition.OrderBy(go => go.transform.position.y - go.GetComponentByInterface<IDisableGameObjectRules>().yBoundaryBottom).ToList();

            _playGroundObjectsByPositionEnableIndex = 0;
            _playGroundObjectsByPositionDisableIndex = 0;
            if (_playGroundObjectsByPosition.Count > 0)
            {
                _playGroundObjectsByPositionEnablePos = _playGroundObjectsByPosition[0].transform.position.y - _playGroundObjectsByPosition[0].GetComponentByInterface<IDisableGameObjectRules>().yBoundaryBottom;
            }
            else
            {
                // With an empty queue, the -2000 threshold lets the first Update enter the loop,
                // which finds no entry and stops.
                _playGroundObjectsByPositionEnablePos = -2000;
            }
            _playGroundObjectsByPositionDisablePos = _playGroundObjectsByPositionEnablePos;
        }
    }

    private void ScrollMoveObjectActivatorUpdate()
    {
        if (_isPlaying)
        {
            var cameraPos = SingletonMonoBehaviour<LevelPlayScript>.instance.paralaxCameraPosition;

            // Objects are enabled once their enable height is less than 1.2 window heights above
            // the camera; camera 10 and window height 20 give 34.
            var cameraPosToEnable = cameraPos + SingletonMonoBehaviour<LevelPlayScript>.instance.sceneWindowSize.y * 1.2f;
            // The stored height of the next waiting object lets most frames skip the loop
            // entirely.
            if (cameraPosToEnable > _playGroundObjectsByPositionEnablePos)
            {
                var advanced = false;
                do
                {
                    advanced = false;
                    if (_playGroundObjectsByPosition.Count > _playGroundObjectsByPositionEnableIndex)
                    {
                        var go = _playGroundObjectsByPosition[_playGroundObjectsByPositionEnableIndex];
                        var idisableRules = go.GetComponentByInterface<IDisableGameObjectRules>();
                        // This is overwritten even when the object stays disabled, so the test
                        // above waits until the camera reaches this object.
                        _playGroundObjectsByPositionEnablePos = go.transform.position.y - idisableRules.yBoundaryBottom;

                        // The loop repeats while objects qualify and stops at the first one that
                        // does not; with threshold 34, entries at 20, 30 and 40 enable the first
                        // two and park the pointer at 40.
                        if (_playGroundObjectsByPositionEnablePos < cameraPosToEnable)
                        {
                            _playGroundObjectsByPositionEnableIndex++;
                            go.SetActive(true);

                            // Types other than Decoration and Cell are only activated.
                            switch (idisableRules.gameObjectType)
                            {
                                case GameObjectType.Decoration:
                                    // Decorations are turned off later through the late-disable
                                    // list, not by the pointer below.
                                    _playGroundObjectsLateDisable.Add(go);
                                    break;
                                case GameObjectType.Cell:
                                    {
                                        var cellObject = go.GetComponent<CellObject>();
                                        // Enabling a cell brings its links into _activeLinks,
                                        // where the link coroutine picks them up on its next
                                        // snapshot.
                                        cellObject.EnableLinks(_activeLinks);
                                        _activeCells.Add(cellObject);
                                        break;
                                    }
                            }

                            advanced = true;
                        }
                    }
                } while (advanced);
            }

            // Cells are disabled once y + yBoundaryBottom drops below a point 0.4 window heights
            // under the camera; camera 10 and height 20 give 2.
            var cameraPosToDisable = cameraPos - SingletonMonoBehaviour<LevelPlayScript>.instance.sceneWindowSize.y * 0.4f;
            if (cameraPosToDisable > _playGroundObjectsByPositionDisablePos)
            {
                var advanced = false;
                do
                {
                    advanced = false;
                    if (_playGroundObjectsByPosition.Count > _playGroundObjectsByPositionDisableIndex)
                    {
                        var go = _playGroundObjectsByPosition[_playGroundObjectsByPositionDisableIndex];
                        var idisableRules = go.GetComponentByInterface<IDisableGameObjectRules>();
                        _playGroundObjectsByPositionDisablePos = go.transform.position.y + idisableRules.yBoundaryBottom;

                        switch (idisableRules.gameObjectType)
                        {
                            // Decorations are stepped over whatever their height, because the
                            // late-disable list below turns them off.
                            case GameObjectType.Decoration:
                                {
                                    advanced = true;
                                    _playGroundObjectsByPositionDisableIndex++;
                                    break;
                                }
                            // Only Decoration and Cell entries move this pointer; a cell that is
                            // still above the threshold, or an entry of another type, halts it.
                            case GameObjectType.Cell:
                                if (_playGroundObjectsByPositionDisablePos < cameraPosToDisable)
                                {
                                    _playGroundObjectsByPositionDisableIndex++;

                                    go.SetActive(false);
                                    var cellObject = go.GetComponent<CellObject>();
                                    // Passing _activeLinks lets the cell update the set that the
                                    // link coroutine snapshots.
                                    cellObject.DisableLinksCheck(_activeLinks);
                                    _activeCells.Remove(cellObject);

                                    advanced = true;
                                }

                                break;
                        }
                    }
                } while (advanced);
            }

            // At most one decoration is disabled per frame: the first in the list whose y +
            // yBoundaryBottom lies below the disable threshold. Passing the threshold as an
            // argument keeps the lambda from capturing a local and allocating a closure each
            // frame.
            var decorObj = _playGroundObjectsLateDisable.FindFirst((go, cameraPosToDis) =>
            {
                var idisableRules = go.GetComponentByInterface<IDisableGameObjectRules>();
                return go.transform.position.y + idisableRules.yBoundaryBottom < cameraPosToDis;
            }, cameraPosToDisable);
                                    
            if (decorObj != null)
            {
                decorObj.SetActive(false);
                _playGroundObjectsLateDisable.Remove(decorObj);
            }
        }
    }


    public void ClearLevel()
    {
        var deletObjects = new List<GameObject>();
        for (var i = 0; i < transform.childCount; i++)
        {
            deletObjects.Add(transform.GetChild(i).gameObject);
        }
        foreach (var go in deletObjects)
        {
            // The children are collected first because destroying them during the index loop would
            // shift the child indices. The activator's lists let go of them too.
            _playGroundObjectsLateDisable.Remove(go);
            _activeCells.Remove(go.GetComponent<CellObject>());
            _activeLinks.Remove(go.GetComponent<LinkObject>());
            DestroyImmediate(go);
        }

        // Clearing the index makes the next BuildCellIndex rebuild it from the new children.
        _cells = null;

        levelFile = null;
        cellStart = null;
        moveSpeed = 0;
        scrollSpeed = 0;
    }

    /// <summary>
    /// Each child holding a CellObject is stored under its objectIndexNumber, and its cell type is
    /// initialized only in play mode. For a repeated number the later child wins; because loaded
    /// cells are placed first among siblings, that child is the earlier cell in the file.
    /// </summary>
    private void BuildCellIndex()
    {
        if (_cells == null)
        {
            _cells = new Dictionary<int, CellObject>();
            for (var i = 0; i < transform.childCount; i++)
            {
                var cellObject = transform.GetChild(i).gameObject.GetComponent<CellObject>();
                if (cellObject != null)
                {
                    if (Application.isPlaying)
                    {
                        cellObject.cellTypeObject.Initialize();
                    }

                    _cells[cellObject.objectIndexNumber] = cellObject;
                }
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown number; the index must be built first, since _cells is null
    /// before that.
    /// </summary>
    public CellObject FindCellObjectByIndexNumber(int cellIndex)
    {
        CellObject cellObject;
        _cells.TryGetValue(cellIndex, out cellObject);

        return cellObject;
    }

    public CellObject FindCellObjectByName(string cellName)
    {
        // The named child must exist; a missing one leaves cellChild null and the GetComponent
        // call fails.
        var cellChild = transform.FindChild(cellName);
        return cellChild.GetComponent<CellObject>();
    }

    private void InitCellLinks()
    {
        // Inactive children are included, and the two loops make every InitLink finish before any
        // link type is initialized, which happens only in play mode.
        var linkObjects = GetComponentsInChildren<LinkObject>(true);
        foreach (var linkObject in linkObjects)
        {
            linkObject.InitLink();
        }
        foreach (var linkObject in linkObjects)
        {
            if (Application.isPlaying)
            {
                linkObject.linkTypeObject.Initialize();
            }
        }
    }

    public void SaveToBson(BsonWriter bsonWriter)
    {
        var cellObjects = GetComponentsInChildren<CellObject>(true);
        var linkObjects = GetComponentsInChildren<LinkObject>(true);
        var decorationObjects = GetComponentsInChildren<DecorationObject>(true);

        // The output is a flat run of documents told apart by objectType: levelInfo, every cell, a
        // cellsBlockEnd marker, every link, every decoration, then levelEnd. LoadFromBson relies
        // on this order to index the cells before any link is read.
        var docLevelInfo = new BsonObject();

        docLevelInfo["objectType"] = (BsonValue)"levelInfo";
        docLevelInfo["moveSpeed"] = (BsonValue)moveSpeed;
        docLevelInfo["scrollSpeed"] = (BsonValue)scrollSpeed;

        if (cellStart != null)
        {
            // The start cell is stored by index number and left out when unset.
            docLevelInfo["cellStart"] = (BsonValue)cellStart.objectIndexNumber;
        }
        docLevelInfo["scoreLimitStar1"] = (BsonValue)scoreLimitStar1;
        docLevelInfo["scoreLimitStar2"] = (BsonValue)scoreLimitStar2;
        docLevelInfo["scoreLimitStar3"] = (BsonValue)scoreLimitStar3;
        docLevelInfo["scoreLimitMax"] = (BsonValue)scoreLimitMax;
        docLevelInfo["cellsCount"] = (BsonValue)cellObjects.Length;
        docLevelInfo["linksCount"] = (BsonValue)linkObjects.Length;
        docLevelInfo["decorationsCount"] = (BsonValue)decorationObjects.Length;
        // The loader uses this total to size its progress steps.
        docLevelInfo["gameObjectsCount"] = (BsonValue)(cellObjects.Length + linkObjects.Length + decorationObjects.Length);

        bsonWriter.EncodeDocument(docLevelInfo);

        foreach (var cellObject in cellObjects)
        {
            var docCellObject = new BsonObject();
            docCellObject["objectType"] = (BsonValue)"cell";
            cellObject.SaveToBson(docCellObject);

            bsonWriter.EncodeDocument(docCellObject);
        }

        var docCellsBlockEnd = new BsonObject();
        docCellsBlockEnd["objectType"] = (BsonValue)"cellsBlockEnd";
        bsonWriter.EncodeDocument(docCellsBlockEnd);

        foreach (var linkObject in linkObjects)
        {
            var docLinkObject = new BsonObject();
            docLinkObject["objectType"] = (BsonValue)"link";
            linkObject.SaveToBson(docLinkObject);

            bsonWriter.EncodeDocument(docLinkObject);
        }

        foreach (var decorationObject in decorationObjects)
        {
            var docDecorationObject = new BsonObject();
            docDecorationObject["objectType"] = (BsonValue) "decoration";
            decorationObject.SaveToBson(docDecorationObject);

            bsonWriter.EncodeDocument(docDecorationObject);
        }

        var docLevelEnd = new BsonObject();
        docLevelEnd["objectType"] = (BsonValue)"levelEnd";
        bsonWriter.EncodeDocument(docLevelEnd);
    }

    /// <summary>
    /// Without coroutine nothing is yielded, so one MoveNext runs the whole load; with it, the work
    /// is spread over frames and each new object starts inactive.
    /// </summary>
    public IEnumerator<YieldInstruction> LoadFromBson(BsonReader bsonReader, bool coroutine)
    {
        System.Action<float> progressProgressStepUpdate = progress =>
        {
            if (Application.isPlaying)
            {
                GlobalManager.LoadingProgressSet(progress);
            }
        };

        progressProgressStepUpdate(0.10f);

        if (coroutine)
        {
            yield return null;
        }

        // Until levelInfo is read, a count of 50 gives a progress step every 5 documents.
        var gameObjectsCount = 50;
        var loadBatchCount = gameObjectsCount / 10;
        if (loadBatchCount < 1)
        {
            loadBatchCount = 1;
        }
        var gameObjectsCounter = 0;

        BsonObject bsonLevelInfo = null;
        string objectType;
        do
        {

            var docObject = bsonReader.DecodeDocument();

            // Every document counts, markers included; with 100 objects and a step of 4, document
            // 48 reports 0.10 + 0.98 * 48 / 100 = 0.5704.
            gameObjectsCounter++;
            if (gameObjectsCounter % loadBatchCount == 0)
            {
                progressProgressStepUpdate(0.10f + 0.98f * gameObjectsCounter / gameObjectsCount);
                if (coroutine)
                {
                    yield return null;
                }
            }

            objectType = (string)docObject["objectType"];

            switch (objectType)
            {
                case "levelInfo":
                {
                    bsonLevelInfo = docObject;

                    moveSpeed = (float)bsonLevelInfo["moveSpeed"];
                    // A speed under 0.01 is replaced by 6; scrollSpeed is kept as read and
                    // normalized later in AfterLevelContentLoad.
                    if (moveSpeed < 0.01f)
                    {
                        moveSpeed = 6;
                    }
                    scrollSpeed = (float)bsonLevelInfo["scrollSpeed"];

                    scoreLimitStar1 = (int)bsonLevelInfo["scoreLimitStar1"];
                    scoreLimitStar2 = (int)bsonLevelInfo["scoreLimitStar2"];
                    scoreLimitStar3 = (int)bsonLevelInfo["scoreLimitStar3"];
                    scoreLimitMax = (int)bsonLevelInfo["scoreLimitMax"];

                    if (bsonLevelInfo.ContainsKey("gameObjectsCount"))
                    {
                        gameObjectsCount = (int)bsonLevelInfo["gameObjectsCount"];
                        if (gameObjectsCount < 1)
                        {
                            gameObjectsCount = 50;
                        }
                        // This gives about 25 progress steps per load, each at least one document
                        // apart.
                        loadBatchCount = gameObjectsCount / 25;
                        if (loadBatchCount < 1)
                        {
                            loadBatchCount = 1;
                        }
                    }
                    break;
                }

                case "cell":
                {
                    var goCell = new GameObject();
                    if (coroutine)
                    {
                        // Starting inactive defers the Awake of the component added below until
                        // the object is activated.
                        goCell.SetActive(false);
                    }

                    var cellObject = goCell.AddComponent<CellObject>();
                    cellObject.LoadFromBson(docObject);

                    cellObject.transform.SetParent(transform);
                    // Cells go to the front of the children, so the last cell loaded comes first.
                    cellObject.transform.SetAsFirstSibling();

                    cellObject.InitAfterLoad(this);

                    break;
                }

                case "cellsBlockEnd":
                {
                    // Builds the index, when none exists, once all cells are in place and before
                    // any link is created.
                    BuildCellIndex();
                    break;
                }

                case "link":
                {
                    var goLink = new GameObject();
                    if (coroutine)
                    {
                        goLink.SetActive(false);
                    }

                    var linkObject = goLink.AddComponent<LinkObject>();
                    linkObject.LoadFromBson(docObject);

                    linkObject.transform.SetParent(transform);
                    linkObject.transform.SetAsLastSibling();

                    linkObject.InitAfterLoad(this);
                    break;
                }

                case "decoration":
                {
                    var goDecoration = new GameObject();
                    if (coroutine)
                    {
                        goDecoration.SetActive(false);
                    }
                    var decorationObject = goDecoration.AddComponent<DecorationObject>();
                    decorationObject.LoadFromBson(docObject);

                    decorationObject.transform.SetParent(transform);
                    decorationObject.InitAfterLoad(this);
                    break;
                }
            }
        } while (objectType != "levelEnd");

        progressProgressStepUpdate(0.98f);
        if (coroutine)
        {
            yield return null;
        }

        // The start cell is resolved after the loop because cells must be indexed first; without
        // the key, cellStart keeps its previous value and AfterLevelContentLoad may fall back to
        // the lowest cell.
        if (bsonLevelInfo != null && bsonLevelInfo.ContainsKey("cellStart"))
        {
            var cellStartIndex = (int)bsonLevelInfo["cellStart"];
            cellStart = FindCellObjectByIndexNumber(cellStartIndex);
        }

        // Drops any designer override so that GetStartCell returns the loaded start.
        cellStartDesigner = null;

        // Outside play mode AfterLevelContentLoad is skipped, which leaves scrollSpeed as read.
        if (_isPlaying)
        {
            AfterLevelContentLoad(true);
        }

        progressProgressStepUpdate(1f);

        if (coroutine)
        {
            yield return null;
        }

    }
}
