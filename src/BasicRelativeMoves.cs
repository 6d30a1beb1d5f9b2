/*
 * Rotates its object continuously at rotationSpeed degrees per second. It also drives
 * RelativeMovesBase, which gathers the attached IRelativeMoveUpdate components at Start and
 * applies their combined offsets each Update.
 */
using UnityEngine;
using Common;

public class BasicRelativeMoves : RelativeMovesBase, IRelativeMoveUpdate
{
    float _relativeMoveRotation;
    public float rotationSpeed;

    public float perlinDisplaceSpeed;
    public Vector2 perlinDisplaceLimit = new Vector2(1f, 1f);

    protected virtual void Start()
    {
        StartRelativeMoves();
    }

    protected virtual void Update()
    {
        // A zero speed leaves the accumulated angle untouched.
        if (System.Math.Abs(rotationSpeed) > float.Epsilon)
        {
            _relativeMoveRotation += rotationSpeed * Time.deltaTime;
        }

        UpdateRelativeMoves();
    }

    /// <summary>
    /// Always true, so the base recomputes the transform every frame while this component is
    /// present.
    /// </summary>
    public bool relativeMoveUpdateRequired { get { return true; } }

    public void RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext)
    {
        relativeMoveContext.relativeMoveRotation += _relativeMoveRotation;
    }
}
