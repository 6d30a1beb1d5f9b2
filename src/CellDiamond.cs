/*
 * A reward cell whose pickup adds the base score and then plays the diamond sound.
 */
using UnityEngine;

public class CellDiamond : CellTypeObjectReward
{
	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.Diamond; }
	}

	protected override void TakeRewardAction()
	{
		base.TakeRewardAction();

		AudioManager.PlaySound(SoundClipType.DiamondReward);
	}

	#endregion Cell behaviour
}
