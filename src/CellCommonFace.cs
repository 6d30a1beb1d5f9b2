/*
 * Shrinks the cell to 90 percent on start, through its own base class.
 */
using UnityEngine;

public class CellCommonFace : CellPrefabBase {

	const float cCellScaleFactor = 0.9f;	

	public CellCommonFace() : base() {
	}

	protected override void Start() {
		base.Start ();
		Vector3 localScale = transform.localScale;
		// A 1 by 1 scale becomes 0.9 by 0.9, and z is reset to 1.
		transform.localScale = new Vector3(localScale.x * cCellScaleFactor, localScale.y * cCellScaleFactor, 1f);
	}
}
