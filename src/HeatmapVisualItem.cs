/*
 * One heatmap cluster: it stores its fragment points and reports their average as its point,
 * computed lazily.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeatmapVisualItem {
    private readonly List<Vector2> _frags = new List<Vector2>();
    private Vector2? _point = Vector2.zero;

    public string type { get; set; }

    public int count {
        get { return _frags.Count; }
    }

    public Vector2 point {
        get {
            // An empty cluster reports the origin.
            if (_frags.Count == 0) {
                return Vector2.zero;
            } 
            
            // The centroid is recomputed only after AddFragment or Clear has reset the cache.
            if (!_point.HasValue) {
                RecalcPoint();
            }
            return _point ?? Vector2.zero;
        }
    }

    private void RecalcPoint() {
        if (_frags.Count > 0) {
            var x = _frags.Average(o => o.x);
            var y = _frags.Average(o => o.y);

            _point = new Vector2(x, y);
        }
    }

    public void AddFragment(Vector2 p) {
        _frags.Add(p);
        _point = null;
    }

    public void Clear() {
        _frags.Clear();
        _point = null;
    }
}
