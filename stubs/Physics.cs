// Stand-in for the Unity engine, not Unity itself: 2D raycasts against polygon colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public PolygonCollider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        // The active colliders that the ray meets within the distance, nearest first.
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance)
        {
            // Only PolygonCollider2D is tested and no layer mask applies here, where Unity's
            // raycast meets every kind of 2D collider on the default layers.
            var hits = new List<RaycastHit2D>();
            foreach (var collider in Object.FindObjectsOfType<PolygonCollider2D>())
            {
                if (collider.Cast(origin, direction.normalized, distance, out var hit))
                {
                    hits.Add(hit);
                }
            }
            hits = hits.OrderBy(h => h.distance).Take(results.Length).ToList();
            hits.CopyTo(results);
            return hits.Count;
        }
    }

    // Paths in local space, placed by the transform's world position and z rotation.
    public class PolygonCollider2D : Component
    {
        private List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount
        {
            get => paths.Count;
            set => paths = Enumerable.Range(0, value).Select(i => i < paths.Count ? paths[i] : new Vector2[0]).ToList();
        }

        /// <summary>
        /// The array is stored, not copied, so changing it later changes the path; Unity copies the
        /// points.
        /// </summary>
        public void SetPath(int index, Vector2[] points) => paths[index] = points;

        internal bool Cast(Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D { collider = this, distance = float.MaxValue };
            foreach (var path in paths)
            {
                var world = path.Select(p => (Vector2)(transform.position + Transform.Rotate(p, transform.angle))).ToArray();
                // A ray that starts inside is hit at once, where it starts.
                if (Contains(world, origin))
                {
                    hit = new RaycastHit2D { collider = this, point = origin, normal = -1f * direction, distance = 0f };
                    return true;
                }
                float turn = Area(world) >= 0f ? 1f : -1f;
                for (int i = 0; i < world.Length; i++)
                {
                    Vector2 a = world[i];
                    Vector2 edge = world[(i + 1) % world.Length] - a;
                    float denominator = Cross(direction, edge);
                    if (System.Math.Abs(denominator) < 1e-9f)
                    {
                        continue;
                    }
                    float t = Cross(a - origin, edge) / denominator;
                    float u = Cross(a - origin, direction) / denominator;
                    if (t >= 0f && t <= distance && u >= 0f && u <= 1f && t < hit.distance)
                    {
                        var normal = (turn * new Vector2(edge.y, -edge.x)).normalized;
                        hit = new RaycastHit2D { collider = this, point = origin + t * direction, normal = normal, distance = t };
                    }
                }
            }
            return hit.distance <= distance;
        }

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static float Area(Vector2[] polygon)
        {
            return Enumerable.Range(0, polygon.Length).Sum(i => Cross(polygon[i], polygon[(i + 1) % polygon.Length])) / 2f;
        }

        private static bool Contains(Vector2[] polygon, Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].y > point.y) != (polygon[j].y > point.y)
                    && point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
