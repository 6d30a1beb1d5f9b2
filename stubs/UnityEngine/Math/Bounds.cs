// Stand-in for UnityEngine.Bounds (Unity engine is not available here).
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 center;
        Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min
        {
            get { return center - extents; }
        }
    }
}
