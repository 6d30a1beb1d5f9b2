/*
 * Keeps, per prefab, a list of inactive instances, and maps each active instance of a pooled
 * prefab to that prefab. Only prefabs given to CreatePool are pooled. Spawn reuses a stored
 * instance from TakePooled or instantiates a new one, which AddSpawned tracks only when a pool
 * exists. Recycle uses that map to return instances to their lists, and destroys untracked objects
 * unless they are already stored. Both dictionaries are static and shared by every caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shared
{
    /// <summary>
    /// Reuses instances of prefabs that have a pool. Spawn sends "OnSpawn" to the instance; Recycle
    /// deactivates a pooled instance and keeps it for the next Spawn, and destroys any other object.
    /// Pooled instances are scene objects, so ones destroyed by a scene load are skipped.
    /// </summary>
    public static class ObjectPool
    {
        /// <summary>
        /// Inactive instances waiting for reuse; a key exists only for prefabs given to CreatePool.
        /// </summary>
        private static readonly Dictionary<GameObject, List<GameObject>> _pooledObjects = new Dictionary<GameObject, List<GameObject>>();
        /// <summary>
        /// Maps each active instance to its source prefab, for pooled prefabs only; Recycle uses it
        /// to choose the list.
        /// </summary>
        private static readonly Dictionary<GameObject, GameObject> _spawnedObjects = new Dictionary<GameObject, GameObject>();

        public static void CreatePool(GameObject prefab, int initialPoolSize)
        {
            // A repeated call does nothing, so only the first initialPoolSize counts; zero or less
            // leaves an empty pool.
            if (_pooledObjects.ContainsKey(prefab))
            {
                return;
            }

            var pooled = new List<GameObject>();
            _pooledObjects.Add(prefab, pooled);
            for (var i = 0; i < initialPoolSize; i++)
            {
                var obj = Object.Instantiate(prefab);
                obj.SetActive(false);
                pooled.Add(obj);
            }
        }

        public static GameObject Spawn(GameObject prefab)
        {
            return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            // Null when the prefab has no pool or every stored instance was destroyed; a returned
            // instance is already tracked.
            var obj = TakePooled(prefab);
            if (obj == null)
            {
                obj = Object.Instantiate(prefab, position, rotation);
                AddSpawned(obj, prefab);
            }
            else
            {
                obj.transform.SetParent(null, false);
                obj.transform.position = position;
                obj.transform.rotation = rotation;
                // Activated after it is placed, so its OnEnable sees the new pose.
                obj.SetActive(true);
            }

            obj.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            return obj;
        }

        /// <summary>
        /// Spawns under the parent at the given local position.
        /// </summary>
        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition)
        {
            var obj = TakePooled(prefab);
            if (obj == null)
            {
                // Keeps the prefab's local rotation and scale under the parent; the local position
                // is set only after Awake and OnEnable have run.
                obj = Object.Instantiate(prefab, parent);
                AddSpawned(obj, prefab);
                obj.transform.localPosition = localPosition;
            }
            else
            {
                obj.transform.SetParent(parent, false);
                obj.transform.localPosition = localPosition;
                // Reset so a reused instance has the same local rotation as a fresh one.
                obj.transform.localRotation = prefab.transform.localRotation;
                obj.SetActive(true);
            }

            obj.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            return obj;
        }

        public static void Recycle(GameObject obj)
        {
            // Also returns for an already destroyed object, which Unity compares equal to null.
            if (obj == null)
            {
                return;
            }

            GameObject prefab;
            if (_spawnedObjects.TryGetValue(obj, out prefab))
            {
                _spawnedObjects.Remove(obj);
                // Pooled before deactivating: a Recycle from an OnDisable it causes finds it pooled.
                _pooledObjects[prefab].Add(obj);
                obj.SetActive(false);
            }
            else if (!IsPooled(obj))
            {
                // Reached for instances of unpooled prefabs and any other object; one already in a
                // list, such as one recycled twice, is kept.
                Object.Destroy(obj);
            }
        }

        private static GameObject TakePooled(GameObject prefab)
        {
            List<GameObject> pooled;
            if (!_pooledObjects.TryGetValue(prefab, out pooled))
            {
                return null;
            }

            // Takes from the end of the list; instances destroyed while pooled, for example by a
            // scene load, are dropped and the next one is tried.
            while (pooled.Count > 0)
            {
                var obj = pooled[pooled.Count - 1];
                pooled.RemoveAt(pooled.Count - 1);
                if (obj != null)
                {
                    _spawnedObjects.Add(obj, prefab);
                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// Only instances of prefabs with a pool are tracked; destroyed ones are dropped here.
        /// </summary>
        private static void AddSpawned(GameObject obj, GameObject prefab)
        {
            if (!_pooledObjects.ContainsKey(prefab))
            {
                return;
            }

            // Destroyed keys compare equal to null through Unity's operator; they are collected
            // first because the dictionary cannot change while it is enumerated.
            var destroyed = new List<GameObject>();
            foreach (var pair in _spawnedObjects)
            {
                if (pair.Key == null)
                {
                    destroyed.Add(pair.Key);
                }
            }
            foreach (var key in destroyed)
            {
                _spawnedObjects.Remove(key);
            }

            _spawnedObjects.Add(obj, prefab);
        }

        private static bool IsPooled(GameObject obj)
        {
            foreach (var pooled in _pooledObjects.Values)
            {
                if (pooled.Contains(obj))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
