// A plain stand-in for part of the Unity engine (2D bodies, colliders, queries and the physics
// step), for running the scripts in src/ outside it. Colliders are axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + (Vector3)offset, size); }
        }
    }

    public class PlatformEffector2D : Component
    {
        public float rotationalOffset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        private const float Gravity = 9.81f;
        // Solids must sink deeper than this to collide, so a body resting on the ground can slide.
        private const float Skin = 1e-4f;
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        /// <summary>
        /// The box is axis-aligned (angle is not used) and a negative size counts by its absolute value.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            var box = new Bounds(point, new Vector2(Math.Abs(size.x), Math.Abs(size.y)));
            return Colliders(layerMask).FirstOrDefault(c => Overlap(box, c.bounds, 0f));
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            // The first matching collider in object order is returned, not the nearest; Unity's
            // Linecast returns the closest hit.
            return new RaycastHit2D { collider = Colliders(layerMask).FirstOrDefault(c => Crosses(start, end, c.bounds)) };
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>
        /// Moves every non-kinematic body, one axis at a time, then sends OnTriggerEnter2D for each
        /// trigger pair that has begun to overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            var bodies = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>();
            foreach (var rb in bodies.Where(b => !b.isKinematic).ToList())
            {
                rb.velocity.y -= Gravity * rb.gravityScale * dt;
                Move(rb, 0, rb.velocity.x * dt);
                Move(rb, 1, rb.velocity.y * dt);
            }

            var colliders = Colliders(~0).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if ((pair.Item1.isTrigger || pair.Item2.isTrigger)
                        && (pair.Item1.GetComponent<Rigidbody2D>() != null || pair.Item2.GetComponent<Rigidbody2D>() != null)
                        && Overlap(pair.Item1.bounds, pair.Item2.bounds, 0f))
                    {
                        now.Add(pair);
                        if (!touching.Contains(pair))
                            entered.Add(pair);
                    }
                }
            }
            touching = now;
            // Only enter messages are sent. Unity also sends OnTriggerStay2D and OnTriggerExit2D,
            // and OnCollisionEnter2D for solid contacts.
            foreach (var (a, b) in entered)
            {
                Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        private static void Move(Rigidbody2D rb, int axis, float delta)
        {
            if (delta == 0f)
                return;
            Transform body = rb.transform;
            body.position += axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f);
            foreach (var own in rb.gameObject.components.OfType<Collider2D>().Where(c => !c.isTrigger).ToList())
            {
                foreach (var other in Colliders(~0).Where(c => !c.isTrigger && c.gameObject != rb.gameObject && !ignored.Contains((own, c))))
                {
                    Bounds a = own.bounds;
                    Bounds b = other.bounds;
                    if (!Overlap(a, b, Skin) || !Blocks(other, axis, delta, a, b))
                        continue;
                    float back;
                    if (axis == 0)
                        back = delta > 0f ? b.min.x - a.max.x : b.max.x - a.min.x;
                    else
                        back = delta > 0f ? b.min.y - a.max.y : b.max.y - a.min.y;
                    body.position += axis == 0 ? new Vector3(back, 0f, 0f) : new Vector3(0f, back, 0f);
                    if (axis == 0)
                        rb.velocity.x = 0f;
                    else
                        rb.velocity.y = 0f;
                }
            }
        }

        /// <summary>
        /// A collider with a PlatformEffector2D blocks only a body that came from above it (offset 0)
        /// or from below it (offset 180); any other collider blocks from every side.
        /// </summary>
        private static bool Blocks(Collider2D other, int axis, float delta, Bounds moved, Bounds b)
        {
            var effector = other.GetComponent<PlatformEffector2D>();
            if (effector == null)
                return true;
            if (axis == 0)
                return false;
            // Any offset other than 180 acts as 0 here; in Unity the offset turns the one-way side
            // by that angle.
            if (effector.rotationalOffset == 180f)
                return delta > 0f && moved.max.y - delta <= b.min.y + Skin;
            return delta < 0f && moved.min.y - delta >= b.max.y - Skin;
        }

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<Collider2D>();
        }

        private static bool Overlap(Bounds a, Bounds b, float depth)
        {
            return a.min.x <= b.max.x - depth && b.min.x <= a.max.x - depth
                && a.min.y <= b.max.y - depth && b.min.y <= a.max.y - depth;
        }

        private static bool Crosses(Vector2 start, Vector2 end, Bounds b)
        {
            float enter = 0f, leave = 1f;
            float[] from = { start.x, start.y }, span = { end.x - start.x, end.y - start.y };
            float[] low = { b.min.x, b.min.y }, high = { b.max.x, b.max.y };
            for (var i = 0; i < 2; i++)
            {
                if (span[i] == 0f)
                {
                    if (from[i] < low[i] || from[i] > high[i])
                        return false;
                    continue;
                }
                float t1 = (low[i] - from[i]) / span[i], t2 = (high[i] - from[i]) / span[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter <= leave;
        }
    }
}
