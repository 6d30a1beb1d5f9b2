/*
 * Holds one heatmap type's display settings, which its child item gizmos read when drawing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HeatmapVisualTypeGroupScript : MonoBehaviour {
    public string type;
    public int maxCount;
    public HeatmapGizmoType gizmoType = HeatmapGizmoType.Box;
    public float gizmoSizeBase = 0.5f;
    public float gizmoSizeAddBySizeMax = 1f;
    public float alpha = 1f;
}
