/*
 * Builds a scene hierarchy from heatmap data for gizmo display. It has one root named
 * LevelHeatmap, one child group per fragment type with its own maximum count, and one child per
 * cluster at its centroid. Only RollOut and Explosion clusters are built, each group with its
 * gizmo shape and a per-item position adjustment.
 */
using System.Linq;
using Shared;
using UnityEngine;

[ExecuteInEditMode]
public class HeatmapVisualScript : MonoBehaviour {
    private const string cHeatmapObjectName = "LevelHeatmap"; 

	public static void SetHeatmapToGameObject(HeatmapVisualData data) {
	    var go = GameObject.Find(cHeatmapObjectName);
        if (go == null) {
            // A created root is flagged DontSave, so it is not written into the scene.
            go = new GameObject {
                name = cHeatmapObjectName,
                hideFlags = HideFlags.DontSave
            };
        }

        // Get instance
	    var instance = go.GetComponent<HeatmapVisualScript>();
        if (instance == null) {
            instance = go.AddComponent<HeatmapVisualScript>();
        }
        
        // Set data
        if (instance != null) {
            instance.SetData(data);
            Debug.Log(string.Format("Heatmap visual object items count: {0}", data.items.Count()));
        }
    }

    public void SetData(HeatmapVisualData data) {
        // Clearing first makes repeated calls replace the previous display instead of adding to
        // it.
        transform.ClearChildren();
        var rollOutGroup = CreateHeatmapTypeGroup(data, "RollOut", item => {
            // RollOut items move to x 5.5 and 2 units lower, and the two-argument Vector3 sets
            // their z to 0.
            item.transform.position = new Vector3(5.5f, item.transform.position.y - 2);
        });
        rollOutGroup.gizmoType = HeatmapGizmoType.Box;
        rollOutGroup.gizmoSizeBase = 0.4f;
        rollOutGroup.gizmoSizeAddBySizeMax = 1.0f;

        var explosionGroup = CreateHeatmapTypeGroup(data, "Explosion", item => {
            // Explosion spheres are pulled to z -5.
            item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, -5);
        });
        explosionGroup.gizmoType = HeatmapGizmoType.Sphere;
        explosionGroup.gizmoSizeBase = 0.4f;
        explosionGroup.gizmoSizeAddBySizeMax = 1.0f;
        explosionGroup.alpha = 0.6f;
    }

    private HeatmapVisualTypeGroupScript CreateHeatmapTypeGroup(HeatmapVisualData data, string type, 
        System.Action<HeatmapVisualItemScript> adjustItem = null) {
        var groupObj = new GameObject();
        groupObj.name = type;
        groupObj.transform.SetParent(transform);
        groupObj.transform.position = Vector3.zero;

        var group = groupObj.AddComponent<HeatmapVisualTypeGroupScript>();
        group.type = type;
        var items = data.items.Where(o => o.type == type).ToArray();
        // The maximum is per type, so colours and sizes compare clusters only within the same
        // group.
        group.maxCount = data.GetMaxFragsCount(type);

        var itemNumber= 0;
        foreach (var item in items) {
            itemNumber++;
            var itemObj = new GameObject();
            itemObj.name = "Item #" + itemNumber;
            itemObj.transform.SetParent(groupObj.transform);
            itemObj.transform.position = item.point;

            var visualItem = itemObj.AddComponent<HeatmapVisualItemScript>();
            visualItem.count = item.count;
            
            if (adjustItem != null) {
                // The adjustment runs after the item is placed at its centroid, so it can offset
                // that position.
                adjustItem(visualItem);
            }
        }

        return group;
    }
}
