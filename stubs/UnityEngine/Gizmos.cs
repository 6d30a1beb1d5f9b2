// Stand-in for UnityEngine.Gizmos and GUI (an editor and screen drawing; Unity engine is not available here): each call
// is recorded with its colour and position so that a test can see what was drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static readonly List<string> drawn = new List<string>();

        public static Color color { get; set; } = Color.white;

        static void Record(string what, Vector3 at)
        {
            drawn.Add(what + " " + at + " " + color);
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Record("Line", from);
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            Record("Sphere", center);
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Record("WireSphere", center);
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
            Record("Cube", center);
        }

        public static void DrawIcon(Vector3 center, string name)
        {
            Record("Icon " + name, center);
        }
    }

    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(text);
        }
    }
}
