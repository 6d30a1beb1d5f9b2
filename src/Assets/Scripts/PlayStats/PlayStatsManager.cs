/*
 * Gathers play statistics for one level and exports them as JSON. As moves begin it counts them
 * and sums their accuracy; as they end it tallies entries and first visits per cell type, marks
 * the end cell visited and keeps the last few finished moves. Registered modules get the same
 * level-start, move-begin and move-end calls, and each can add its own fields to the exported
 * JSON. Calls are expected in the order NotifyLevelStart, then pairs of NotifyMoveBegin and
 * NotifyMoveEnd. ResetStats clears the move and cell counters but leaves the action counts and
 * move history as they are.
 */
using Assets.Scripts.PlayStats;
using System.Collections.Generic;
using LitJson;

namespace Assets.Scripts.PlayStats {
  public class PlayStatsManager {
    /// <summary>
    /// Upper bound on _lastMoves; NotifyMoveEnd drops the oldest entry once the queue holds more
    /// than this.
    /// </summary>
    private const int cMovesHistorySize = 10;
    /// <summary>
    /// Length of both per-cell-type arrays, which are indexed by (int)CellType, so every CellType
    /// value passed in must be below 13.
    /// </summary>
    private const int cCellTypesCount = 13;
    private IMoveInfo _lastMove;
    private IMoveInfo _currentMove;

    private int _movesCount;
    private int _movesPlayerCount;
    private float _avgPlayerAccuracySum;
    /// <summary>
    /// Counts every move that ended on a cell of each type, while _cellTypeVisitedCounts counts
    /// only moves that reached such a cell for the first time.
    /// </summary>
    private readonly int[] _cellTypeVisitCounts;
    private readonly int[] _cellTypeVisitedCounts;
    private readonly Queue<IMoveInfo> _lastMoves = new Queue<IMoveInfo>(cMovesHistorySize+2);
    private readonly List<IPlayStatsModule> _playStatsModules = new List<IPlayStatsModule>();
    private readonly Dictionary<string, int> _actionsCounter  = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase); // case ignore string comparer

    public PlayStatsManager() {
      _cellTypeVisitCounts = new int[cCellTypesCount];
      _cellTypeVisitedCounts = new int[cCellTypesCount];
      RegisterPlayStatsModules();
    }

    private void RegisterPlayStatsModules() {
      
      RegisterPlayStatsModule( new PlayStatsModuleGreatAccuracy() );
      RegisterPlayStatsModule( new PlayStatsModuleLevelBonusQuest() );
    }

    public IMoveInfo currentMove {
      get { return _currentMove; }
    }

    public IMoveInfo lastMove {
      get { return _lastMove; }
    }

    /// <summary>
    /// A module already in the list is ignored, so Init runs only once per registered instance.
    /// </summary>
    public void RegisterPlayStatsModule( IPlayStatsModule playStatsModule ) {
      if( !_playStatsModules.Contains(playStatsModule) ) {
        _playStatsModules.Add( playStatsModule );
        playStatsModule.Init( this );
      }
    }

    public void NotifyLevelStart(ProgressPathLevel level) {
      // Counters are zeroed before the modules hear of the new level, so their LevelStart handlers
      // see empty stats.
      ResetStats();
      for (int i = 0; i<_playStatsModules.Count; i++) {
        var playStatsModule = _playStatsModules[i];
        playStatsModule.LevelStart(level);
      }
    }

    public void NotifyMoveBegin( IMoveInfo moveInfo ) {
      _currentMove = moveInfo;
      // A null move only clears the current move: nothing is counted and no module is called.
      if( _currentMove!=null ) {
        _movesCount++;
        _movesPlayerCount++;
        _avgPlayerAccuracySum += moveInfo.accuracy;
        for (int i = 0; i<_playStatsModules.Count; i++) {
          var playStatsModule = _playStatsModules[i];
          playStatsModule.MoveBegin(_currentMove);
        }
      }
    }

    /// <summary>
    /// The steps run in a fixed order. Counts are updated using endCellFirstVisit before SetVisited
    /// marks the cell. Modules then see the updated counts. Clearing _currentMove at the end makes
    /// a second call return early.
    /// </summary>
    public void NotifyMoveEnd() {
      if( _currentMove==null ) {
        return;
      }
      IncCellTypeVisit( _currentMove.endCell.cellTypeObject.cellType, _currentMove.endCellFirstVisit );
      _currentMove.endCell.SetVisited();

      for (int i = 0; i<_playStatsModules.Count; i++) {
        var playStatsModule = _playStatsModules[i];
        playStatsModule.MoveEnd(_currentMove);
      }

      _lastMoves.Enqueue( _currentMove );
      // For example, when the 11th move is enqueued the oldest one is removed, so the queue keeps
      // the 10 most recent moves.
      if( _lastMoves.Count > cMovesHistorySize ) {
        _lastMoves.Dequeue();
      }
      _lastMove = _currentMove;
      _currentMove = null;
    }

    private void ResetStats() {
      _movesCount = 0;
      _movesPlayerCount = 0;
      _avgPlayerAccuracySum = 0f;
      var cellTypesNum = cCellTypesCount;
      for (var i = 0; i<cellTypesNum; i++) {
        _cellTypeVisitCounts[i] = 0;
      }
      for (var i = 0; i<cellTypesNum; i++) {
        _cellTypeVisitedCounts[i] = 0;
      }
    }

    public int movesCount {
      get { return _movesCount; }
    }

    public int movesPlayerCount {
      get { return _movesPlayerCount; }
    }

    public float avgPlayerAccuracy {
      // Mean accuracy over the counted moves, e.g. accuracies 0.8 and 0.6 give 0.7; 0 before the first move.
      get { return _movesPlayerCount == 0 ? 0f : _avgPlayerAccuracySum / _movesPlayerCount; }
    }

    private void IncCellTypeVisit(CellType cellType, bool firstTime) {
      _cellTypeVisitCounts[(int)cellType]++;
      if( firstTime ) {
        _cellTypeVisitedCounts[(int)cellType]++;
      }
    }

    public int GetCellTypeVisitCount(CellType cellType) {
      return _cellTypeVisitCounts[(int)cellType];
    }

    public int GetCellTypeVisitedCount(CellType cellType) {
      return _cellTypeVisitedCounts[(int)cellType];
    }

    /// <summary>
    /// A missing action starts at 1, and later calls add one to it.
    /// </summary>
    public void ActionsCounterIncrement( string action ) {
      int value;
      if( _actionsCounter.TryGetValue( action, out value ) ) {
        value++;
        _actionsCounter[action] = value;
      } else {
        _actionsCounter[action] = 1;
      }
    }

    /// <summary>
    /// Adds the counts of all actions whose stored name begins with the prefix. For example,
    /// {"swipe_left":2, "swipe_up":3, "tap":1} with "swipe" gives 5; no match gives 0.
    /// </summary>
    public int GetActionCountStartWithSum( string actionStartWith ) {
      int sum = 0;
      foreach( var pair in _actionsCounter ) {
        if( pair.Key.StartsWith( actionStartWith ) ) {
          sum += pair.Value;
        }
      }
      return sum;
    }

    /// <summary>
    /// Writes three top-level numbers plus "cellEnters" and "cellVisited" objects keyed by
    /// cell-type name. "actionsCounter" is added only when some action was counted. Modules write
    /// last, so they can add keys or overwrite existing ones.
    /// </summary>
    public JsonData GetStatsData() {
      var statsData = new JsonData();

      statsData["avgPlayerAccuracy"] = avgPlayerAccuracy;
      statsData["movesCount"] = movesCount;
      statsData["movesPlayerCount"] = movesPlayerCount;

      var cellEntersData = new JsonData();
      for (int i = 0; i < cCellTypesCount; i++) {
        // Enum.ToString gives the member name, or the number's digits for a value with no named
        // member.
        var cellTypeName = ((CellType)i).ToString();
        cellEntersData[cellTypeName] = _cellTypeVisitCounts[i];
      }

      statsData["cellEnters"] = cellEntersData;

      var cellVisitedData = new JsonData();
      for (int i = 0; i < cCellTypesCount; i++) {
        var cellTypeName = ((CellType)i).ToString();
        cellVisitedData[cellTypeName] = _cellTypeVisitedCounts[i];
      }

      statsData["cellVisited"] = cellVisitedData;

      if( _actionsCounter.Count>0 ) {
        var actionsCounterData = new JsonData();
        foreach( var pair in _actionsCounter ) {
          actionsCounterData[pair.Key] = pair.Value;
        }
        statsData["actionsCounter"] = actionsCounterData;
      }

      foreach (IPlayStatsModule playStatsModule in _playStatsModules) {
        playStatsModule.FillStatsData(statsData);
      }
      
      return statsData;
    }
  }
}
