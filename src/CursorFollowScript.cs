/*
 * Each frame, places this object at the level's active cursor position plus a fixed offset and
 * keeps its own z. It does nothing when Start found no LevelPlayScript.
 */
using UnityEngine;

public class CursorFollowScript : MonoBehaviour {

	private LevelPlayScript _levelPlayScript;

	public Vector2 positionCorrection;

	protected void Start () {

		_levelPlayScript = FindObjectOfType<LevelPlayScript>();
	}

	protected void Update () {
		
		if (_levelPlayScript != null) {

			var cursorPosition = _levelPlayScript.activeCursorPosition;
			transform.position = new Vector3 
				(
					cursorPosition.x + positionCorrection.x, 
					cursorPosition.y + positionCorrection.y, 
					transform.position.z
				);
		}		
	}
}
