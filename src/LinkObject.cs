/*
 * Joins two cells as a link: it stores cellA and cellB and derives the A-to-B vector and midpoint
 * from their positions. In the editor it keeps itself centered between them every frame. Its
 * behaviour type lives in a separate LinkTypeObject component. Loading takes two steps:
 * LoadFromBson records the cells' index numbers and adds the type component, then InitAfterLoad
 * resolves those numbers to cells through the playground.
 */
using UnityEngine;
using Shared;
using System;

[ExecuteInEditMode]
public class LinkObject : MonoBehaviour, IIndexedObjectType, IDisableGameObjectRules, IBsonGameObjectSerializable {
	
	[SerializeField, HideInInspector]
	private int _objectIndexNumber;

	public CellObject cellA;
	public CellObject cellB;

	/// <summary>
	/// Not serialized, so it starts false after each load, and SaveToBson never writes it.
	/// </summary>
	[NonSerialized, HideInInspector]
	public bool moveRewardTaken;

	private LinkTypeObject _linkTypeObject;
	/// <summary>
	/// Looks up the LinkTypeObject component once and caches it. The result is null until such a
	/// component is added, as LoadFromBson does.
	/// </summary>
	public LinkTypeObject linkTypeObject {
		get {
			if (_linkTypeObject == null) {
				_linkTypeObject = GetComponent<LinkTypeObject>();
			}
			return _linkTypeObject;
		}
	}
	
	//primarily for IIndexedObjectType
	public string objectTypeName {
		get {
			return "Link";
		}
	}
	
	//primarily for IIndexedObjectType
	public GameObjectType gameObjectType {
		get {
			return GameObjectType.Link;
		}
	}

	//primarily for IIndexedObjectType - ok
	public float yBoundaryBottom {
		get {
			return 0f;
		}
	}

	//primarily for IIndexedObjectType
	public int objectIndexNumber {
		
		get { 
			return _objectIndexNumber;
		}
		
		// Setting the number also renames the object, e.g. 7 gives "Link_007".
		set {
			_objectIndexNumber = value;
			name = objectTypeName + "_" + objectIndexNumber.ToString("000");
		}
	}

	private bool _isDesignTime;
	
	protected void Awake() {
		
        //ensure serialize mode only when editing in Editor (prefab creation)
        _isDesignTime = Application.isEditor && !Application.isPlaying;
	}

	protected void Update () {
		
		if (_isDesignTime) {
			
			//it is usefull only in edit mode
			SetCenterPointPosition();
		}
	}
	
	/// <summary>
	/// Points from cellA to cellB, and is zero when either cell is unassigned.
	/// </summary>
	public Vector3 GetSynapseVector() {
		
		if (cellB != null && cellA != null) {
			
			return (cellB.tr.position - cellA.tr.position);
		}
		else {
			
			return Vector3.zero;
		}
	}
	
	/// <summary>
	/// Orients the vector away from the given cell; any other cell throws.
	/// </summary>
	public Vector3 GetSynapseVectorFromCell(CellObject cellObject) {

		var synapseVector = GetSynapseVector();

		if (cellObject == cellA) {

			return synapseVector;
		}
		else if (cellObject == cellB) {

			return -synapseVector;
		}
		else {

			throw new Exception("Requested cell has to be cellA or cellB!");
		}
	}

	/// <summary>
	/// E.g. A at (0,0,0) and B at (2,4,0) give the vector (2,4,0) and the center (1,2,0).
	/// </summary>
	public Vector3 GetSynapseVectorAndCenterPosition(out Vector3 centerPosition) {
		
		if (cellB != null && cellA != null) {
			
			Vector3 posA = cellA.tr.position;
			Vector3 synapseVector = (cellB.tr.position - posA);
			
			centerPosition = posA + synapseVector * 0.5f;
			return synapseVector;
			
		}
		else {
			
			centerPosition = Vector3.zero;
			return Vector3.zero;
		}
	}
	
	public Vector3 GetCenterPosition() {

		if (cellB != null && cellA != null) {
			
			Vector3 posA = cellA.transform.position;
			Vector3 synapseVector = (cellB.transform.position - posA);
			
			return posA + synapseVector * 0.5f;
			
		}
		else {
			
			return Vector3.zero;
		}
	}

	private void SetCenterPointPosition() {
		
		if (cellB != null && cellA != null) {
			
			Vector3 centerPosition = GetCenterPosition();
			
			// The link sits at z 0.1 whatever the cells' depth, and its position is written only
			// when it is more than 0.01 away.
			Vector3 targetPosition = new Vector3(centerPosition.x, centerPosition.y, 0.1f);
			
			//we can do move this main object and ensure another position
			if (Vector3.Distance(transform.position, targetPosition) > 0.01f) { 
				
				transform.position = targetPosition;
			}
		}
	}
	
	//init data - means loaded from asset bundle etc.
	public bool DisableCheck() {
		
		// Disables the link only when both cells are missing or inactive; a link with one active
		// cell stays on.
		if (cellA == null || !cellA.gameObject.activeSelf) {
			if (cellB == null || !cellB.gameObject.activeSelf) {
				
				gameObject.SetActive(false);
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Registers this link with each assigned cell before centering it between them.
	/// </summary>
	public void InitLink() {

		if (cellA != null) {
			cellA.InitLink(this);
		}
		
		if (cellB != null) {
			cellB.InitLink(this);
		}

		SetCenterPointPosition();
	}

	#region serialization

	public void SaveToBson(BsonObject bsonObject) {
		
		bsonObject["idx.number"] = objectIndexNumber;
		
		//type of link settings is stored in prefab object type
		bsonObject["type"] = (int) (LinkTypeUtils.GetLinkTypeFromGameObject(gameObject) ?? LinkType.Common);
		
		// A cell is saved by its index number and skipped when unassigned or unnamed, so that side
		// is absent on load.
		if (cellA != null && !String.IsNullOrEmpty(cellA.name)) {
			
			bsonObject["cellA"] = cellA.objectIndexNumber;
		}
		
		if (cellB != null && !String.IsNullOrEmpty(cellB.name)) {
			
			bsonObject["cellB"] = cellB.objectIndexNumber;
		}
		
		//serialize cellSettings data from Link component (it is not mandatory that they are filled)
		var typeObjectData = linkTypeObject.SerializeToBson();
		// The base LinkTypeObject returns null here, so only types that override SerializeToBson
		// add extra data.
		if (typeObjectData != null) {

			bsonObject["typeObjectData"] = typeObjectData;
		}
	}

	/// <summary>
	/// Index numbers held from LoadFromBson until InitAfterLoad turns them into cells; null means
	/// the key was absent.
	/// </summary>
	private int? _initCellA;
	private int? _initCellB;

	public void LoadFromBson(BsonObject bsonObject) {
		
		objectIndexNumber = (int) bsonObject["idx.number"];
		
		//stored links
		//store to _initCellA & _initCellB (it will be joined later during levelPlayground load)
		if (bsonObject.ContainsKey("cellA")) { 
			
			_initCellA = (int)bsonObject["cellA"];
		}
		
		if (bsonObject.ContainsKey("cellB")) { 
			
			_initCellB = (int)bsonObject["cellB"];
		}

		//add LinkTypeObject
		var linkType = (LinkType) (int) bsonObject["type"];
		// Adds the component class for the stored type; unlisted types get LinkCommon.
		var linkTypeObject = (LinkTypeObject)gameObject.AddComponent(LinkTypeUtils.GetLinkClrType(linkType));
		
		if (bsonObject.ContainsKey("typeObjectData")) {


			var typeObjectData = (BsonObject) bsonObject["typeObjectData"];
			linkTypeObject.DeserializeFromBson(typeObjectData);
		}
	}
	
	public void InitAfterLoad(LevelPlaygroundScript levelPlayground) {


		if (_initCellA != null) {
			
			// When no index was stored, the cell field is left as it is.
			cellA = levelPlayground.FindCellObjectByIndexNumber(_initCellA.Value);
		}
		
		if (_initCellB != null) {
			
			cellB = levelPlayground.FindCellObjectByIndexNumber(_initCellB.Value);
		}
	}


	#endregion
}
