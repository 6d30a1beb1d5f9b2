/*
 * A plain cell type that adds nothing to the base behaviour.
 */
using UnityEngine;

public class CellCommon : CellTypeObject
{
	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.Common; }
	}

	#endregion Cell behaviour
}
