/*
 * Adds ClearChildren, which destroys every child at once, going from the last index because each
 * destroy shifts the later children.
 */
using UnityEngine;

namespace Shared
{
    public static class TransformExtensions
    {
        public static void ClearChildren(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }
    }
}
