/*
 * Entering the cell applies the skin's play-control modifier, unless the
 * ModifierBoosterMirrorProof booster is active; in that case entering does nothing here.
 */
using UnityEngine;

public class CellMirrorControl : CellTypeObject<ICellMirrorControlSkin>
{
	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.MirrorControl; }
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		if (!LevelPlayScript.instance.GetIsModifierActive(typeof(ModifierBoosterMirrorProof)))
		{
			LevelPlayScript.instance.EnterPlayControlModifier(cellSkinInterface.playControlModifierPrefab);
		}
	}

	#endregion Cell behaviour
}
