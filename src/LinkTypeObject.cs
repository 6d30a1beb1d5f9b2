using UnityEngine;
using Shared;
using System;

/// <summary>
/// Base for link behaviours. In play mode it builds a quad spanning the two cells and rescales it
/// when the cells move.
/// </summary>
public abstract class LinkTypeObject : MonoBehaviour {

	private bool _isInitialized;
    private Transform _tr;
    private LinkObject _linkObject; //we assume only one component of this type (link type) can presents on gameObject

    protected MeshRenderer meshRenderer;
    
	abstract public LinkType linkType {
		get;
	}
	
	//abstract should the link behave as open from link A cell
	abstract public bool IsOpen(bool fromLinkA);
	
	//distance of link's cells in original scale
	private float _baseDistance;

	//helps to assesor regards to type of link
	internal Transform tr {
		get {
			if (_tr == null) {
				_tr = transform;
			}
			return _tr;
		}
	}

    /// <summary>
    /// Order matters: the base distance is needed for the uv width, and _isInitialized must be set
    /// before the geometry update, which otherwise returns at once. Edit mode does nothing.
    /// </summary>
    public void Initialize() {

		if (Application.isPlaying) {

	        InitBaseDistance();
	        CreateMesh();
	        InitMaterial();
	        _isInitialized = true;

	        UpdateGeometryByCellPositions(true);    
		}
    }

	protected LinkObject linkObject {
		
		get {
			
			if (_linkObject == null) {
				
				_linkObject = gameObject.GetComponent<LinkObject>();
			}
			return _linkObject;
		}
	}

	//regulates behaviour after character move thorough the link
	//used in LinkTimedDestroy - for positioning of move through animation end
	public virtual void AfterMoveTrhough() {
		
	}

	//DesignTime visualization
	protected void OnDrawGizmos() {
		
		if (linkObject != null && linkObject.cellA != null && linkObject.cellB != null) {
			
			//init object
			Gizmos.color = new Color(1f, 1f, 1f, 0.6f);
			Gizmos.DrawCube(transform.position, new Vector3(0.1f, 0.1f, 0.1f));
			
			//link synapse
			Gizmos.color = GetGizmosBaseColor();
			Gizmos.DrawLine(linkObject.cellA.transform.position, linkObject.cellB.transform.position);
			
			//draw special tools for link types
			this.DrawGizmosOfLinkType();
		}
	}

	virtual protected Color GetGizmosBaseColor() {
		
		return new Color(1f, 1f, 1f, 0.5f);
	}
	
	//overriden by special 
	virtual protected void DrawGizmosOfLinkType() {
		//nothing to do in general link type...
	}

	protected virtual void InitMaterial() {
		
		var linkSkinInfo = InstancesLevelPlay.levelSkinCatalog.GetLinkInfo(this.linkType);
		// Without a skin material no renderer is added here, while CreateMesh throws in that case.
		if (linkSkinInfo.material != null) {
			
			//render mesh
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
			if (meshRenderer == null) {
				
				meshRenderer = gameObject.AddComponent<MeshRenderer>();
			}
			
			meshRenderer.material = linkSkinInfo.material;
		}
	}

    private void InitBaseDistance() {
        
        if (linkObject != null && linkObject.cellA != null && linkObject.cellB != null) {
		
            // Later x scale is relative to this distance; it stays 0 when a cell is missing.
            _baseDistance = Vector3.Distance(linkObject.cellA.tr.position, linkObject.cellB.tr.position);
        }
    }

    private void CreateMesh() {

        //check play mode - it can be relative to start calling (variability mode, etc.)
        if (Application.isPlaying) {

            var linkSkinInfo = InstancesLevelPlay.levelSkinCatalog.GetLinkInfo(this.linkType);
            if (linkSkinInfo.material == null) {

                throw new Exception(string.Format("Can't find link info for linkType '{0}' !", linkType));
            }
		
            //geometry preparation - x goes from one cell to other
            var synapseVector = (Vector2)linkObject.GetSynapseVector();
            float distance = synapseVector.magnitude;
            
            MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter == null) {
                
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }
            
            //render mesh
            var thicknessHalf = linkSkinInfo.linkThickness * 0.5f;
            // The quad is centred on the object's origin along local x, so rotating and
            // positioning the object places it between the cells.
            var distanceHalf = distance * 0.5f;

            var mesh = new Mesh();
            mesh.name = "LinkMesh";
            mesh.vertices = new Vector3[]{ 
                new Vector3(distanceHalf, thicknessHalf, 0f),
                new Vector3(distanceHalf, -thicknessHalf, 0f),
                new Vector3(-distanceHalf, -thicknessHalf, 0f),
                new Vector3(-distanceHalf, thicknessHalf, 0f)
            };
            
            //base scale for uv mapping is the base distance between linked cells
            var baseDistance = _baseDistance;

			// u runs from 0 to widthRatio so a wrapping texture tiles along the link, e.g.
			// distance 2, thickness 0.2, stretch 2 gives 5 tiles.
			var widthRatio = baseDistance / (linkSkinInfo.linkThickness * linkSkinInfo.xStretchFactor);

            // u grows from the +x end towards the -x end.
            mesh.uv = new Vector2[]{ 
                new Vector2(0f, 1f), new Vector2(0f, 0f), new Vector2(widthRatio, 0f), new Vector2(widthRatio, 1f)
            };
            mesh.triangles = new int[]{
                0, 2, 3, 0, 1, 2
            };
            mesh.RecalculateNormals();
			mesh.RecalculateBounds();

            meshFilter.mesh = mesh;
        }
    }

    /// <summary>
    /// Does nothing before Initialize. The mesh length stays at the base distance, so x scale is
    /// current over base, e.g. cells moved from 2 to 3 apart gives 1.5.
    /// </summary>
    public void UpdateGeometryByCellPositions(bool init = false) {
        
        if (!_isInitialized) {

            return;
        }

        var linkObj = linkObject;
        if (linkObj == null) {

            return;
        }

        Vector3 centerPosition;
        var synapseVector = linkObj.GetSynapseVectorAndCenterPosition(out centerPosition);
        
        //rotation - for uv mapping calculation
        float angle = Mathf.Atan2(synapseVector.y, synapseVector.x) * Mathf.Rad2Deg;
        tr.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        
        //adjust position
        transform.position = new Vector3(centerPosition.x, centerPosition.y, 0.1f);
        
        //adjust scale
        transform.localScale = new Vector3(synapseVector.magnitude / _baseDistance, 1f, 1f);
    }

	/// <summary>
	/// Null means no type data is written.
	/// </summary>
	public virtual BsonObject SerializeToBson() {

		return null;
	}

	public virtual void DeserializeFromBson(BsonObject typeObjectData) {

	}
}
