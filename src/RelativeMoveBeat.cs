/*
 * Makes a scale pulse. Over each beatPeriodTime the scale goes linearly from 1 to beatScaleCoef in
 * the first half and back to 1 in the second half. The value is multiplied into the shared scale
 * during RelativeMoveUpdate.
 */
using System;
using UnityEngine;
using Common;

public class RelativeMoveBeat : MonoBehaviour, IRelativeMoveUpdate
{
    public float beatPeriodTime;
    public float beatScaleCoef = 1f;

    float _timer;

    float _relativeMoveScale = 1f;

    bool _relativeMoveUpdateRequired;

    protected void Start()
    {
        _timer = 0;
    }

    protected void OnEnable()
    {
        // Evaluated only on enable. A zero period or a coefficient of 1 produces no visible
        // change, so this component does not request an update then. Later edits to the fields
        // while enabled are not picked up.
        _relativeMoveUpdateRequired =  Math.Abs(beatPeriodTime) > float.Epsilon 
                                    && Math.Abs(beatScaleCoef - 1) > float.Epsilon;
    }

    protected void Update()
    {
        float scale;

        // Periods of 0.2 s or less, including zero and negative, hold the scale at 1.
        if (beatPeriodTime > 0.2)
        {
            _timer += Time.deltaTime;

            // Wraps the timer by one period. For example, with a period of 2, a timer of 2.1
            // becomes 0.1.
            if (_timer > beatPeriodTime)
            {
                _timer -= beatPeriodTime;
            }

            float halfPeriod = beatPeriodTime * 0.5f;

            if (_timer <= halfPeriod)
            {
                // For example, with a period of 2 and a coefficient of 1.2, a timer of 0.5 gives a
                // half period of 1 and a scale of 1.1.
                scale = Mathf.Lerp(1.0f, beatScaleCoef, _timer / halfPeriod);
            }
            else
            {
                scale = Mathf.Lerp(beatScaleCoef, 1.0f, (_timer - halfPeriod) / halfPeriod);
            }
        }
        else
        {
            scale = 1;
        }
        _relativeMoveScale = scale;
    }

    public bool relativeMoveUpdateRequired { get { return _relativeMoveUpdateRequired; } }

    public void RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext)
    {
        relativeMoveContext.relativeMoveScale *= _relativeMoveScale;
    }
}
