// Stand-in for the Unity engine, not Unity itself: camera, line renderer, mesh, material, texture
// and sprite, as far as the game's scripts call them. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>
    /// The screen is fixed at 800 by 600 pixels here, whereas Unity reports the size of the real
    /// window.
    /// </summary>
    public static class Screen
    {
        public static int width => 800;

        public static int height => 600;
    }

    // An orthographic camera on the fixed screen.
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        /// <summary>
        /// The camera's rotation is left out of this conversion, while Unity's ScreenToWorldPoint
        /// applies it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            var offset = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + offset;
        }
    }

    // Points in world space.
    public class LineRenderer : Component
    {
        private List<Vector3> points = new List<Vector3>();

        public Material material = new Material();

        public float widthMultiplier = 1f;

        public int positionCount
        {
            get => points.Count;
            set
            {
                points.RemoveRange(System.Math.Min(value, points.Count), System.Math.Max(points.Count - value, 0));
                points.AddRange(Enumerable.Repeat(new Vector3(0f, 0f, 0f), System.Math.Max(value - points.Count, 0)));
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        public Vector3 GetPosition(int index) => points[index];

        // Two vertices a point, half the width either side of the line.
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform)
        {
            var vertices = new Vector3[points.Count * 2];
            for (int i = 0; i < points.Count; i++)
            {
                Vector2 along = points[System.Math.Min(i + 1, points.Count - 1)] - points[System.Math.Max(i - 1, 0)];
                Vector2 side = (widthMultiplier / 2f) * new Vector2(-along.y, along.x).normalized;
                vertices[2 * i] = points[i] + (Vector3)side;
                vertices[2 * i + 1] = points[i] - (Vector3)side;
            }
            mesh.vertices = vertices;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int vertexCount => vertices.Length;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        private readonly HashSet<string> keywords = new HashSet<string>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color = new Color(1f, 1f, 1f, 1f);

        internal Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            keywords.UnionWith(source.keywords);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>
        /// Only the decoded width and height are kept, not the pixels, unlike Unity, which loads
        /// the image into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        // A rect that reaches outside the texture makes no sprite.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.position.x < 0 || rect.position.y < 0 || rect.position.x + rect.size.x > texture.width || rect.position.y + rect.size.y > texture.height)
            {
                throw new System.ArgumentException($"a {rect.size.x}x{rect.size.y} rect is outside a {texture.width}x{texture.height} texture");
            }
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
