/*
 * Gives static access to the scene object of type T, searched on first use and again whenever the
 * cached one is null or destroyed; instanceExists runs the same search.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Scene singleton found lazily, also on an inactive object; it is never created here.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        // Inactive objects are searched only when no active one exists, and the
                        // first one returned is taken.
                        var all = FindObjectsOfType<T>(true);
                        _instance = all.Length > 0 ? all[0] : null;
                    }
                }
                return _instance;
            }
        }

        public static bool instanceExists
        {
            get { return instance != null; }
        }
    }
}
