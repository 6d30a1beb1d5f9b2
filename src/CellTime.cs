/*
 * A reward cell that carries a TimeValueType. Pickup adds the base score and plays the time sound.
 * The editor gizmo is a translucent green sphere, and timeValue is stored in the level file as an
 * enum.
 */
using UnityEngine;
using Shared;

public class CellTime : CellTypeObjectReward
{
	public TimeValueType timeValue;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.Time; }
	}

	protected override void DoDrawGizmos(float cellSize)
	{
		Gizmos.color = new Color(0, 1, 0, .5f);
		Gizmos.DrawSphere(transform.position, cellSize * .5f);
	}

	protected override void TakeRewardAction()
	{
		base.TakeRewardAction();

		AudioManager.PlaySound(SoundClipType.TimeReward);
	}

	#endregion Cell behaviour
	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["timeValue"] = BsonValue.FromEnum(timeValue);
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		// timeValue is read without a presence check.
		timeValue = typeObjectData["timeValue"].GetEnum<TimeValueType>();
	}

	#endregion Editor level file serialization/deserialization
}
