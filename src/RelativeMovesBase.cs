/*
 * Combines the IRelativeMoveUpdate components on a GameObject into one local transform.
 * StartRelativeMoves collects them and records the starting position, scale and z rotation as a
 * baseline. Each UpdateRelativeMoves builds a neutral context, lets every component add rotation
 * and position or multiply scale, then applies the result on top of the baseline.
 * StartRelativeMoves must run first, because until then the component list is null and updates do
 * nothing.
 */
using System.Linq;
using UnityEngine;
using Common;

public class RelativeMovesBase : MonoBehaviour
{
    Vector2 _initRelativeMovePosition;
    Vector2 _initRelativeMoveScale;
    float _initRelativeMoveRotation;

    IRelativeMoveUpdate[] _relativeMoves;
    Transform _transform;

    protected void StartRelativeMoves()
    {
        _relativeMoves = gameObject.GetComponentsByInterface<IRelativeMoveUpdate>().ToArray();

        if (_relativeMoves.Length == 0)
        {
            // Null instead of an empty array lets UpdateRelativeMoves skip everything with a
            // single check.
            _relativeMoves = null;
        }

        _transform = transform;

        // Offsets are always applied to these starting values, not to the current transform, so
        // they never accumulate from frame to frame.
        _initRelativeMovePosition = _transform.localPosition;
        _initRelativeMoveScale = _transform.localScale;
        _initRelativeMoveRotation = _transform.localEulerAngles.z;
    }

    protected void UpdateRelativeMoves()
    {
        if (_relativeMoves != null)
        {
            // If no component needs an update, the transform is left untouched, keeping whatever
            // other code set.
            bool updateRequired = false;

            foreach(var relativeMove in _relativeMoves)
            {
                if (relativeMove.relativeMoveUpdateRequired)
                {
                    updateRequired = true;
                    break;
                }
            }

            if (updateRequired)
            {
                // Neutral values: zero rotation and offset, unit scale. With no contribution, the
                // baseline comes back unchanged.
                RelativeMoveUpdateContext relativeMoveContext = new RelativeMoveUpdateContext()
                    {
                        relativeMoveRotation = 0,
                        relativeMovePosition = Vector2.zero,
                        relativeMoveScale = Vector2.one
                    };

                foreach (IRelativeMoveUpdate relativeMove in _relativeMoves)
                {
                    relativeMove.RelativeMoveUpdate(ref relativeMoveContext);
                }

                // Only x and y are driven. Local z position and z scale keep their current values.
                _transform.localPosition = new Vector3(_initRelativeMovePosition.x + relativeMoveContext.relativeMovePosition.x,
                                                        _initRelativeMovePosition.y + relativeMoveContext.relativeMovePosition.y,
                                                        _transform.localPosition.z);

                _transform.localScale = new Vector3(_initRelativeMoveScale.x * relativeMoveContext.relativeMoveScale.x,
                                                                _initRelativeMoveScale.y * relativeMoveContext.relativeMoveScale.y, 
                                                                _transform.localScale.z);

                // X and y rotation are set to zero. For example, a baseline of 30° plus a context
                // rotation of −5 gives a z rotation of 25°.
                _transform.localRotation = Quaternion.Euler(0, 0, _initRelativeMoveRotation + relativeMoveContext.relativeMoveRotation);
            }
        }
    }
}
