/*
 * A teleport pad whose active state follows a shared flag on the level script. Entering turns
 * teleport mode on. Leaving for a cell that is not a teleport, or with no target, turns it off.
 * Tapping another teleport while standing on one jumps there at once. The sync on enable applies
 * the state without animation, using the level's shared animation sync time so pads play in step.
 */
using UnityEngine;
using Common;

public class CellTeleport : CellTypeObject<ICellTeleportSkin>
{
	private bool _isActive;

	#region Cell behaviour

	public override CellType cellType
	{
		get { return CellType.Teleport; }
	}

	protected override void SyncCellBehaviourOnInit()
	{
		base.SyncCellBehaviourOnInit();
		this.UpdateActiveState(true);
	}

	/// <summary>
	/// With immediately set, the state is always pushed to the skin even if unchanged; otherwise
	/// the skin is told only on a change. !isCurrent is passed alongside in both cases.
	/// </summary>
	public void UpdateActiveState(bool immediately)
	{
		bool newIsActive = LevelPlayScript.instance.teleportIsActive;
		if (immediately)
		{
			cellSkinInterface.SetActiveImmediately(newIsActive, !isCurrent, LevelPlayScript.instance.teleportAnimSyncTime);
			_isActive = newIsActive;
		}
		else
		{
			if (_isActive != newIsActive)
			{
				_isActive = newIsActive;
				cellSkinInterface.SetActive(_isActive, !isCurrent);
			}
		}
	}

	public override void PlayerActionEnterCell()
	{
		base.PlayerActionEnterCell();
		// Checked before TeleportActivate, so this reflects the state from before this entry.
		if (LevelPlayScript.instance.teleportIsActive)
		{
			cellSkinInterface.ChangeIsTargetAfterTeleport(!isCurrent);
		}
		LevelPlayScript.instance.TeleportActivate();
	}

	public override void PlayerActionLeaveCell(CellObject moveTargetCell)
	{
		base.PlayerActionLeaveCell(moveTargetCell);
		// A null target, or a target without a type object, also ends teleport mode.
		if (moveTargetCell != null && moveTargetCell.cellTypeObject != null)
		{
			switch (moveTargetCell.cellTypeObject.cellType)
			{
			case CellType.Teleport:
				{
					cellSkinInterface.ChangeIsTargetAfterTeleport(!isCurrent);
					break;
				}
			default:
				{
					LevelPlayScript.instance.TeleportDeactivate();
					break;
				}
			}
		}
		else
		{
			LevelPlayScript.instance.TeleportDeactivate();
		}
	}

	public override void DoTouchGestureTap()
	{
		Common.ScriptLogger.Log(() => { return string.Format("Teleport: {0} tap gesture", this.transform.name); });
		// A tap only acts when the active cell has a CellTeleport and that is a different object
		// from this one.
		if (LevelPlayScript.instance.activeCell != null)
		{
			CellTeleport activeTeleport = LevelPlayScript.instance.activeCell.GetComponent<CellTeleport>();
			CellTeleport targetTeleport = this.cellObject.cellTypeObject as CellTeleport;
			if (activeTeleport != null && activeTeleport.gameObject.GetInstanceID() != targetTeleport.gameObject.GetInstanceID())
			{
				AudioManager.PlaySound(SoundClipType.TeleportMove);
				LevelPlayScript.instance.GoToCellImmediately(this.cellObject);
			}
		}
	}

	#endregion Cell behaviour
}
