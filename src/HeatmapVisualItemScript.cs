/*
 * Draws a scene-view gizmo for one cluster, coloured by its count against the parent group's
 * maximum and sized 0.4 plus that ratio; e.g. 5 of 10 gives a 0.9 cube edge or sphere radius.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HeatmapVisualItemScript : MonoBehaviour {
    public int count;

    protected void OnDrawGizmos() {
        var parent = transform.parent;
        if (parent != null) {
            var group = parent.GetComponent<HeatmapVisualTypeGroupScript>();
            var color = HeatmapVisualHelper.ConvertTotalToRgb(group.maxCount, count);
            color.a = group.alpha;
            Gizmos.color = color;
            var t = (float) count / (float) group.maxCount;

            if (group.gizmoType == HeatmapGizmoType.Box) {
                Gizmos.DrawCube(transform.position, Vector3.one*(0.4f + 1f*t));
            } 
        
            if (group.gizmoType == HeatmapGizmoType.Sphere) {
                Gizmos.DrawSphere(transform.position, 0.4f + 1f*t);
            }	
        }
    }
}
