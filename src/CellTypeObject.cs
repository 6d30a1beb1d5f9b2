/*
 * The base for per-cell behaviour components. Initialize spawns the skin, records the rest
 * position and picks random wobble parameters. Behaviour init runs once, as soon as a skin exists,
 * from either OnEnable or Initialize. Each Update of a ready cell applies a noise wobble plus any
 * move-preview offset, then runs the subclass update. Subclasses override the enter, leave and
 * current hooks, the BSON methods and the gizmos. The generic subclass exposes the skin cast to
 * its interface.
 */
using System;
using System.Collections;
using UnityEngine;
using Common;
using Shared;

/// <summary>
/// Callbacks also run in the editor; Awake records design time so that OnEnable skips behaviour
/// there.
/// </summary>
[ExecuteInEditMode]
public abstract class CellTypeObject : MonoBehaviour
{
	#region Init stuff
	
	private Vector2 _startPosition;
	/// <summary>
	/// A whole number from 0 to 99999, so each cell samples a different stretch of Perlin noise.
	/// </summary>
	private float _noiseTimeShift;
	private float _noiseSpeed;
	
	public void Initialize()
	{
		InitVisual();

		// Read after the skin is spawned; DoCellMoves always adds its offsets to this base rather
		// than to the current position.
		_startPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		_noiseTimeShift = UnityEngine.Random.Range(0, 100000);
		_noiseSpeed = UnityEngine.Random.Range(0.2f, 0.6f);

		_isInitialized = true;
		// OnEnable may already have run with no skin and done nothing; this call completes
		// behaviour init once the skin is there, with the sync that enable missed.
		InitializeCellBehaviour(isActiveAndEnabled);
	}

	#endregion Init stuff
	#region Unity callbacks

	private bool _isDesignTime;

	protected virtual void Awake()
	{
		_isDesignTime = Application.isEditor && !Application.isPlaying;
	}

	protected virtual void Update()
	{
		// Update does nothing until Initialize has run, behaviour init has happened and a skin
		// exists.
		if (_isInitialized && _cellBehaviourInitialized && _skinObject != null)
		{
			DoCellMoves();

			UpdateCellBehaviour();
		}
	}

	protected virtual void OnEnable()
	{
		if (!_isDesignTime)
		{
			InitializeCellBehaviour(true);
		}
	}

	protected virtual void OnDisable()
	{
	}

	#endregion Unity callbacks
	#region Cell behaviour methods

	private bool _cellBehaviourInitialized;

	/// <summary>
	/// InitCellBehaviour runs at most once. The sync runs on every call from enable while a skin
	/// exists. Example: OnEnable before Initialize does nothing; Initialize then inits and syncs if
	/// the cell is enabled; a later re-enable only syncs.
	/// </summary>
	protected void InitializeCellBehaviour(bool fromOnEnable)
	{
		if (!_cellBehaviourInitialized && _skinObject != null)
		{
			_cellBehaviourInitialized = true;
			InitCellBehaviour();
		}
		if (fromOnEnable && _skinObject != null)
		{
			SyncCellBehaviourOnInit();
		}
	}

	protected virtual void InitCellBehaviour()
	{
	}

	protected virtual void UpdateCellBehaviour()
	{
	}

	protected virtual void SyncCellBehaviourOnInit()
	{
	}
	#endregion Cell behaviour methods
	#region Move preview

	private Vector2 _movePreviewShift;
	private bool _movePreviewShiftKeep;

	protected virtual bool isMovePreviewEnabled
	{
		get { return true; }
	}

	public void SetMovePreviewVector(Vector2 moveVectorPreview)
	{
		if (isMovePreviewEnabled)
		{
			float mag = moveVectorPreview.magnitude;
			// The square root damps long drags: a vector of length 4 gives a shift of 2 × 0.05 =
			// 0.1 along its direction.
			_movePreviewShift = moveVectorPreview.normalized * Mathf.Sqrt(mag) * 0.05f;
			_movePreviewShiftKeep = true;
		}
	}

	public void SetMovePreveiwVectorDone()
	{
		if (isMovePreviewEnabled)
		{
			// The return speed is twice the current shift length, so the cell gets back in about
			// half a second.
			_movePreviewShiftGoHomeSpeed = _movePreviewShift.magnitude * 2f;
			_movePreviewShiftKeep = false;
		}
	}
	#endregion Move preview

	public virtual void DoTouchGestureTap()
	{
	}

	#region Level logic

	/// <summary>
	/// Stays at 1 until the first SetMovePreveiwVectorDone.
	/// </summary>
	private float _movePreviewShiftGoHomeSpeed = 1;

	#region Level logic: is current cell

	private bool _isCurrent;

	public bool isCurrent
	{
		get
		{
			return _isCurrent;
		}
		set
		{
			// The event fires on every set, even when the value does not change.
			_isCurrent = value;
			OnIsCurrentChanged();
		}
	}

	public event SimpleEvent IsCurrentChanged;

	private void OnIsCurrentChanged()
	{
		if (IsCurrentChanged != null)
		{
			IsCurrentChanged();
		}
	}

	#endregion Level logic: is current cell

	public virtual void PlayerUpdateIfCurrent()
	{
		// A lethal cell that is current ends the game, unless the level is frozen or the shield
		// booster is active.
		if (isLethal && !LevelPlayScript.instance.isFrozen &&
			!LevelPlayScript.instance.GetIsModifierActive(typeof(ModifierBoosterShield)))
		{
			LevelPlayScript.instance.ExplodeScene(_cellObject);
			LevelPlayScript.instance.ActionPlayerGameOver(GameEndReason.Explosion);
		}
	}

	public virtual void PlayerActionEnterCell()
	{
	}

	public virtual void PlayerActionLeaveCell(CellObject moveTargetCell)
	{
	}

	#endregion Level logic
	#region Visual

	private bool _isInitialized;

	internal bool isLethal;

	private CellPrefabBase _skinObject;
	private Animator _skinAnimator;

	private void InitVisual()
	{
		// The skin is spawned under this transform and scaled to the cell size in x and y.
		_skinObject = InstancesLevelPlay.levelSkinCatalog.SpawnCellSkinPrefab(cellType, transform);

		float cellSize = GetCellSize();
		skinObject.transform.localScale = new Vector3(cellSize, cellSize, 1);

		_skinAnimator = skinObject.GetComponent<Animator>();

		AfterFaceCreated();
	}

	protected CellPrefabBase skinObject
	{
		get
		{
			return _skinObject;
		}
	}

	protected Animator skinAnimator
	{
		get
		{
			return _skinAnimator;
		}
	}

	protected virtual void AfterFaceCreated()
	{
	}

	#endregion Visual
	#region Cell behaviour

	private void DoCellMoves()
	{
		if (!_movePreviewShiftKeep && _movePreviewShift != Vector2.zero)
		{
			// Each frame the shift shrinks by speed × deltaTime toward zero; it snaps to zero
			// below 0.005.
			float moveValue = Time.deltaTime * _movePreviewShiftGoHomeSpeed;
			if (_movePreviewShift.magnitude < .005f)
			{
				_movePreviewShift = Vector2.zero;
			}
			else
			{
				float oldSize = _movePreviewShift.magnitude;
				Vector2 vn = _movePreviewShift.normalized;
				_movePreviewShift -= vn * moveValue;
				// Also snaps when the shift grew or is shorter than one step, so it never
				// overshoots past zero.
				if (oldSize < _movePreviewShift.magnitude || _movePreviewShift.magnitude < moveValue)
				{
					_movePreviewShift = Vector2.zero;
				}
			}
		}

		// Each axis is offset by roughly ±0.1, since PerlinNoise mostly returns 0 to 1.
		float t = (Time.time + _noiseTimeShift) * _noiseSpeed;
		float nx = (Mathf.PerlinNoise(t, 0) - 0.5f) * 0.2f;
		float ny = (Mathf.PerlinNoise(0, t) - 0.5f) * 0.2f;
		// Written as localPosition, like _startPosition was read; z is left as it is.
		transform.localPosition = new Vector3(
			_startPosition.x + nx + _movePreviewShift.x,
			_startPosition.y + ny + _movePreviewShift.y,
			transform.localPosition.z
		);
	}

	#endregion Cell behaviour
	#region Editor level file serialization/deserialization

	public abstract CellType cellType { get; }

	/// <summary>
	/// The base adds no data. Overrides use "?? new BsonObject()" so each level still builds on a
	/// fresh object.
	/// </summary>
	public virtual BsonObject SerializeToBson()
	{
		return null;
	}

	public virtual void DeserializeFromBson(BsonObject typeObjectData)
	{
	}

	#endregion Editor level file serialization/deserialization
	#region Common api

	#region Cell object

	private CellObject _cellObject;

	internal CellObject cellObject
	{
		get
		{
			// Cached after the first lookup; Unity's null check repeats the lookup if the
			// component was destroyed.
			if (_cellObject == null)
			{
				_cellObject = gameObject.GetComponent<CellObject>();
			}
			return _cellObject;
		}
	}

	#endregion Cell object

	public float GetCellSize()
	{
		var cellObject = this.cellObject;
		if (cellObject == null)
		{
			// Without a CellObject, the first entry of the size table is used.
			return Constants.cellSizes[0];
		}
		return cellObject.GetCellSize();
	}

	#endregion Common api
	#region Helpers

	/// <summary>
	/// Returns whether a move was scheduled; the result is false when the level has no last link.
	/// </summary>
	protected bool PerformBounceBackMove(SoundClipType? soundClip)
	{
		LinkObject link = LevelPlayScript.instance.lastLink;
		if (link != null)
		{
			StartCoroutine(
				PerformBounceBackMoveCoroutine(link, soundClip)
			);
		}
		return link != null;
	}

	private IEnumerator PerformBounceBackMoveCoroutine(LinkObject link, SoundClipType? soundClip)
	{
		// The sound and the move happen after the frame ends, not during the enter call.
		yield return new WaitForEndOfFrame();
		if (soundClip != null)
		{
			AudioManager.PlaySound(soundClip.Value);
		}
		LevelPlayScript.instance.MoveToCellFromBehaviour(link);
	}

	#endregion Helpers
	#region Designer

	internal bool isStartDesigner;

	protected void OnDrawGizmos()
	{
		float cellSize = GetCellSize();
		DoDrawGizmos(cellSize);

		// Outlines a square of side cellSize centred on the cell.
		if (isStartDesigner)
		{
			Vector3[] quadPoints = new Vector3[4];
			float h = cellSize / 2;
			quadPoints[0] = transform.position + new Vector3(-h, -h);
			quadPoints[1] = transform.position + new Vector3(-h, h);
			quadPoints[2] = transform.position + new Vector3(h, h);
			quadPoints[3] = transform.position + new Vector3(h, -h);
			Gizmos.DrawLine(quadPoints[0], quadPoints[1]);
			Gizmos.DrawLine(quadPoints[1], quadPoints[2]);
			Gizmos.DrawLine(quadPoints[2], quadPoints[3]);
			Gizmos.DrawLine(quadPoints[3], quadPoints[0]);
		}
	}

	protected virtual void DoDrawGizmos(float cellSize)
	{
		Gizmos.color = new Color(.5f, .5f, .5f, .05f);
		Gizmos.DrawSphere(transform.position, cellSize * .5f);
	}

	#endregion Designer
}

/// <summary>
/// Adds typed access to the skin; cellSkinInterface is null when there is no skin or it does not
/// implement T.
/// </summary>
public abstract class CellTypeObject<T> : CellTypeObject
	where T : class
{
	protected T cellSkinInterface
	{
		get
		{
			return (skinObject as T);
		}
	}
}
