/*
 * Entering the cell always passes the skin's play-control modifier prefab to the level script.
 */
using UnityEngine;

public class CellSlowDown : CellTypeObject<ICellSlowDownSkin>
{
	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.SlowDown; }
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		LevelPlayScript.instance.EnterPlayControlModifier(cellSkinInterface.playControlModifierPrefab);
	}

	#endregion Cell behaviour
}
