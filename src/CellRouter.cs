/*
 * A cell that picks an output link with a direction that turns at constant speed, and moves the
 * player along that link when entered. The speed comes from a table of full-turn times, and
 * reverse flips its sign. Each update works out the angle, asks the cell object for the link
 * nearest that direction, sends the link vector to the skin only when the link changes, and sends
 * the rotation vector every frame. Entering schedules the move for the end of the frame.
 */
using System.Collections;
using Common;
using UnityEngine;
using Shared;

public class CellRouter : CellTypeObject<ICellRouterSkin>
{
	public CellRouterTimingType timing;
	public CellRouterStartOutputDirection startRouterStartOutputDirection;
	public bool reverse;

	/// <summary>
	/// Starts pointing up, which is angle 0 for the start-direction offset.
	/// </summary>
	private Vector2 _outVector = new Vector2(0, 1);
	private LinkObject _currentOutLink;
	private float _rotateSpeed;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.Router; }
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		// Example: a 4 s round time gives 90°/s; with reverse it becomes -90°/s, so the direction
		// turns the other way.
		_rotateSpeed = 360f / Constants.routerRotationRoundTimeValues[(int)timing];
		if (reverse)
		{
			_rotateSpeed = -_rotateSpeed;
		}
	}

	protected override void UpdateCellBehaviour()
	{
		base.UpdateCellBehaviour();

		// The angle is recomputed from level time each frame rather than summed, so it does not
		// drift. Each start direction step turns 90° clockwise, which is -90° about z.
		float rot = Mathf.Repeat(-(int)startRouterStartOutputDirection * 90 + _rotateSpeed * Time.timeSinceLevelLoad, 360);
		_outVector = Quaternion.Euler(0, 0, rot) * Vector2.up;

		Vector3 outLinkVector;
		LinkObject link = cellObject.FindNearestLink(_outVector, out outLinkVector, true);
		// Only a change of link is pushed to the skin, while the rotation below is pushed every
		// frame.
		if (link != _currentOutLink)
		{
			_currentOutLink = link;
			cellSkinInterface.UpdateOutLinkVector(outLinkVector);
		}

		cellSkinInterface.UpdateRotationVector(_outVector);
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		// With no link found, entering the router does nothing.
		if (_currentOutLink != null)
		{
			StartCoroutine(RouterAutoMove());
		}
	}

	private IEnumerator RouterAutoMove()
	{
		// _currentOutLink is read after the wait, so the move uses whatever link the router points
		// to at the end of the frame.
		yield return new WaitForEndOfFrame();
		AudioManager.PlaySound(SoundClipType.RouterMove);
		LevelPlayScript.instance.MoveToCellFromBehaviour(_currentOutLink);
	}

	#endregion Cell behaviour

	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["startDirection"] = BsonValue.FromEnum(startRouterStartOutputDirection);
	   	typeObjectData["timing"] = BsonValue.FromEnum(timing);
	    typeObjectData["reverse"] = reverse;
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		startRouterStartOutputDirection = typeObjectData["startDirection"].GetEnum<CellRouterStartOutputDirection>();
		// Data without timing loads Standard; data without reverse leaves the field as it was.
		if (typeObjectData.ContainsKey("timing"))
		{
			timing = typeObjectData["timing"].GetEnum<CellRouterTimingType>();
		}
		else
		{
			timing = CellRouterTimingType.Standard;
		}

		BsonValue reverseValue;
		if (typeObjectData.TryGetValue("reverse", out reverseValue))
		{
			reverse = reverseValue.boolValue;
		}
	}

	#endregion Editor level file serialization/deserialization
}
