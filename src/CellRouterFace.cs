/*
 * Router cell face that places an out-link marker and turns its arrow toward a given direction.
 */
using UnityEngine;
using Shared;

public class CellRouterFace : CellPrefabBase, ICellRouterSkin {

	public Transform arrow;
	public Transform outLinkPointSign;

	public CellRouterFace() : base() {
	}

	public void UpdateRotationVector(Vector2 rotationVector) {
		// The marker sits half a unit from the centre; a zero vector normalizes to zero and leaves
		// it at the centre.
		outLinkPointSign.localPosition = rotationVector.normalized * 0.5f;
	}

	public void UpdateOutLinkVector(Vector2 outLinkVector) {
		
		// Atan2 measures from +x, and subtracting 90 makes the arrow's up axis the reference, so
		// (1,0) gives -90 degrees.
		float angle = Mathf.Atan2(outLinkVector.y, outLinkVector.x) * Mathf.Rad2Deg - 90;
		Quaternion angleQuaternion = Quaternion.Euler(0, 0, angle);
		
		// The returned enumerator runs as a coroutine on this component, with 0.4 and QuadInOut
		// passed as arguments.
		StartCoroutine(AutoMotion.RotateTo(arrow, angleQuaternion, 0.4f, EaseType.QuadInOut));
	}
}
