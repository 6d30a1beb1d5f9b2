/*
 * Slow-down cell face that gives the skin interface its modifier prefab and shrinks itself on
 * start.
 */
using UnityEngine;

public class CellSlowDownFace : CellPrefabBase, ICellSlowDownSkin {
	
	const float cCellScaleFactor = 0.75f;

	public PlayControlModifier modifierPrefab;
	
	public CellSlowDownFace() : base() {
	}

	/// <summary>
	/// Explicit implementation, so the prefab is reachable only through ICellSlowDownSkin.
	/// </summary>
	PlayControlModifier ICellSlowDownSkin.playControlModifierPrefab {
		get { return modifierPrefab; }
	}	

	protected override void Start() {
		base.Start();
		Vector3 localScale = transform.localScale;
		// A 2 by 2 scale becomes 1.5 by 1.5, and z is set to 1.
		transform.localScale = new Vector3(localScale.x * cCellScaleFactor, localScale.y * cCellScaleFactor, 1f);
	}
}
