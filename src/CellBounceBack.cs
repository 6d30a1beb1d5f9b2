/*
 * A cell that turns a bounce-back on and off on a fixed cycle, using the same timing scheme as the
 * blink mine. It draws its durations from the bounce-back tables and shifts its phase by
 * syncTimeShift as a fraction of the cycle. Each update passes state changes to isActiveBounceBack
 * and the skin. When the player enters while the cell is active, a move back along the last link
 * is scheduled and the skin plays its bounce animation.
 */
using UnityEngine;
using Common;
using Shared;

public class CellBounceBack : CellTypeObject<ICellBounceBackSkin>
{
	public CellBounceBackTimingType timing;

	/// <summary>
	/// The value is a fraction of the full cycle, from -1 to 1, subtracted from level time before
	/// wrapping.
	/// </summary>
	[Range(-1, 1)]
	public float syncTimeShift;

	/// <summary>
	/// isActiveBounceBack mirrors _isActive; PlayerActionEnterCell reads it to decide whether to
	/// bounce.
	/// </summary>
	internal bool isActiveBounceBack;

	private bool _isActive;
	private float _activeStateCounter;
	private float _timeActive, _timeInactive, _timeFullCycle;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.BounceBack; }
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		_timeActive = Constants.bounceBackTimmingActiveValues[(int)timing];
		_timeInactive = Constants.bounceBackTimmingInactiveValues[(int)timing];
		_timeFullCycle = _timeActive + _timeInactive;

		SetActiveCounterFromLevelLoadTime();
	}

	protected override void SyncCellBehaviourOnInit()
	{
		base.SyncCellBehaviourOnInit();

		SetActiveCounterFromLevelLoadTime();

		bool newIsActive = _activeStateCounter <= _timeActive;
		ChangeActiveState(newIsActive, true);
	}

	private void SetActiveCounterFromLevelLoadTime()
	{
		// Example: active 2, inactive 2, cycle 4, time 5, shift -0.25 gives 5 + 1 = 6, which wraps
		// to 2; that still counts as active because the test is <=.
		_activeStateCounter =
			Mathf.Repeat(Time.timeSinceLevelLoad - syncTimeShift * _timeFullCycle, _timeFullCycle);
	}

	protected override void UpdateCellBehaviour()
	{
		base.UpdateCellBehaviour();

		// The check uses the counter from the previous frame, so a flip lands one frame after the
		// boundary.
		bool newIsActive = _activeStateCounter <= _timeActive;
		if (_isActive != newIsActive)
		{
			ChangeActiveState(newIsActive, false);
		}

		_activeStateCounter = Mathf.Repeat(_activeStateCounter + Time.deltaTime, _timeFullCycle);
	}

	private void ChangeActiveState(bool newIsActive, bool immediately)
	{
		_isActive = newIsActive;
		isActiveBounceBack = newIsActive;

		if (cellSkinInterface != null)
		{
			if (immediately)
			{
				cellSkinInterface.SetActiveStateImmediately(newIsActive);
			}
			else
			{
				if (newIsActive)
				{
					cellSkinInterface.Activate();
				}
				else
				{
					cellSkinInterface.Deactivate();
				}
			}
		}
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		// Because of the short-circuit, the bounce is only tried while active, and the skin
		// animates only when PerformBounceBackMove found a last link and scheduled the move.
		if (isActiveBounceBack && PerformBounceBackMove(SoundClipType.BounceBackMove))
		{
			cellSkinInterface.BounceBackMove();
		}
	}

	#endregion Cell behaviour

	#region Editor level file serialization/deserialization

	public override BsonObject SerializeToBson()
	{
		BsonObject typeObjectData = base.SerializeToBson() ?? new BsonObject();
		typeObjectData["timing"] = BsonValue.FromEnum(timing);
		typeObjectData["syncTimeShift"] = syncTimeShift;
		return typeObjectData;
	}

	public override void DeserializeFromBson(BsonObject typeObjectData)
	{
		timing = typeObjectData["timing"].GetEnum<CellBounceBackTimingType>();
		// A missing syncTimeShift key loads as no shift.
		if (typeObjectData.ContainsKey("syncTimeShift"))
		{
			syncTimeShift = (float)typeObjectData["syncTimeShift"];
		}
		else
		{
			syncTimeShift = 0;
		}
	}

	#endregion Editor level file serialization/deserialization
}
