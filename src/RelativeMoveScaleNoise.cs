/*
 * Gives its object a slow, independent wobble of width and height from Perlin noise. Each frame it
 * stores per-axis factors, which RelativeMoveUpdate multiplies into the shared scale.
 */
using UnityEngine;

public class RelativeMoveScaleNoise : MonoBehaviour, IRelativeMoveUpdate
{
    private const float cNoiseScaleSpeedRandomFrom = 0.2f;
    private const float cNoiseScaleSpeedRandomTo = 0.6f;

    float _noiseScaleTimeShift;
    float _noiseScaleSpeed;

    public float scaleNoiseGrowMax = 0.1f;

    float _addScaleNoiseX;
    float _addScaleNoiseY;

    protected void Start()
    {
        // A random offset along the noise input, together with a random speed, keeps separate
        // objects from wobbling in step.
        _noiseScaleTimeShift = Random.Range(0, 100000);
        _noiseScaleSpeed = Random.Range(cNoiseScaleSpeedRandomFrom, cNoiseScaleSpeedRandomTo);
    }

    protected void Update()
    {
        float scaleNoise = (Time.time + _noiseScaleTimeShift) * _noiseScaleSpeed;
        // PerlinNoise gives values around 0 to 1, and subtracting 0.5 centres them. With the
        // default 0.1, the factor stays roughly within ±5%.
        _addScaleNoiseX = (Mathf.PerlinNoise(scaleNoise, 0) - 0.5f) * scaleNoiseGrowMax;
        // X and Y sample different lines of the noise field, so the two axes vary independently.
        _addScaleNoiseY = (Mathf.PerlinNoise(0, scaleNoise) - 0.5f) * scaleNoiseGrowMax;
    }

    public bool relativeMoveUpdateRequired { get { return true; } }

    public void RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext)
    {
        relativeMoveContext.relativeMoveScale = new Vector2(relativeMoveContext.relativeMoveScale.x * (1 + _addScaleNoiseX),
                                                                    relativeMoveContext.relativeMoveScale.y * (1 + _addScaleNoiseY));
    }
}
