// Plain stand-in for the engine's 2D physics (not a physics engine): bodies fall and move by
// their velocity, solid boxes push moving bodies out, contacts send their messages and rays find
// the nearest box. Every collider is an axis-aligned box scaled by its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;

        /// <summary>
        /// Mass 1: a force changes the velocity by force times the step, an impulse by itself.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal abstract Vector2 Size { get; }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.LossyScale;
                Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
                return new Bounds(center, new Vector3(Math.Abs(Size.x * scale.x), Math.Abs(Size.y * scale.y), 0));
            }
        }

        /// <summary>
        /// The body this collider moves with: its own object's or a parent's.
        /// </summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) => collider = other;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float touch = 0.05f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => World.Active().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        /// <summary>
        /// Moves every body, pushes moving bodies out of solid colliders along the shallower axis
        /// and sends the contact messages of the pairs that met or parted in this step.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D body in World.Active().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                if (!body.isKinematic)
                    body.velocity += gravity * body.gravityScale * Time.deltaTime;
                Vector2 moved = body.velocity * Time.deltaTime;
                body.transform.position += (Vector3)moved;
                if (!body.isKinematic)
                    PushOut(body, colliders, moved);
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.Body, bodyB = b.Body;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB)
                        continue;
                    if (Overlap(a.bounds, b.bounds, touch))
                        now.Add((a, b));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(b));
                    Send(b, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
            }
            contacts = now;
        }

        /// <summary>
        /// The axis along which the body came in (it did not overlap on it before this step) is
        /// the one it is pushed back along; else the shallower one.
        /// </summary>
        static void PushOut(Rigidbody2D body, List<Collider2D> colliders, Vector2 moved)
        {
            foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.Body == body))
            {
                foreach (Collider2D other in colliders.Where(c => !c.isTrigger && c.Body != body))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    if (!own.Live || !Overlap(a, b, -0.0001f))
                        continue;
                    float pushX = a.center.x < b.center.x ? b.min.x - a.max.x : b.max.x - a.min.x;
                    float pushY = a.center.y < b.center.y ? b.min.y - a.max.y : b.max.y - a.min.y;
                    bool cameInY = a.min.y - moved.y >= b.max.y - 0.001f || a.max.y - moved.y <= b.min.y + 0.001f;
                    bool cameInX = a.min.x - moved.x >= b.max.x - 0.001f || a.max.x - moved.x <= b.min.x + 0.001f;
                    if (cameInY || (!cameInX && Math.Abs(pushY) <= Math.Abs(pushX)))
                    {
                        body.transform.position += new Vector3(0, pushY, 0);
                        if (body.velocity.y * pushY < 0)
                            body.velocity = new Vector2(body.velocity.x, 0);
                    }
                    else
                    {
                        body.transform.position += new Vector3(pushX, 0, 0);
                        if (body.velocity.x * pushX < 0)
                            body.velocity = new Vector2(0, body.velocity.y);
                    }
                }
            }
        }

        static void Send(Collider2D to, string message, object argument)
        {
            if (!to.destroyed)
                World.SendTo(to.gameObject, message, argument);
        }

        /// <summary>
        /// The nearest collider along the ray, triggers included; one that holds the origin is hit
        /// at distance 0. A miss has a null collider and point (0, 0).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = new RaycastHit2D();
            float nearest = float.MaxValue;
            Vector2 dir = direction / Math.Max(direction.magnitude, 1e-6f);
            foreach (Collider2D c in Colliders())
            {
                Bounds b = c.bounds;
                float enter = 0, exit = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit))
                    continue;
                if (enter < nearest)
                {
                    nearest = enter;
                    best = new RaycastHit2D { collider = c, point = origin + dir * enter, distance = enter };
                }
            }
            return best;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(dir) < 1e-6f)
                return origin > min && origin < max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>
        /// The collider under a world point nearest the camera (lowest z, then the latest made).
        /// </summary>
        internal static Collider2D Topmost(Vector2 point)
        {
            return Colliders().Where(c => Overlap(c.bounds, new Bounds(point, Vector3.zero), 0))
                .Select((c, i) => (c, i)).OrderBy(p => p.c.transform.position.z).ThenByDescending(p => p.i).Select(p => p.c).FirstOrDefault();
        }

        internal static void Clear() => contacts.Clear();
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    /// <summary>
    /// The world is 2D: a 3D ray finds nothing.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }
}
