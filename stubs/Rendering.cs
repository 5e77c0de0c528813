// A plain stand-in for part of the Unity engine (sprites, animators and gizmos), for running the
// scripts in src/ outside it. Nothing is drawn: the host reads what was asked for.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        /// <summary>
        /// The last trigger set, for the host to show.
        /// </summary>
        public string lastTrigger;

        public AnimatorControllerParameter[] parameters
        {
            get { return values.Keys.Select(n => new AnimatorControllerParameter { name = n }).ToArray(); }
        }

        public void SetBool(string name, bool value)
        {
            values[name] = value;
        }

        public bool GetBool(string name)
        {
            return values.TryGetValue(name, out var value) && value;
        }

        public void SetTrigger(string name)
        {
            values.TryAdd(name, false);
            lastTrigger = name;
        }
    }

    /// <summary>
    /// Each call is kept as a line of shape, position, size and colour.
    /// </summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        internal static readonly List<string> drawn = new List<string>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            drawn.Add($"Line {from} to {to} {color}");
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            drawn.Add($"Sphere {center} radius {radius} {color}");
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            drawn.Add($"WireSphere {center} radius {radius} {color}");
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            drawn.Add($"WireCube {center} size {size} {color}");
        }
    }
}
