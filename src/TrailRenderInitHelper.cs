using UnityEngine;

/// <summary>
/// Turns the trail of a cursor sub-point on and off. The object may be inactive when this is
/// called, so the renderer is fetched on first use rather than in Awake.
/// </summary>
public class TrailRenderInitHelper : MonoBehaviour
{
    private TrailRenderer _trailRenderer;

    public void SetTrailEnabled(bool enabled)
    {
        if (_trailRenderer == null)
        {
            _trailRenderer = GetComponent<TrailRenderer>();
            if (_trailRenderer == null)
            {
                return;
            }
        }

        // Old points are dropped so the trail does not streak from where the point was last shown.
        if (enabled && !_trailRenderer.enabled)
        {
            _trailRenderer.Clear();
        }
        _trailRenderer.enabled = enabled;
    }
}
