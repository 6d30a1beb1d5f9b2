// Stand-in for UnityEngine's rendering, camera, animation and particle types (Unity engine is not available here): a
// renderer is not rebuilt, so these hold the fields the scripts set and read. Camera projects as an orthographic camera.
using System;
using System.Linq;

namespace UnityEngine
{
    public class UnityException : Exception
    {
    }

    public class Sprite : Object
    {
        public Rect textureRect;
        public Texture2D texture = new Texture2D();
    }

    public class Texture2D : Object
    {
        public Color GetPixel(int x, int y)
        {
            // Always white, whatever the texture or coordinates, unlike Unity, which returns the
            // stored pixel.
            return Color.white;
        }
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public void SetTextureScale(string name, Vector2 value)
        {
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial;
        public int sortingOrder;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
        public bool useLightProbes;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds
        {
            // Uses lossyScale as the size and ignores the sprite, whereas Unity sizes the bounds
            // from the sprite's extent.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As in Unity, reading mesh with none assigned creates and assigns a new empty mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public bool richText;
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>
        /// The camera's rotation is ignored, and position.z is simply added to the camera's z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
                p.y + (position.y / pixelHeight - 0.5f) * 2f * orthographicSize, p.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = ScreenToWorldPoint(position), direction = transform.forward };
        }
    }

    public class Animator : Behaviour
    {
        public static int StringToHash(string name)
        {
            // This hash differs from Unity's, so its numbers match no hash Unity computes; for "a"
            // it gives 17 * 31 + 97 = 624.
            var hash = 17;
            foreach (var c in name)
            {
                hash = hash * 31 + c;
            }
            return hash;
        }

        public void SetBool(int id, bool value)
        {
        }

        public void SetTrigger(int id)
        {
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play(bool withChildren)
        {
            // withChildren is ignored, so child particle systems are not started or stopped, as
            // Unity would do.
            isPlaying = true;
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public float minSize;
        public float maxSize;
    }

    public class ParticleAnimator : Component
    {
        public Vector3 rndForce;
    }

    public class ParticleRenderer : Renderer
    {
        public float maxParticleSize;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class Event
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
