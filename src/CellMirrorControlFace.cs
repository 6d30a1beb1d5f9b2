/*
 * Mirror-control cell face that gives the skin interface its modifier prefab and sets its scale on
 * start.
 */
using UnityEngine;

public class CellMirrorControlFace : CellPrefabBase, ICellMirrorControlSkin {

	const float cCellScaleFactor = 1.0f;

	public PlayControlModifier modifierPrefab;
	
	public CellMirrorControlFace() : base() {
	}

	/// <summary>
	/// Explicit implementation, so the prefab is reachable only through ICellMirrorControlSkin.
	/// </summary>
	PlayControlModifier ICellMirrorControlSkin.playControlModifierPrefab {
		get { return modifierPrefab; }
	}

	protected override void Start() {
		base.Start();
		Vector3 localScale = transform.localScale;
		// With a factor of 1.0, x and y keep their values and only z is forced to 1.
		transform.localScale = new Vector3(localScale.x * cCellScaleFactor, localScale.y * cCellScaleFactor, 1f);
	}
}
