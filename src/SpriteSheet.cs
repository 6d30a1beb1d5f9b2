/*
 * Plays a flipbook animation on a quad (or custom mesh) it creates at Awake, stepping the
 * material's texture offset through a grid of tiles while optionally scaling and rotating.
 * InitSpriteSheet works out per-second size and rotation steps so start values reach end values
 * over one cycle of spriteCount / framesPerSecond seconds. OnEnable resets the frame and life
 * state, and Update advances tile, scale and rotation. Looping effects restart the cycle,
 * resetting scale and rotation, until their life runs out. One-shots stop after the last tile.
 * Ending hides the renderer and calls EffectStop.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class SpriteSheet : EffectPrefab
{
	public Mesh customMesh;

	public Material spriteSheetMaterial;

	public int spriteCount;

	public int uvAnimationTileX;

	public int uvAnimationTileY;

	public int framesPerSecond;

	public bool randomRotation;

	public bool continuousRnadomRotation;

	public float continuousRotationMinimal;

	public float continuousRotationMaximal;

	public float rotationStart;

	public float rotationEnd;

	public Vector3 sizeStart = new Vector3(1f, 1f, 1f);

	public Vector3 sizeEnd = new Vector3(1f, 1f, 1f);

	public float life;

	public bool foldOut;

	private MeshRenderer _meshRender;

	private float _startTime;

	private bool _effectEnd;

	private Vector3 _sizeStep;

	private float _currentRotation;

	private float _rotationStep;

	private float _continuousRotation;

	private float _lifeStart;

	private Transform _startTransform;

	private int _lastFrameTileIndex;

	private bool _lifeLimitUsed;

	private bool _sizeChangeUsed;

	private bool _rotationChangeUsed;

	private bool _rotationContinuousUsed;

	private Vector2 _frameTileSize;

	protected override void Awake()
	{
		base.Awake();
		CreateParticle();
		// Kept hidden until OnEnable, which shows it again after resetting the state.
		_meshRender.enabled = false;
		InitSpriteSheet();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		_effectEnd = false;
		_lastFrameTileIndex = -1;
		// A life of zero means no time limit.
		_lifeLimitUsed = Math.Abs(life) > float.Epsilon;
		_sizeChangeUsed = Math.Abs((sizeStart - sizeEnd).magnitude) > float.Epsilon;
		_meshRender.enabled = true;
		InitFrameTileSizes();
	}

	protected void Update()
	{
		UpdateFrameTile();
		if (_sizeChangeUsed)
		{
			// Scale accumulates every frame and reaches sizeEnd at the end of a cycle; the loop
			// restart sets it back to sizeStart.
			transform.localScale += Time.deltaTime * _sizeStep;
		}
		if (_rotationChangeUsed)
		{
			// Repeat keeps the angle in the range 0 to 360.
			_currentRotation = Mathf.Repeat(_currentRotation + Time.deltaTime * _rotationStep, 360f);
			UpdateRotation();
		}
	}

	private void InitFrameTileSizes()
	{
		// Each tile's share of the texture, e.g. a 4x2 grid gives (0.25, 0.5).
		_frameTileSize = new Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);
		_meshRender.material.SetTextureScale("_MainTex", _frameTileSize);
	}

	private void UpdateFrameTile()
	{
		// Frame index from the time since the cycle started, e.g. 0.35 s at 20 fps gives 7. The
		// early return means the offset is only set when the tile changes.
		int frameTileIndex = Mathf.FloorToInt((Time.time - _startTime) * framesPerSecond);
		if (_lastFrameTileIndex == frameTileIndex)
		{
			return;
		}
		// The life limit applies only to looping effects and is checked only when the tile
		// changes.
		if (_lifeLimitUsed && !isOneShot && life > 0f && Time.time - _lifeStart > life)
		{
			_effectEnd = true;
		}
		// One-shots keep drawing while the index has not passed spriteCount, and loops keep
		// drawing until ended. Every other case falls through to hiding the renderer and calling
		// EffectStop.
		if (frameTileIndex <= spriteCount || !isOneShot)
		{
			if (!_effectEnd)
			{
				// A looping wrap restarts the timer at tile 0 and resets the scale. It picks a new
				// start rotation only when there is no continuous rotation; with continuous
				// rotation the angle keeps accumulating.
				if (frameTileIndex >= spriteCount && !isOneShot)
				{
					_startTime = Time.time;
					frameTileIndex = 0;
					_startTransform.localScale = sizeStart;
					if (!_rotationContinuousUsed)
					{
						if (randomRotation)
						{
							_currentRotation = UnityEngine.Random.Range(-180f, 180f);
						}
						else
						{
							_currentRotation = rotationStart;
						}
						UpdateRotation();
					}
				}
				int tileColumn = frameTileIndex % uvAnimationTileX;
				int tileRow = frameTileIndex / uvAnimationTileX % uvAnimationTileY;
				// Rows are counted down from the top of the texture, e.g. a 4x2 grid at index 5
				// gives column 1, row 1 and offset (0.25, 0).
				Vector2 tileOffset = new Vector2(tileColumn * _frameTileSize.x, 1f - _frameTileSize.y - tileRow * _frameTileSize.y);
				_meshRender.material.SetTextureOffset("_MainTex", tileOffset);
				_lastFrameTileIndex = frameTileIndex;
				return;
			}
		}
		_effectEnd = true;
		_meshRender.enabled = false;
		EffectStop();
	}

	private void UpdateRotation()
	{
		// Only Z is driven by _currentRotation; X and Y come from _startTransform's world Euler
		// angles.
		transform.localEulerAngles = new Vector3(_startTransform.eulerAngles.x, _startTransform.eulerAngles.y, _currentRotation);
	}

	private void CreateParticle()
	{
		MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
		_meshRender = gameObject.AddComponent<MeshRenderer>();
		if (customMesh != null)
		{
			meshFilter.mesh = customMesh;
		}
		else
		{
			Mesh mesh = meshFilter.mesh;
			// Unit quad centred on the origin, made of two triangles. U runs from 1 at the left
			// edge to 0 at the right.
			mesh.vertices = new Vector3[4]
			{
				new Vector3(-0.5f, -0.5f, 0f),
				new Vector3(-0.5f, 0.5f, 0f),
				new Vector3(0.5f, 0.5f, 0f),
				new Vector3(0.5f, -0.5f, 0f)
			};
			mesh.triangles = new int[6]
			{
				0,
				1,
				2,
				2,
				3,
				0
			};
			mesh.uv = new Vector2[4]
			{
				new Vector2(1f, 0f),
				new Vector2(1f, 1f),
				new Vector2(0f, 1f),
				new Vector2(0f, 0f)
			};
			mesh.RecalculateNormals();
		}
		_meshRender.shadowCastingMode = ShadowCastingMode.Off;
		_meshRender.receiveShadows = false;
		_meshRender.material = spriteSheetMaterial;
	}

	public void InitSpriteSheet()
	{
		_startTime = Time.time;
		_lifeStart = Time.time;
		_startTransform = transform;
		// Length of one animation cycle, e.g. 16 sprites at 8 fps last 2 s.
		float cycleDuration = (float)spriteCount / (float)framesPerSecond;
		_sizeChangeUsed = Math.Abs((sizeStart - sizeEnd).magnitude) > float.Epsilon;
		if (_sizeChangeUsed)
		{
			// Per-second growth that reaches sizeEnd in one cycle, e.g. 1 to 3 over 2 s is 1 per
			// second on each axis.
			_sizeStep = new Vector3((sizeEnd.x - sizeStart.x) / cycleDuration, (sizeEnd.y - sizeStart.y) / cycleDuration, (sizeEnd.z - sizeStart.z) / cycleDuration);
		}
		else
		{
			_sizeStep = Vector3.zero;
		}
		_startTransform.localScale = sizeStart;
		if (randomRotation)
		{
			_currentRotation = UnityEngine.Random.Range(-180f, 180f);
		}
		else
		{
			_currentRotation = rotationStart;
		}
		// A random continuous speed is used only when both bounds are non-zero. If both bounds are
		// non-negative, its sign is flipped half the time. Otherwise the minimal value is the
		// fixed speed.
		if (continuousRnadomRotation && Math.Abs(continuousRotationMinimal) > float.Epsilon && Math.Abs(continuousRotationMaximal) > float.Epsilon)
		{
			_continuousRotation = UnityEngine.Random.Range(continuousRotationMinimal, continuousRotationMaximal);
			if (continuousRotationMinimal >= 0f && continuousRotationMaximal >= 0f)
			{
				_continuousRotation = ((!(UnityEngine.Random.Range(0f, 1f) > 0.5f)) ? (0f - _continuousRotation) : _continuousRotation);
			}
		}
		else
		{
			_continuousRotation = continuousRotationMinimal;
		}
		_rotationStep = _continuousRotation;
		// The start-to-end interpolation is added unless the start rotation is random and
		// rotationEnd is zero, e.g. 0 to 90 degrees over 2 s adds 45 degrees per second.
		if (!randomRotation || (randomRotation && Math.Abs(rotationEnd) > float.Epsilon))
		{
			_rotationStep += (rotationEnd - rotationStart) / cycleDuration;
		}
		// Speeds of 0.01 degrees per second or less count as no rotation.
		_rotationChangeUsed = Mathf.Abs(_rotationStep) > 0.01f;
		_rotationContinuousUsed = Mathf.Abs(_continuousRotation) > 0.01f;
	}
}
