/*
 * Finds components by any type T, interfaces included, by filtering every component on the object,
 * and builds the slash-joined path of a transform from its root, such as "Root/Panel/Button".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Common
{
    public static class ComponentExtensions
    {
        public static T GetComponentByInterface<T>(this GameObject gameObject) where T : class
        {
            // Returns null when no component on the object is a T.
            return gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<T> GetComponentsByInterface<T>(this GameObject gameObject) where T : class
        {
            return gameObject.GetComponents<Component>().OfType<T>();
        }

        public static string GetPathName(this Transform transform)
        {
            return transform.parent == null ? transform.name : transform.parent.GetPathName() + "/" + transform.name;
        }
    }
}
