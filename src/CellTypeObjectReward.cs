/*
 * Reward cells pay out once. The first PlayerUpdateIfCurrent sets the flag, calls
 * TakeRewardAction, which adds rewardScorePoints of 1000, and fires the take trigger on the skin
 * animator. Lethality is still checked by the base first.
 */
using UnityEngine;

public abstract class CellTypeObjectReward : CellTypeObject
{
	private bool _rewardCleared;

	public override void PlayerUpdateIfCurrent()
	{
		base.PlayerUpdateIfCurrent();

		if (!_rewardCleared)
		{
			_rewardCleared = true;
			TakeRewardAction();

			skinAnimator.SetTrigger(Constants.strHashTakeReward);
		}
	}

	#region Score

	public int rewardScorePoints
	{
		get
		{
			return 1000;
		}
	}

	protected virtual void TakeRewardAction()
	{
		int scorePoints = rewardScorePoints;
		// A score of zero skips the call to the level script.
		if (scorePoints != 0)
		{
			LevelPlayScript.instance.ActionAddScore(scorePoints);
		}
	}

	#endregion Score
}
