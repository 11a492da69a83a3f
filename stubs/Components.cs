// Plain stand-ins for the game engine's other components and assets used by this project's scripts:
// Camera, Light, Renderer, MeshFilter, Animator, Mesh, Sprite, Material. Nothing is drawn: each keeps
// the state that the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Scenes.FindComponents(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabledField && c.CompareTag("MainCamera"));
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];

        public void SetVertices(Vector3[] inVertices) => vertices = (Vector3[])inVertices.Clone();
        public void SetTriangles(int[] inTriangles, int submesh) => triangles = (int[])inTriangles.Clone();

        // Each vertex gets the mean of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a).normalized;
                for (int k = 0; k < 3; k++) sums[triangles[i + k]] += n;
            }
            normals = sums.Select(s => s.normalized).ToArray();
        }
    }
}

namespace UnityEngine.Rendering
{
    // The engine's render pipeline settings; src/Needle.cs names this namespace and uses none of it.
    public enum ShadowCastingMode { Off, On }
}
