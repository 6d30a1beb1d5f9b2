/*
 * Routes gestures and rotations from a board cell to one of its links, tracks visited and
 * destroyed state, and persists itself. Links are registered through InitLink.
 * GetLinkFromGestureVector and FindNearestLink pick among them by angle, and CheckCanMoveFrom asks
 * each link's type object whether it is open from this cell's side. EnableLinks and
 * DisableLinksCheck keep a caller-owned list of active links in step with this cell's links.
 * Saving writes the index, position, size type, cell type and optional type data, and loading
 * reads the same keys back and adds a CellTypeObject component of the stored type.
 */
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

	/// <summary>
	/// The Range attribute only limits the inspector value; GetCellSize also wraps the index with a
	/// modulo.
	/// </summary>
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
				_tr = transform;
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
			// Setting the index also renames the GameObject, e.g. index 7 gives "Cell_007".
			name = objectTypeName + "_" + objectIndexNumber.ToString("000");
		}
	}

	public float GetCellSize()
	{
		// The modulo keeps a non-negative sizeType inside the table, e.g. with a table of length
		// 4, a sizeType of 5 picks entry 1.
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
			linkObject.gameObject.SetActive(true);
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

	public LinkObject GetLinkFromGestureVector(Vector2 gestureVector, out Vector2 linkVector, out float accuracy)
	{
		linkVector = Vector2.zero;
		accuracy = 0f;
		// 500 is larger than any angle Vector2.Angle returns, so the first link within 25 degrees
		// is always taken as the first candidate.
		float bestAngle = 500f;
		LinkObject bestLink = null;
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject link = _links[i];
			// The neighbour is whichever end of the link is not this cell.
			CellObject otherCell = ((link.cellA == this) ? link.cellB : link.cellA);
			Vector2 toOtherCell = otherCell.transform.position - transform.position;
			float angle = Vector2.Angle(toOtherCell, gestureVector);
			float absAngle = Mathf.Abs(angle);
			// Only links within 25 degrees of the gesture qualify. Accuracy falls linearly with
			// the angle, e.g. 10 degrees gives 1 - 0.4 = 0.6.
			if (absAngle < 25f && bestAngle > angle)
			{
				bestLink = link;
				bestAngle = angle;
				linkVector = toOtherCell;
				accuracy = 1f - 0.04f * absAngle;
			}
		}
		// A best match that is missing either end yields null; the next-best link is not tried.
		if (bestLink != null && (bestLink.cellA == null || bestLink.cellB == null))
		{
			bestLink = null;
		}
		return bestLink;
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
		// The flag turns repeat calls into no-ops, so the explosion effect plays only once per
		// cell.
		if (!_destroyed)
		{
			_cellTypeObject.gameObject.SetActive(false);
			_destroyed = true;
			SingletonMonoBehaviour<GlobalManager>.instance.effectManager.PlayCellExplosion(1, transform.position);
		}
	}

	public void SaveToBson(BsonObject bsonObject)
	{
		bsonObject["idx.number"] = objectIndexNumber;
		bsonObject["position"] = transform.position;
		bsonObject["sizeType"] = sizeType;
		// Falls back to Common when no cell type can be read from the object.
		bsonObject["type"] = (int)(CellTypeUtils.GetCellTypeFromGameObject(gameObject) ?? CellType.Common);
		BsonObject typeObjectData = cellTypeObject.SerializeToBson();
		// Type data is written only when the type object returns some, which is why LoadFromBson
		// checks for the key.
		if (typeObjectData != null)
		{
			bsonObject["typeObjectData"] = typeObjectData;
		}
	}

	public void LoadFromBson(BsonObject bsonObject)
	{
		objectIndexNumber = (int)bsonObject["idx.number"];
		transform.position = (Vector3)bsonObject["position"];
		sizeType = (int)bsonObject["sizeType"];
		CellType type = (CellType)(int)bsonObject["type"];
		// The component class is chosen from the stored cell type and added to this object.
		CellTypeObject cellTypeObject = (CellTypeObject)gameObject.AddComponent(CellTypeUtils.GetCellClrType(type));
		if (bsonObject.ContainsKey("typeObjectData"))
		{
			BsonObject dataSource = (BsonObject)bsonObject["typeObjectData"];
			cellTypeObject.DeserializeFromBson(dataSource);
		}
	}

	public void InitAfterLoad(LevelPlaygroundScript levelPlayground)
	{
	}

	public LinkObject FindNearestLink(Vector2 rotationVector, out Vector3 synapseVector, bool hasToBeOpen)
	{
		// When there are no links, or every link is closed while hasToBeOpen is set, the result is
		// null and synapseVector stays Vector3.up.
		synapseVector = Vector3.up;
		if (_links.Count == 0)
		{
			return null;
		}
		// The null check on nearestLink makes the first eligible link win, even though
		// nearestAngle starts at 0.
		float nearestAngle = 0f;
		LinkObject nearestLink = null;
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject link = _links[i];
			if (hasToBeOpen && !link.linkTypeObject.IsOpen(link.cellA == this))
			{
				continue;
			}
			Vector3 synapseVectorFromCell = link.GetSynapseVectorFromCell(this);
			float angle = Mathf.Abs(Vector2.Angle(rotationVector, synapseVectorFromCell));
			if (nearestLink == null || nearestAngle > angle)
			{
				synapseVector = synapseVectorFromCell;
				nearestLink = link;
				nearestAngle = angle;
			}
		}
		return nearestLink;
	}

	public bool CheckCanMoveFrom()
	{
		// Teleport cells can always be left, whatever state their links are in.
		if (cellTypeObject.cellType == CellType.Teleport)
		{
			return true;
		}
		for (int i = 0; i < _links.Count; i++)
		{
			LinkObject linkObject = _links[i];
			// IsOpen receives whether this cell is end A, so a link can be open in one direction
			// only.
			if (linkObject.linkTypeObject.IsOpen(linkObject.cellA == this))
			{
				return true;
			}
		}
		return false;
	}
}
