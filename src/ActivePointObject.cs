/*
 * Drives an "InMove" animator flag and this object's scale from the state of the scene's
 * LevelPlayScript, and reveals a set of sub-point objects on demand. Awake hides every sub-point
 * and turns off its trail, and ShowPoint later turns both back on. Start finds the animator and
 * the LevelPlayScript and subscribes to its touch and move events. The event handlers and Update
 * all write the same bool, so whichever runs last in a frame decides the animator state.
 */
using Shared;
using UnityEngine;

public class ActivePointObject : MonoBehaviour
{
	public GameObject[] subPoints;

	private Animator _animator;

	private LevelPlayScript _levelPlayScript;

	/// <summary>
	/// Hashed once per instance so each SetBool call skips the string lookup.
	/// </summary>
	private readonly int _hashInMove = Animator.StringToHash("InMove");

	protected void Awake()
	{
		foreach (GameObject subPoint in subPoints)
		{
			subPoint.SetActive(value: false);
			TrailRenderInitHelper trailHelper = subPoint.GetComponent<TrailRenderInitHelper>();
			if (trailHelper != null)
			{
				trailHelper.SetTrailEnabled(enabled: false);
			}
		}
	}

	protected void Start()
	{
		_animator = GetComponent<Animator>();
		_levelPlayScript = FindObjectOfType<LevelPlayScript>();
		// Without a LevelPlayScript no handlers are attached and Update does nothing, so the
		// animator is never driven.
		if (_levelPlayScript != null)
		{
			_levelPlayScript.TouchGestureStart += LevelPlayScriptOnTouchGestureStart;
			_levelPlayScript.TouchGestureTap += LevelPlayScriptOnTouchGestureTap;
			_levelPlayScript.TouchGestureEnd += LevelPlayScriptOnTouchGestureEnd;
			_levelPlayScript.MoveEnd += LevelPlayScriptOnMoveEnd;
		}
	}

	private void LevelPlayScriptOnMoveEnd()
	{
		_animator.SetBool(_hashInMove, value: false);
	}

	private void LevelPlayScriptOnTouchGestureTap(Vector2 point)
	{
		UpdateAnimationInMove();
	}

	private void LevelPlayScriptOnTouchGestureEnd(Vector2 gestureVector)
	{
		UpdateAnimationInMove();
	}

	private void UpdateAnimationInMove()
	{
		// After a tap or gesture end the flag stays set only while the script still reports an
		// active cursor move.
		bool inMove = _levelPlayScript.activeCursorMoveInfo != null;
		_animator.SetBool(_hashInMove, inMove);
	}

	private void LevelPlayScriptOnTouchGestureStart()
	{
		_animator.SetBool(_hashInMove, value: true);
	}

	protected void Update()
	{
		if (_levelPlayScript != null)
		{
			// Base scale 2 is multiplied by the active cell's size, e.g. a cell size of 0.5 gives
			// scale 1. While a cell is active the animator flag is left alone. Otherwise the scale
			// stays 2 and the flag follows activeCursorMoveInfo.
			float scale = 2f;
			if (_levelPlayScript.activeCell != null)
			{
				scale *= GetScaleForCell(_levelPlayScript.activeCell);
			}
			else if (_levelPlayScript.activeCursorMoveInfo != null)
			{
				_animator.SetBool(_hashInMove, value: true);
			}
			else
			{
				_animator.SetBool(_hashInMove, value: false);
			}
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	private float GetScaleForCell(CellObject cellObject)
	{
		return cellObject.GetCellSize();
	}

	public void ShowPoint()
	{
		foreach (GameObject subPoint in subPoints)
		{
			subPoint.SetActive(value: true);
			TrailRenderInitHelper trailHelper = subPoint.GetComponent<TrailRenderInitHelper>();
			if (trailHelper != null)
			{
				trailHelper.SetTrailEnabled(enabled: true);
			}
		}
	}
}
