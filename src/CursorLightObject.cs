/*
 * Each frame, scales this object from a 0.5 default. Over an active cell the scale is 1.8 times
 * that cell's size. During a cursor move near a cell, the scale blends back toward 0.5 as the
 * distance grows.
 */
using UnityEngine;

public class CursorLightObject : MonoBehaviour {

	protected void Start () {
	
	}
	
	// Update is called once per frame
	protected void Update () {

		//note: default scale = 0.5
		
		var levelPlay = Common.SingletonMonoBehaviour<LevelPlayScript>.instance;
		
		float scale = 0.5f;
		if (levelPlay.activeCell != null) {
			scale = GetScaleForCell(levelPlay.activeCell);
		} else if (levelPlay.activeCursorMoveInfo != null) {
			if (levelPlay.activeCursorMoveInfo.nearestCellDistance < 0.2f && levelPlay.activeCursorMoveInfo.nearestCell != null) {
				
				scale = GetScaleForCell(levelPlay.activeCursorMoveInfo.nearestCell);
				// For example, a cell scale of 0.9 at distance 0.1 gives a factor of 0.5 and a
				// result of 0.7. At 0.2 or more the else branch keeps 0.5.
				scale = Mathf.Lerp(
					scale, 
					0.5f, 
					Mathf.Abs(levelPlay.activeCursorMoveInfo.nearestCellDistance) / 0.2f);
				
			} else {
				scale = 0.5f;
			}
		}
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	float GetScaleForCell(CellObject cellObject){

		float cellSize = cellObject.GetCellSize();
		return 1.8f * cellSize;
	}
}
