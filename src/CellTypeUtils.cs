/*
 * Maps CellType values to their component classes and reads the cell type of a game object.
 */
using System;
using UnityEngine;

public static class CellTypeUtils
{
	/// <summary>
	/// Thirteen: the twelve explicit cases below plus CellCommon.
	/// </summary>
	public const int cCellTypesCount = 13;

	public static System.Type GetCellClrType(CellType cellType)
	{
		switch (cellType)
		{
		case CellType.BlinkMine:
			return typeof(CellBlinkMine);
		case CellType.TurboSpeed:
			return typeof(CellTurboSpeed);
		case CellType.Teleport:
			return typeof(CellTeleport);
		case CellType.MirrorControl:
			return typeof(CellMirrorControl);
		case CellType.SlowDown:
			return typeof(CellSlowDown);
		case CellType.Router:
			return typeof(CellRouter);
		case CellType.BounceBack:
			return typeof(CellBounceBack);
		case CellType.Diamond:
			return typeof(CellDiamond);
		case CellType.Time:
			return typeof(CellTime);
		case CellType.SymbolSwitch:
			return typeof(CellSymbolSwitch);
		case CellType.SymbolGate:
			return typeof(CellSymbolGate);
		case CellType.LevelEnd:
			return typeof(CellLevelEnd);
		// Any value without its own case, including Common, maps to CellCommon.
		default:
			return typeof(CellCommon);
		}
	}

	public static CellType? GetCellTypeFromGameObject(GameObject gameObject)
	{
		CellTypeObject cellTypeObject = gameObject.GetComponent<CellTypeObject>();
		// Returns null when the object has no CellTypeObject; otherwise it returns that
		// component's own cellType override.
		if (cellTypeObject == null)
		{
			return null;
		}
		return cellTypeObject.cellType;
	}
}
