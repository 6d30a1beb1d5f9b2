/*
 * Spawns an explosion effect from the pool at the cell's position.
 */
using UnityEngine;
using Shared;

public class CellDiamondFace : CellPrefabBase {

	public GameObject explodeEffectPrefab;

	public CellDiamondFace() : base() {
	}

	public void Explode() {

		GameObject explodeEffectSpawn = ObjectPool.Spawn(explodeEffectPrefab);
		// The effect gets the cell's parent, so it stays in the board hierarchy if the cell goes
		// away.
		explodeEffectSpawn.transform.parent = transform.parent;
		explodeEffectSpawn.transform.position = transform.position;
	}
}
