/*
 * A lighter flipbook effect that reuses or adds a MeshFilter and MeshRenderer and also runs in
 * edit mode. Outside play mode it only sets the shared material's tile scale and offset to preview
 * one frame. In play it accumulates scaled or unscaled time, wraps it over a cycle of spriteCount
 * / framesPerSecond seconds, and moves the instanced material's offset to the current tile.
 * One-shots end when the time wraps, and looping effects end after life seconds. Ending hides the
 * renderer and calls EffectStop.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class SpriteSheetMinimal : EffectPrefab
{
	public int spriteCount;

	public int uvAnimationTileX;

	public int uvAnimationTileY;

	public int framesPerSecond;

	public bool randomRotation;

	public float life;

	public bool unscaledTime;

	private MeshRenderer _meshRender;

	private float _frameTime;

	private float _frameTimeCycle;

	private bool _effectEnd;

	private float _lifeStart;

	private int _lastFrameTileIndex;

	private bool _lifeLimitUsed;

	private Vector2 _frameTileSize;

	protected override void Awake()
	{
		base.Awake();
		// In edit mode no mesh is built; only the shared material is adjusted for preview.
		if (Application.isPlaying)
		{
			CreateParticle();
		}
		else
		{
			UpdateFrameTileSizesDesign();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (Application.isPlaying)
		{
			_frameTime = 0f;
			_lifeStart = Time.time;
			_effectEnd = false;
			_lastFrameTileIndex = -1;
			_lifeLimitUsed = Math.Abs(life) > float.Epsilon;
			InitRotation();
			InitFrameTileSizes();
			// The first call shows tile 0 without advancing time and turns the renderer on.
			UpdateFrameTile(firstFrame: true);
		}
	}

	protected override void OnSpawn()
	{
		base.OnSpawn();
		InitRotation();
	}

	private void InitRotation()
	{
		if (randomRotation)
		{
			// Rotate adds to the current angle, so each call turns the object further by a random
			// whole number of degrees from 0 to 359.
			transform.Rotate(0f, 0f, UnityEngine.Random.Range(0, 360));
		}
	}

	protected void Update()
	{
		if (Application.isPlaying)
		{
			UpdateFrameTile(firstFrame: false);
		}
		else
		{
			UpdateFrameTileSizesDesign();
		}
	}

	private void UpdateFrameTileSizesDesign()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			Vector2 tileSize = new Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);
			if (meshRenderer.sharedMaterial != null)
			{
				meshRenderer.sharedMaterial.SetTextureScale("_MainTex", tileSize);
				// The preview frame is spriteCount capped at 6, e.g. 16 sprites preview frame 6.
				int frameIndex = Math.Min(spriteCount, 6);
				int tileColumn = frameIndex % uvAnimationTileX;
				int tileRow = frameIndex / uvAnimationTileX % uvAnimationTileY;
				Vector2 tileOffset = new Vector2(tileColumn * tileSize.x, 1f - tileSize.y - tileRow * tileSize.y);
				meshRenderer.sharedMaterial.SetTextureOffset("_MainTex", tileOffset);
			}
		}
	}

	private void InitFrameTileSizes()
	{
		_frameTileSize = new Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);
		_meshRender.material.SetTextureScale("_MainTex", _frameTileSize);
		// Cycle length, e.g. 16 frames at 8 fps last 2 s.
		_frameTimeCycle = 1f / framesPerSecond * spriteCount;
	}

	private void UpdateFrameTile(bool firstFrame)
	{
		if (!firstFrame)
		{
			if (unscaledTime)
			{
				_frameTime += Time.unscaledDeltaTime;
			}
			else
			{
				_frameTime += Time.deltaTime;
			}
			float frameTimeBeforeWrap = _frameTime;
			// Wraps into the cycle, e.g. a 2 s cycle at 2.05 s becomes 0.05 s. A drop in value
			// after wrapping marks the end of a one-shot.
			_frameTime = Mathf.Repeat(_frameTime, _frameTimeCycle);
			if (isOneShot && _frameTime < frameTimeBeforeWrap)
			{
				_effectEnd = true;
			}
		}
		int frameTileIndex = Mathf.FloorToInt(_frameTime * framesPerSecond);
		if (_lastFrameTileIndex != frameTileIndex)
		{
			// Checked only when the tile changes, and always measured with scaled Time.time, even
			// when unscaledTime is set.
			if (_lifeLimitUsed && !isOneShot && life > 0f && Time.time - _lifeStart > life)
			{
				_effectEnd = true;
			}
			if (_effectEnd)
			{
				_meshRender.enabled = false;
				EffectStop();
				return;
			}
			int tileColumn = frameTileIndex % uvAnimationTileX;
			int tileRow = frameTileIndex / uvAnimationTileX % uvAnimationTileY;
			Vector2 tileOffset = new Vector2(tileColumn * _frameTileSize.x, 1f - _frameTileSize.y - tileRow * _frameTileSize.y);
			_meshRender.material.SetTextureOffset("_MainTex", tileOffset);
			_lastFrameTileIndex = frameTileIndex;
			// The renderer is switched on only by the first-frame call, so an effect hidden when
			// it ended shows again after re-enabling.
			if (firstFrame)
			{
				_meshRender.enabled = true;
			}
		}
	}

	private void CreateParticle()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		_meshRender = gameObject.GetComponent<MeshRenderer>();
		if (_meshRender == null)
		{
			_meshRender = gameObject.AddComponent<MeshRenderer>();
		}
		// The quad is built only when no mesh is assigned, so a mesh set on the prefab is kept.
		if (meshFilter.sharedMesh == null)
		{
			Mesh mesh = new Mesh();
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
			meshFilter.mesh = mesh;
		}
		_meshRender.shadowCastingMode = ShadowCastingMode.Off;
		_meshRender.receiveShadows = false;
		_meshRender.useLightProbes = false;
	}
}
