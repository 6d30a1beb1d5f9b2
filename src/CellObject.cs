using Common;
using Shared;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A board cell. Holds links to neighbouring cells and visited and destroyed state, and saves and
/// loads itself as a Bson object.
/// </summary>
public class CellObject : MonoBehaviour, IIndexedObjectType, IDisableGameObjectRules, IBsonGameObjectSerializable, IBsonSerializable
{
	private Transform _tr;

	private int _objectIndexNumber;

	[Range(0f, 3f)]
	public int sizeType;

	private CellTypeObject _cellTypeObject;

	private bool _visited;

	private bool _destroyed;

	private readonly List<LinkObject> _links = new List<LinkObject>(2);

	internal Transform tr
	{
		get
		{
			if (_tr == null)
			{
				_tr = base.transform;
			}
			return _tr;
		}
	}

	public string objectTypeName => "Cell";

	public GameObjectType gameObjectType => GameObjectType.Cell;

	public float yBoundaryBottom => 0.7f;

	public int objectIndexNumber
	{
		get
		{
			return _objectIndexNumber;
		}
		set
		{
			_objectIndexNumber = value;
			// The object name follows the index: index 7 gives "Cell_007".
			base.name = objectTypeName + "_" + objectIndexNumber.ToString("000");
		}
	}

	public float GetCellSize()
	{
		// The modulo keeps sizeType inside the table, whatever the table's length.
		return Constants.cellSizes[sizeType % Constants.cellSizes.Length];
	}

	public CellTypeObject cellTypeObject
	{
		get
		{
			if (_cellTypeObject == null)
			{
				_cellTypeObject = GetComponent<CellTypeObject>();
			}
			return _cellTypeObject;
		}
	}

	public void EnableLinks(SmartList<LinkObject> activeLinksList)
	{
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject = _links[i];
			linkObject.gameObject.SetActive(value: true);
			activeLinksList.Add(linkObject);
		}
	}

	public void DisableLinksCheck(SmartList<LinkObject> activeLinksList)
	{
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject = _links[i];
			if (linkObject.DisableCheck())
			{
				activeLinksList.Remove(linkObject);
			}
		}
	}

	/// <summary>
	/// Picks the link whose direction to the other cell is closest to the gesture, within 25
	/// degrees. Accuracy falls from 1 at 0 degrees to 0 at 25, so 10 degrees gives 0.6.
	/// </summary>
	public LinkObject GetLinkFromGestureVector(Vector2 gestureVector, out Vector2 linkVector, out float accuracy)
	{
		linkVector = Vector2.zero;
		accuracy = 0f;
		float num = 500f;
		LinkObject linkObject = null;
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject2 = _links[i];
			// The other end of the link, whichever side this cell is on.
			CellObject cellObject = ((!(linkObject2.cellA == this)) ? linkObject2.cellA : linkObject2.cellB);
			Vector2 vector = cellObject.transform.position - base.transform.position;
			float num2 = Vector2.Angle(vector, gestureVector);
			float num3 = Mathf.Abs(num2);
			if (num3 < 25f && num > num2)
			{
				linkObject = linkObject2;
				num = num2;
				linkVector = vector;
				accuracy = 1f - 0.04f * num3;
			}
		}
		// A link missing either cell is never returned.
		if (linkObject != null && (linkObject.cellA == null || linkObject.cellB == null))
		{
			linkObject = null;
		}
		return linkObject;
	}

	public void InitLink(LinkObject linkObject)
	{
		_links.Add(linkObject);
	}

	public void SetVisited()
	{
		_visited = true;
	}

	public bool visited => _visited;

	public void Explode()
	{
		// A second call does nothing once the cell is destroyed.
		if (!_destroyed)
		{
			_cellTypeObject.gameObject.SetActive(value: false);
			_destroyed = true;
			SingletonMonoBehaviour<GlobalManager>.instance.effectManager.PlayCellExplosion(1, base.transform.position);
		}
	}

	public void SaveToBson(BsonObject bsonObject)
	{
		bsonObject["idx.number"] = objectIndexNumber;
		bsonObject["position"] = base.transform.position;
		bsonObject["sizeType"] = sizeType;
		// A cell whose type cannot be determined is saved as Common.
		bsonObject["type"] = (int)(CellTypeUtils.GetCellTypeFromGameObject(base.gameObject) ?? CellType.Common);
		BsonObject bsonObject2 = cellTypeObject.SerializeToBson();
		if (bsonObject2 != null)
		{
			bsonObject["typeObjectData"] = bsonObject2;
		}
	}

	public void LoadFromBson(BsonObject bsonObject)
	{
		objectIndexNumber = (int)bsonObject["idx.number"];
		base.transform.position = (Vector3)bsonObject["position"];
		sizeType = (int)bsonObject["sizeType"];
		CellType type = (CellType)(int)bsonObject["type"];
		// Loading adds a new type component for the saved type. typeObjectData is optional.
		CellTypeObject cellTypeObject = (CellTypeObject)base.gameObject.AddComponent(CellTypeUtils.GetCellClrType(type));
		if (bsonObject.ContainsKey("typeObjectData"))
		{
			BsonObject dataSource = (BsonObject)bsonObject["typeObjectData"];
			cellTypeObject.DeserializeFromBson(dataSource);
		}
	}

	public void InitAfterLoad(LevelPlaygroundScript levelPlayground)
	{
	}

	/// <summary>
	/// Nearest link by angle to rotationVector. With hasToBeOpen, links closed from this side are
	/// skipped. Returns null, with synapseVector up, when no link qualifies.
	/// </summary>
	public LinkObject FindNearestLink(Vector2 rotationVector, out Vector3 synapseVector, bool hasToBeOpen)
	{
		synapseVector = Vector3.up;
		if (_links.Count == 0)
		{
			return null;
		}
		float num = 0f;
		LinkObject linkObject = null;
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject2 = _links[i];
			// IsOpen is told whether this cell is the link's cellA, so openness depends on
			// direction.
			if (hasToBeOpen && !linkObject2.linkTypeObject.IsOpen(linkObject2.cellA == this))
			{
				continue;
			}
			Vector3 synapseVectorFromCell = linkObject2.GetSynapseVectorFromCell(this);
			float num2 = Mathf.Abs(Vector2.Angle(rotationVector, synapseVectorFromCell));
			if (linkObject == null || num > num2)
			{
				synapseVector = synapseVectorFromCell;
				linkObject = linkObject2;
				num = num2;
			}
		}
		return linkObject;
	}

	public bool CheckCanMoveFrom()
	{
		// Teleport cells can always be left. Other cells need at least one link that is open from
		// this side.
		if (cellTypeObject.cellType == CellType.Teleport)
		{
			return true;
		}
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject = _links[i];
			if (linkObject.linkTypeObject.IsOpen(linkObject.cellA == this))
			{
				return true;
			}
		}
		return false;
	}
}
