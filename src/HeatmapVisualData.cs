/*
 * Groups fragment points into clusters per type. Each new point joins the nearest same-type
 * cluster whose centroid lies within maxDistance (1 by default); otherwise it starts a new
 * cluster.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeatmapVisualData {
    public HeatmapVisualData() {
        maxDistance = 1f;
    }
    public IEnumerable<HeatmapVisualItem> items {
        get { return _items; }
    }

    public float maxDistance { get; set; }

    public float GetNearest(string fragType, Vector2 fragPoint, out HeatmapVisualItem nearestItem) {
        nearestItem = _items.Where(o => o.type == fragType)
            .OrderBy(o => Mathf.Abs((o.point - fragPoint).magnitude))
            .FirstOrDefault();

        // Returns float.MaxValue when the type has no cluster yet, which forces a new one in
        // AddFragment.
        return nearestItem != null? (nearestItem.point - fragPoint).magnitude : float.MaxValue;
    }

    public void AddFragment(string fragType, Vector2 fragPoint) {
        HeatmapVisualItem nearestItem;
        var nearestDistance = GetNearest(fragType, fragPoint, out nearestItem);

        // E.g. with maxDistance 1, a point 1.5 from the nearest centroid starts its own cluster.
        if ((nearestItem == null) || (nearestDistance > maxDistance)) {
            nearestItem = new HeatmapVisualItem {
                type = fragType
            };
            _items.Add(nearestItem);
        }

        nearestItem.AddFragment(fragPoint);
    }

    public int GetMaxFragsCount() {
        return _items.Count == 0 ? 0 : _items.Max(o => o.count);
    }

    public int GetMaxFragsCount(string fragType) {
        // Returns 0 when no cluster has this type.
        return _items.Count == 0 ? 0 : _items.Where(o => o.type == fragType).Select(o => o.count).DefaultIfEmpty(0).Max();
    }

    private readonly List<HeatmapVisualItem> _items = new List<HeatmapVisualItem>();
}
