/*
 * Computes Unity Perlin noise once into two lookup tables, one along the x axis and one along the
 * y axis, so later reads can index arrays instead of calling Mathf.PerlinNoise.
 */
using System;
using UnityEngine;

public static class PerlinNoiseHelper
{
    private const int cPerlinSamplesCount = 100000;
    /// <summary>
    /// With 100000 samples at this step, inputs run from 0 to 99.999, and index 500 maps to 0.5.
    /// </summary>
    private const float cPerlinSampleStep = 0.001f;

    private static bool _logEnabled;
    private static bool _initialized;
    private static float[] _perlinNoiseDataX;
    private static float[] _perlinNoiseDataY;

    public static void Init()
    {
        if (_initialized)
        {
            return;
        }
        // The flag is set before the tables are filled, so any later call returns at once.
        _initialized = true;

        if (_logEnabled)
        {
            Debug.Log("Init perlin noise samples ...");
        }
        var startTime = DateTime.Now;
        _perlinNoiseDataX = new float[cPerlinSamplesCount];
        _perlinNoiseDataY = new float[cPerlinSamplesCount];
        for (int i = 0; i < cPerlinSamplesCount; ++i)
        {
            var val = i * cPerlinSampleStep;            
            _perlinNoiseDataX[i] = Mathf.PerlinNoise(val, 0.0f);
            _perlinNoiseDataY[i] = Mathf.PerlinNoise(0.0f, val);
        }
        if (_logEnabled)
        {
            Debug.Log(string.Format("Init perlin noise samples - done - {0}", DateTime.Now.Subtract(startTime)));
        }
    }
}
