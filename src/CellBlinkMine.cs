/*
 * A cell that switches between a lethal and a harmless state on a fixed cycle. The active and
 * inactive durations come from constant tables indexed by the timing value. The position within
 * the cycle is worked out from the time since level load, moved back by syncTimeShift as a
 * fraction of the cycle, so mines with equal settings blink together. Each update compares that
 * position with the active duration and passes any change to isLethal and the skin.
 */
using UnityEngine;
using Common;
using Shared;

public class CellBlinkMine : CellTypeObject<ICellBlinkMineSkin>
{
	public CellBlinkMineTimingType timing;

	/// <summary>
	/// syncTimeShift moves the phase back by that fraction of a full cycle: with a 3 s cycle, 0.5
	/// puts the mine 1.5 s behind an unshifted one.
	/// </summary>
	[Range(-1, 1)]
	public float syncTimeShift;

	private bool _isActive;
    private float _activeStateCounter;
    private float _timeActive, _timeInactive, _timeFullCycle;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.BlinkMine; }
	}

	protected override void InitCellBehaviour()
	{
		base.InitCellBehaviour();
		_timeActive = Constants.blinkMineTimmingActiveValues[(int)timing];
		_timeInactive = Constants.blinkMineTimmingInactiveValues[(int)timing];
		_timeFullCycle = _timeActive + _timeInactive;

		SetActiveCounterFromLevelLoadTime();
	}

	protected override void SyncCellBehaviourOnInit()
	{
		base.SyncCellBehaviourOnInit();

		SetActiveCounterFromLevelLoadTime();

		// Phases from 0 up to and including _timeActive count as active, so every cycle begins
		// with its lethal part.
		bool newIsActive = _activeStateCounter <= _timeActive;
		ChangeActiveState(newIsActive, true);
	}

	private void SetActiveCounterFromLevelLoadTime()
	{
		// Mathf.Repeat wraps into [0, cycle): with active 1, inactive 2, time 8 and shift 0.5,
		// this gives 8 - 1.5 = 6.5, which wraps to 0.5, so the mine is active.
		_activeStateCounter = Mathf.Repeat(Time.timeSinceLevelLoad - syncTimeShift * _timeFullCycle, _timeFullCycle);
	}

	protected override void UpdateCellBehaviour()
	{
		base.UpdateCellBehaviour();

		// The state is tested before the counter advances, so a change shows one frame after the
		// phase crosses the boundary.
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
		// The base PlayerUpdateIfCurrent reads isLethal to end the game while the player stands
		// here.
		isLethal = newIsActive;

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
		timing = typeObjectData["timing"].GetEnum<CellBlinkMineTimingType>();
		// Data without syncTimeShift loads with no shift.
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
