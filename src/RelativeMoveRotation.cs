/*
 * Spins its object by subtracting rotationSpeed × deltaTime from an accumulated angle each frame.
 * It adds that angle to the shared rotation when RelativeMovesBase composes the transform. It
 * requests updates only if the speed was non-zero when the component was enabled.
 */
using System;
using UnityEngine;
using Common;

public class RelativeMoveRotation : MonoBehaviour, IRelativeMoveUpdate
{
    public float rotationSpeed;

    float _relativeMoveRotation;

    bool _relativeMoveUpdateRequired;

    bool IRelativeMoveUpdate.relativeMoveUpdateRequired { get { return _relativeMoveUpdateRequired; } }

    void IRelativeMoveUpdate.RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext)
    {
        relativeMoveContext.relativeMoveRotation += _relativeMoveRotation;
    }

    protected void Update()
    {
        // Subtracted, so a positive speed lowers the z angle that RelativeMovesBase passes to
        // Quaternion.Euler.
        _relativeMoveRotation -= Time.deltaTime * rotationSpeed;
    }

    protected void OnEnable()
    {
        _relativeMoveUpdateRequired = Math.Abs(rotationSpeed) > float.Epsilon;
    }
}
