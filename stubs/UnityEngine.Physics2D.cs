// Stand-in for the Unity engine's 2D physics, kept plain: colliders, Rigidbody2D velocity and
// AddForce, point queries, and OnCollisionEnter2D when a moving circle begins to overlap another
// collider. No bounce, no friction, no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>
        /// World distance from a point to the shape; 0 inside it.
        /// </summary>
        internal abstract float Distance(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override float Distance(Vector2 point) => Math.Max(0, Vector2.Distance(point, Center) - WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override float Distance(Vector2 point)
        {
            Vector2 q = (Vector2)transform.InverseTransformPoint(point) - offset;
            Vector3 s = transform.lossyScale;
            float dx = Math.Max(Math.Abs(q.x) - size.x / 2, 0) * s.x, dy = Math.Max(Math.Abs(q.y) - size.y / 2, 0) * s.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override float Distance(Vector2 point)
        {
            float best = float.MaxValue;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = transform.TransformPoint(points[i] + offset), b = transform.TransformPoint(points[i + 1] + offset);
                Vector2 ab = b - a;
                float len = ab.x * ab.x + ab.y * ab.y;
                float t = len == 0 ? 0 : Mathf.Clamp01(((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / len);
                best = Math.Min(best, Vector2.Distance(point, a + ab * t));
            }
            return best;
        }
    }

    /// <summary>
    /// Velocity changes at once in AddForce and nothing else alters it, unlike Unity, which applies
    /// forces at the next physics step and adds gravity and drag.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// Applied over one physics step of 0.02 s, as the engine applies a force.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * (0.02f / mass);
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public class RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// With a zero direction, finds the collider on the mask's layers that holds the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Engine.Live<Collider2D>().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(origin) <= 0) };

        /// <summary>
        /// Overlapping bodies stay inside each other and only get messages, unlike Unity, which
        /// pushes colliding bodies apart.
        /// </summary>
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().ToList())
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            List<Collider2D> colliders = Engine.Live<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            // Only circles with a Rigidbody2D look for contacts, so a moving box never raises
            // OnCollisionEnter2D, unlike Unity, which detects contacts for every collider shape.
            foreach (CircleCollider2D a in colliders.OfType<CircleCollider2D>().Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (Collider2D b in colliders.Where(b => b.gameObject != a.gameObject && b.Distance(a.Center) < a.WorldRadius))
                {
                    (Collider2D, Collider2D) pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair))
                        entered.Add(pair);
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b });
                Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a });
            }
        }
    }
}
