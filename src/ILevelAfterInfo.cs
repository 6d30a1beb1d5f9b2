/// <summary>
/// Read-only level results: score, stars, coins, bonus state, id, frozen flag, end reason and
/// current level.
/// </summary>
public interface ILevelAfterInfo
{
	int score { get; }

	int starsCount { get; }

	int rewardCoins { get; }

	int levelBonusCounter { get; }

	bool levelBonusCompleted { get; }

	string levelId { get; }

	bool isFrozen { get; }

	GameEndReason gameEndReason { get; }

	ProgressPathLevel levelCurrent { get; }
}
