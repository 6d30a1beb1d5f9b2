/*
 * Base for stats modules. It keeps the manager passed to Init so subclasses can read its counters
 * through playStatsManager in their lifecycle handlers. Subclasses must implement the three
 * lifecycle hooks. FillStatsData adds nothing unless overridden.
 */
using Assets.Scripts.PlayStats;
using LitJson;

namespace Assets.Scripts.PlayStats {
  public abstract class PlayStatsModuleBase : IPlayStatsModule {
    private PlayStatsManager _playStatsManager;

    protected PlayStatsManager playStatsManager {
      get { return _playStatsManager; }
    }

    public void Init(PlayStatsManager aPlayStatsManager) {
      _playStatsManager = aPlayStatsManager;
    }

    public abstract void LevelStart(ProgressPathLevel level);
    public abstract void MoveBegin(IMoveInfo currentMove);
    public abstract void MoveEnd(IMoveInfo currentMove);

    public virtual void FillStatsData(JsonData jsonStatsData) {
    }
  }

}
