/*
 * The level's exit cell. Entering it tells the level script that the end was reached. skewRotation
 * tilts both the skin, passed in at init, and the editor gizmo, and the value is stored in the
 * level file. Move preview is turned off, so the cell never shifts toward a drag.
 */
using UnityEngine;
using Common;
using Shared;

public class CellLevelEnd : CellTypeObject<ICellLevelEndSkin>
{
	public float skewRotation;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.LevelEnd; }
	}

	/// <summary>
	/// Returning false makes SetMovePreviewVector and SetMovePreveiwVectorDone do nothing for this
	/// cell.
	/// </summary>
	protected override bool isMovePreviewEnabled
	{
		get
		{
			return false;
		}
	}

	protected override void DoDrawGizmos(float cellSize)
	{
		Gizmos.color = new Color(1, 1, 0, 1);
		Gizmos.DrawSphere(transform.position, cellSize * .5f);
		Vector2 up = Vector2.up * 1.2f;
		// The angle is negated about z, so a positive skewRotation turns the 2.4-unit gizmo line
		// clockwise from vertical.
		Quaternion r = Quaternion.AngleAxis(-skewRotation, Vector3.forward);
		up = r * up;
		Gizmos.DrawLine(transform.position + (Vector3)up, transform.position - (Vector3)up);
		Gizmos.DrawIcon(transform.position, "LevelEndIcon.png");
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		cellSkinInterface.InitVisual(skewRotation);
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		LevelPlayScript.instance.EndCellEntered();
	}

	#endregion Cell behaviour

	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["skewRotation"] = skewRotation;
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		// Data without skewRotation loads untilted.
		if (typeObjectData.ContainsKey("skewRotation"))
		{
			skewRotation = (float)typeObjectData["skewRotation"];
		}
		else
		{
			skewRotation = 0;
		}
	}

	#endregion Editor level file serialization/deserialization
}
