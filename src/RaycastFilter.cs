/*
 * Lets a UI element accept or reject raycast hits according to filterMode, which the canvas
 * raycaster checks through IsRaycastLocationValid for each candidate point.
 */
using UnityEngine;

public class RaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    public RaycastFilterMode filterMode;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // ReceiveNone rejects every point, ReceiveAll accepts a point inside this object's own
        // rect, and OnlyChildrenReceive accepts it only inside some direct child's rect, so gaps
        // between children let clicks through.
        switch (filterMode)
        {
            case RaycastFilterMode.ReceiveNone:
                {
                    return false;
                }
            case RaycastFilterMode.ReceiveAll:
                {
                    var thisRectTr = (RectTransform) transform;
                    var localPos = (Vector2) thisRectTr.worldToLocalMatrix.MultiplyPoint(sp);
                    return thisRectTr.rect.Contains(localPos);
                }
            case RaycastFilterMode.OnlyChildrenReceive:
                {
                    // The first child whose rect contains the point decides; with no children the
                    // loop is skipped and the point is rejected.
                    for (int i = 0; i < transform.childCount; ++i)
                    {
                        var childRectTr = (RectTransform) transform.GetChild(i);
                        var localPos = (Vector2) childRectTr.worldToLocalMatrix.MultiplyPoint(sp);
                        var result = childRectTr.rect.Contains(localPos);
                        if (result)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            default:
                {
                    throw new System.NotImplementedException("Mode not implemented");
                }
        }
    }
}
