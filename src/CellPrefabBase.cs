/*
 * Starts the inherited relative moves at Start and advances them every frame in Update.
 */
using Common;
using UnityEngine;

public class CellPrefabBase : RelativeMovesBase
{
	protected virtual void Start()
	{
		StartRelativeMoves();
	}

	protected virtual void Update()
	{
		UpdateRelativeMoves();
	}
}
