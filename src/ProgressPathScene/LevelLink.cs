/*
 * Builds a flat strip mesh linking two level items. On Start, if both ends are set, it centres the
 * object between them and sizes a 0.1-wide strip along the gap. It then rotates the strip to point
 * from the previous item to the next and attaches a renderer, using any material given earlier
 * through SetMeshRenderMaterial.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelLink : MonoBehaviour
    {
        public LevelItem levelPrev;
        public LevelItem levelNext;

        private const float cLinkThickness = 0.1f;
        private const float cStretchFactor = 1.0f;
        private const float cPointRadius = 0.01f;
        private MeshRenderer _meshRenderer;
        private Material _material;

        protected void Start()
        {
            if (levelPrev != null && levelNext != null)
            {
                CreateMesh();
                CreateMeshRenderer();
            }
        }

        /// <summary>
        /// Returns the previous-to-next vector shortened by twice cPointRadius and outputs its
        /// midpoint. Items at (0,0) and (3,4) give centre (1.5,2) and a vector of length 4.98.
        /// </summary>
        public Vector2 GetSynapseVector(out Vector2 centerPosition)
        {
            Vector2 prevItemVector = levelNext.transform.position - levelPrev.transform.position;
            centerPosition = (Vector2)levelPrev.transform.position + prevItemVector * 0.5f;
            prevItemVector -= prevItemVector.normalized * cPointRadius * 2f;
            return prevItemVector;
        }

        private void CreateMesh()
        {
            Vector2 center;
            Vector2 prevItemVector = GetSynapseVector(out center);

            transform.position = center;

            float distance = prevItemVector.magnitude;
            MeshFilter mf = GetComponent<MeshFilter>();

            if (mf == null)
            {
                mf = gameObject.AddComponent<MeshFilter>();
            }

            float width = cLinkThickness;
            float width_2 = width * 0.5f;
            float distance_2 = distance * 0.5f;
            // The quad is centred on the object's origin, spanning the distance along x and the
            // thickness along y, so the rotation below lays it along the link.
            Mesh m = new Mesh();
            m.name = "LinkMesh";
            m.vertices = new Vector3[] {
                new Vector3(distance_2, width_2, 0),
                new Vector3(distance_2, -width_2, 0),
                new Vector3(-distance_2, -width_2, 0),
                new Vector3(-distance_2, width_2, 0)
            };
            // u runs up to distance divided by thickness, so the texture tiles once per square of
            // strip; a length of 4.98 gives 49.8.
            float uRepeat = distance / cLinkThickness;
            m.uv = new Vector2[] {
                new Vector2(0,1),
                new Vector2(0,0),
                new Vector2(uRepeat,0),
                new Vector2(uRepeat,1)
            };
            m.triangles = new int[] { 0, 2, 3, 0, 1, 2 };
            m.RecalculateNormals();
            m.RecalculateBounds();
            mf.mesh = m;

            // Turns the local x axis onto the link direction; the (3,4) example gives about 53.13
            // degrees.
            float angle = Mathf.Atan2(prevItemVector.y, prevItemVector.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        private void CreateMeshRenderer()
        {
            if (_meshRenderer == null)
            {
                _meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            if (_material != null && _meshRenderer != null)
            {
                _meshRenderer.material = _material;
            }
        }

        /// <summary>
        /// Can be called before Start: the material is stored and the renderer added here is
        /// reused, so CreateMeshRenderer reapplies the same material.
        /// </summary>
        public void SetMeshRenderMaterial(Material material)
        {
            _material = material;

            if (_meshRenderer == null)
            {
                _meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            if (_meshRenderer != null)
            {
                _meshRenderer.material = _material;
            }
        }
    }
}
