// Stand-in for PrefabEvolution (outside editor extension for nested prefabs, not available here): the two base types
// that the game's src/PrefabEvolution files derive from, with only the members those files use. The real product does
// its work in the editor; at runtime these hold nothing more.
using System;
using UnityEngine;

namespace PrefabEvolution
{
    public class PEPrefabScript : MonoBehaviour
    {
    }

    [Serializable]
    public class BaseExposedData
    {
        public int Id;
    }
}
