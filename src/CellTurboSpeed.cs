/*
 * Entering the cell always passes the skin's play-control modifier prefab to the level script.
 */
using UnityEngine;

public class CellTurboSpeed : CellTypeObject<ICellTurboSpeedSkin>
{
	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.TurboSpeed; }
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		LevelPlayScript.instance.EnterPlayControlModifier(cellSkinInterface.playControlModifierPrefab);
	}

	#endregion Cell behaviour
}
