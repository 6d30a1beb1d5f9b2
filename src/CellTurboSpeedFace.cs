/*
 * Skin of a turbo speed cell. It hands its modifier prefab to the cell through the interface and,
 * after the base Start, scales x and y by 0.75 while setting z to 1.
 */
using UnityEngine;

public class CellTurboSpeedFace : CellPrefabBase, ICellTurboSpeedSkin {

	const float cCellScaleFactor = 0.75f;

	public PlayControlModifier modifierPrefab;

	public CellTurboSpeedFace() : base() {
	}

	PlayControlModifier ICellTurboSpeedSkin.playControlModifierPrefab {
		get { return modifierPrefab; }
	}

	protected override void Start() {
		base.Start();
		Vector3 localScale = transform.localScale;
		transform.localScale = new Vector3(localScale.x * cCellScaleFactor, localScale.y * cCellScaleFactor, 1f);
	}
}
