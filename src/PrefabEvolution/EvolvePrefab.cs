/*
 * Empty prefab component that adds nothing to PEPrefabScript.
 */
using UnityEngine;

namespace PrefabEvolution
{
    /// <summary>
    /// An empty menu path keeps this component out of Unity's Add Component menu.
    /// </summary>
    [AddComponentMenu("")]
    public class EvolvePrefab : PEPrefabScript
    {
    }
}
