/*
 * Maps a count relative to a maximum onto six colours from green to red; e.g. 1 of 4 gives 5 ×
 * 0.25 = 1.25, which rounds to the second colour.
 */
using UnityEngine;

public class HeatmapVisualHelper {
    private static readonly Color[] _densityColors = new[] {
        new Color(0f, 1f, 0f),  
        new Color(0.2f, 1.0f, 0f),
        new Color(0.5f, 1.0f, 0f),
        new Color(1.0f, 1.0f, 0f),
        new Color(1.0f, 0.5f, 0f), 
        new Color(1.0f, 0.0f, 0f)};

    public static Color ConvertTotalToRgb(int max, int value) {
        var t = Mathf.Clamp01((float)value / (float)max);
        return _densityColors[Mathf.RoundToInt((_densityColors.Length - 1)*t)];
    }
}
