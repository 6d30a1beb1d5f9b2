using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using Shared;

/// <summary>
/// Runs in edit mode too. At design time a hidden preview object shows the sprite; in play mode the
/// decoration adds its own SpriteRenderer and feeds rotation and fall offsets into the relative
/// moves.
/// </summary>
[ExecuteInEditMode]
public class DecorationObject : RelativeMovesBase, IIndexedObjectType, IDisableGameObjectRules, IBsonGameObjectSerializable, IRelativeMoveUpdate {
	
	private int _objectIndexNumber;
	public DecorationType decorationType;
	public DecorationLayer layer;
	public float rotationSpeed;
	public Vector2 fallMove = Vector2.zero;
	public float fallMoveDelay;

	private bool _isDesignTime;
	private bool _isPlaying;
	private DecorationType _decorationTypeLoaded;

	private bool _useRelativeMoveFall;
	private bool _useRelativeRotation;


	//play instance
	private GameObject _previewFakteObject;
	bool _loadPlayLookDone;
	SpriteRenderer _spriteRenderer;

	/// <summary>
	/// Nothing is reported before the optional fall delay has passed, nor when there is neither
	/// rotation nor fall.
	/// </summary>
	bool IRelativeMoveUpdate.relativeMoveUpdateRequired { 
		get {
			return _fallMoveEnabled && (_useRelativeRotation || _useRelativeMoveFall);
		}
	}

	protected float relativeMoveRotation;
	protected Vector2 relativeMovePosition;
	/// <summary>
	/// Adds to the shared context, which may already hold offsets from other contributors.
	/// </summary>
	void IRelativeMoveUpdate.RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext) {

		//it is prepartion for future: there can be added elements to be altered
		relativeMoveContext.relativeMoveRotation += relativeMoveRotation;
		relativeMoveContext.relativeMovePosition += relativeMovePosition;
	}

	#region iNTERFACES MEMBER'S IMPLEMENTATIONS

	//primarily for IIndexedObjectType - ok
	public string objectTypeName {
		get {
			return "Decoration";
		}
	}

	//primarily for IIndexedObjectType - ok
	public GameObjectType gameObjectType {
		get {
			return GameObjectType.Decoration;
		}
	}

	//primarily for IIndexedObjectType - ok
	public float yBoundaryBottom {
		get { 
			
			// The renderer is created lazily, so the bound can be asked before Start; outside play
			// mode no renderer exists and the fixed 4 is returned.
			LoadPlayLook();

			if (_spriteRenderer == null) {
				
				return 4f;
			}
			else {

				//Bounds -> bound rectagle of sprite taken with world scale!
				var pos = transform.position;
				// Distance from the pivot down to the sprite's lowest world point, e.g. pivot y 3
				// and bounds min 1.5 give 1.5.
				return pos.y - _spriteRenderer.bounds.min.y; 
			}
		
		}
	}

	//primarily for IIndexedObjectType - ok
	public int objectIndexNumber {
		
		get { 
			return _objectIndexNumber;
		}
		
		set {
			_objectIndexNumber = value;
			// Keeps the scene name in step with the index, e.g. 7 gives "Decoration_007"; indexes
			// above 999 get more digits.
			name = objectTypeName + "_" + objectIndexNumber.ToString("000");
		}
	}

	#endregion

	protected void Awake () {
		
		// Fixed at Awake; the two flags can never both be true.
		_isDesignTime = Application.isEditor && !Application.isPlaying;
		_isPlaying = Application.isPlaying;
	}

	protected void Start () {
		
		if (_isPlaying) {

			LoadPlayLook();

			// Must run before the flags below, because it can turn a zero fall into a non-zero
			// one.
			CorrectRelativeFallForHugeObjects();

			//collected data
			_useRelativeMoveFall = Mathf.Abs(fallMove.magnitude) > float.Epsilon;
			_useRelativeRotation = Mathf.Abs(rotationSpeed) > float.Epsilon;

			if (_useRelativeRotation || _useRelativeMoveFall) {
				StartRelativeMoves();
			}
		}
	}

	/// <summary>
	/// Planet, Fog and Galaxy types whose vertical fall is under 0.01 get 1.5 added to y, so they
	/// still drift with the level; x is kept.
	/// </summary>
	private void CorrectRelativeFallForHugeObjects()
	{
		//correction for in designer without set fall - main fall is based on designer decorations moves 
		//(it is more complicated).
		float yRelativeFall = fallMove.y;
		if (Mathf.Abs(yRelativeFall) < 0.01f)
		{
			//but can add additional increment depending on decoration type
			string typeName = decorationType.ToString();
			if (typeName.StartsWith("Planet") || typeName.StartsWith("Fog") || typeName.StartsWith("Galaxy"))
			{
				//galactic objects
				fallMove = new Vector2(fallMove.x, fallMove.y + 1.5f);
			}
		}
	}

	protected void Update () {
		
		if (_isPlaying)  {

			if (_fallMoveEnabled) {

				if (_useRelativeRotation || _useRelativeMoveFall) {
					
					if (_useRelativeRotation) {

						// The sign is inverted: a positive rotationSpeed lowers the accumulated
						// angle.
						relativeMoveRotation -= rotationSpeed * Time.deltaTime;
					}

					if (_useRelativeMoveFall) {

						//fallMove is declared in cell relative units
						relativeMovePosition += 
							Common.SingletonMonoBehaviour<LevelPlayScript>.instance.playground.scrollSpeed 
							* (fallMove / Common.SingletonMonoBehaviour<LevelPlayScript>.instance.sceneWindowSize.y) 
							* Time.deltaTime * Common.SingletonMonoBehaviour<LevelPlayScript>.instance.scrollSpeedCoef;
					}


					UpdateRelativeMoves();
				}
			}
		}

		if (_isDesignTime) {
			
			// z is 1 plus the layer shift: 1.2 for Back, 0.8 for Front, 1 otherwise.
			transform.position = new Vector3(transform.position.x, transform.position.y, 1f + DecorationLayerUtils.LayerShiftPositionZ(layer));
			
			//ensurance of visibility in inherit mode
			UpdateFakeObject();
		}
	}
	
	protected void OnDrawGizmos() {
		
		//init object
		Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
		Gizmos.DrawCube(transform.position, new Vector3(0.2f, 0.2f, 0.1f));
	}

	protected void OnEnable() {

		//init preview objects after them are turned on again (in inhabit scene);
		if (_isDesignTime && _previewFakteObject == null) {
			
			_previewFakteObject = new GameObject();
			_previewFakteObject.hideFlags = HideFlags.HideAndDontSave;
			_previewFakteObject.name = name;
			
			UpdateFakeObject();
		}

		if (_isPlaying)  {

			// Fall starts now, or after fallMoveDelay when that is above 0.1.
			FallMoveEnable();
		}

	}

	protected void OnDisable() {

		//destroy in immediate mode to ensurance it will disappear immediately
		if (_isDesignTime && _previewFakteObject != null) {

			// Delayed Destroy is not allowed in edit mode.
			DestroyImmediate(_previewFakteObject);
			_previewFakteObject = null;
		}
	}

	private void UpdateFakeObject() {

		if (_previewFakteObject == null) {
			return;
		}
		
		//apply position
		_previewFakteObject.transform.position = transform.position;
		_previewFakteObject.transform.localScale = transform.localScale;
		_previewFakteObject.transform.localRotation = transform.localRotation;
		
		// The transform is copied every call, but the sprite is rebuilt only when the type
		// changed.
		if (decorationType != _decorationTypeLoaded) {
			
			if (decorationType == DecorationType.None) {
				
				//remove fake sprite
				var spriteRenderer = _previewFakteObject.GetComponent<SpriteRenderer>();
				if (spriteRenderer != null) {
				
					DestroyImmediate(spriteRenderer);
				}
			}
			else {
				
				//get sprite info
				var decorationsCatalog = Common.SingletonMonoBehaviour<InstancesLevelPlay>.instance.decorations;
				var selectedSpriteName = decorationType.ToString();
				
				var fakeSprite = _previewFakteObject.GetComponent<SpriteRenderer>();
				// Returns before _decorationTypeLoaded is set, so this check repeats on the next
				// frame.
				if (fakeSprite != null && fakeSprite.sprite != null && fakeSprite.sprite.name == selectedSpriteName) {
					
					return;
				}
				
				//destroy renderer - effective way of switching loaded look
				if (fakeSprite != null) {
					
					DestroyImmediate(fakeSprite);
				}
				
				//update with selected type sprite
				var spriteInfo = decorationsCatalog.decorations.FirstOrDefault(o => o.type == decorationType);
				// A type missing from the catalog leaves the preview without a renderer but still
				// counts as loaded.
				if (spriteInfo != null) {
					
					fakeSprite = _previewFakteObject.AddComponent<SpriteRenderer>();
					fakeSprite.sprite = spriteInfo.image;
					fakeSprite.name = selectedSpriteName;
				}
			}
			
			_decorationTypeLoaded = decorationType;
		}
	}

	private void LoadPlayLook() {
		
		if (!_isPlaying) {
			
			return;
		}

		// Runs at most once; a later type change does not swap the play sprite.
		if (_loadPlayLookDone) {

			return;
		}
		
		var selectedSpriteName = decorationType.ToString();
		var decorationsCatalog = Common.SingletonMonoBehaviour<InstancesLevelPlay>.instance.decorations;
		var spriteInfo = decorationsCatalog.decorations.FirstOrDefault(o => o.type == decorationType);
		
		// No catalog entry leaves _spriteRenderer null, and yBoundaryBottom then returns 4.
		if (spriteInfo != null) {
			
			_spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			_spriteRenderer.sprite = spriteInfo.image;
			_spriteRenderer.name = selectedSpriteName;
		}

		_loadPlayLookDone = true;
	}

	#region serialization
	
	/// <summary>
	/// Writes both the numeric and the named type; loading prefers the name. Zero rotation, fall
	/// and delay are not written.
	/// </summary>
	public void SaveToBson(BsonObject bsonObject) {
		
		bsonObject["idx.number"] = objectIndexNumber;
		bsonObject["type"] = (int)decorationType;
		bsonObject["typeName"] = decorationType.ToString();
		bsonObject["layer"] = layer.ToString();
		
		//serialization of transform - splitted justly for acurate positions in pixels
		SerializationHelper.SaveToBsonBasicLayout(transform, bsonObject);

		if (Mathf.Abs(rotationSpeed) > float.Epsilon) {
			bsonObject["rotationSpeed"] = rotationSpeed;
		}
		
		//relative move parts
		if (Mathf.Abs(fallMove.magnitude) > float.Epsilon) {
			bsonObject["fallMove"] = fallMove;
		}
		
		if (Mathf.Abs(fallMoveDelay) > float.Epsilon) {
			bsonObject["fallMoveDelay"] = fallMoveDelay;
		}
	}
	
	public void LoadFromBson(BsonObject bsonObject) {
		
		objectIndexNumber = (int) bsonObject["idx.number"];
		
		if (bsonObject.ContainsKey("typeName")) {
			
			string selTypeName = (string)bsonObject["typeName"];
			// Enum.Parse throws when the stored name is not in DecorationType.
			decorationType = (DecorationType)(int)Enum.Parse(typeof(DecorationType), selTypeName);
		}
		else {
			
			decorationType = (DecorationType) (int) bsonObject["type"];	
		}
		
		if (bsonObject.ContainsKey("layer")) {
			
			string selLayerName = (string)bsonObject["layer"];
			layer = (DecorationLayer)(int)Enum.Parse(typeof(DecorationLayer), selLayerName);
		}
		else {
			
			// Documents without a layer key load as Normal.
			layer = DecorationLayer.Normal;
		}
		
		SerializationHelper.LoadFromBsonBasicLayout(transform, bsonObject);
		
		// Missing rotationSpeed and fallMove keep the current field values; only fallMoveDelay is
		// reset to 0.
		if (bsonObject.ContainsKey("rotationSpeed")) { 
			rotationSpeed = (float) bsonObject["rotationSpeed"];
		}
		
		if (bsonObject.ContainsKey("fallMove")) {
			fallMove = (Vector2)bsonObject["fallMove"];
		}
		
		if (bsonObject.ContainsKey("fallMoveDelay")) {
			fallMoveDelay = (float)bsonObject["fallMoveDelay"];
		} else {
			fallMoveDelay = 0;
		}
	}

	/// <summary>
	/// Runs once the whole level has loaded; z depends on the layer read in LoadFromBson.
	/// </summary>
	public void InitAfterLoad(LevelPlaygroundScript levelPlayground) {

		//fix of sorting layer is done after the loading of level - all loading process is evaluated
		transform.position = new Vector3(
			transform.position.x, 
			transform.position.y,
			1f + DecorationLayerUtils.LayerShiftPositionZ(layer)); 

		LoadPlayLook();
	}
	#endregion

	private bool _fallMoveEnabled;
	private void FallMoveEnable() {

		//this feature (fallMoveDelay is for autopilot solution animation
		if (fallMoveDelay > 0.1f) {
			
			//start delay
			StartCoroutine(FallMoveEnableAfterDelay());
		}
		else {
			
			_fallMoveEnabled = true;	
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a zero timeScale holds the fall back.
	/// </summary>
	private IEnumerator FallMoveEnableAfterDelay() {
		
		yield return new WaitForSeconds(fallMoveDelay);
		
		_fallMoveEnabled = true;
	}

}
