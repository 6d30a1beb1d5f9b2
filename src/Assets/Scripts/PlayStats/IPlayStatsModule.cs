/*
 * Contract for stats modules: Init receives the manager, LevelStart, MoveBegin and MoveEnd receive
 * game events, and FillStatsData writes into LitJson JsonData.
 */
using LitJson;

namespace Assets.Scripts.PlayStats
{
	public interface IPlayStatsModule
	{
		void Init(PlayStatsManager playStatsManager);

		void LevelStart(ProgressPathLevel level);

		void MoveBegin(IMoveInfo currentMove);

		void MoveEnd(IMoveInfo currentMove);

		void FillStatsData(JsonData jsonStatsData);
	}
}
