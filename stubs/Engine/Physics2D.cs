/*
 * Stand-in for the Unity engine (not Unity's 2D physics or its code): plain 2D physics. A
 * simulated Rigidbody2D moves by its velocity (and gravity times gravityScale) each fixed step.
 * A circle collider that overlaps a circle or an unrotated box (the boxes here are all static)
 * sends OnCollisionEnter2D, with the moving body's velocity reflected off the contact as a fully
 * bouncy material does, or OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D when either is a
 * trigger. As in Unity, a pair needs a rigidbody on one side, and a pair whose layers
 * Physics2D.IgnoreLayerCollision set apart never meets. Physics2D.Raycast hits the colliders under
 * a point on the mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal abstract Vector2 Extents { get; }
        public bool OverlapPoint(Vector2 p)
        {
            Vector2 d = p - Center, e = Extents;
            return this is CircleCollider2D ? d.sqrMagnitude <= e.x * e.x : Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 Extents
        {
            get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(r, r); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Extents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x) / 2f, size.y * Math.Abs(s.y) / 2f); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Component collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        static bool Live(Component c) { return c != null && !c.destroyed && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled); }

        internal static void Simulate(float dt)
        {
            var colliders = GameObject.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(Live).ToList();
            var bodies = GameObject.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).Where(b => b.simulated).ToList();
            foreach (var b in bodies)
            {
                b.velocity += gravity * b.gravityScale * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], c = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rc = c.attachedRigidbody;
                    if (ra == null && rc == null || ra != null && ra == rc || ignored.Contains((a.gameObject.layer, c.gameObject.layer))) continue;
                    if (!Overlap(a, c, out Vector2 normal, out float depth, out Vector2 point)) continue;
                    now.Add((a, c));
                    bool was = touching.Contains((a, c));
                    if (a.isTrigger || c.isTrigger)
                    {
                        Send(a, c, was ? "OnTriggerStay2D" : "OnTriggerEnter2D", (self, other) => other);
                        continue;
                    }
                    Vector2 relative = (ra != null ? ra.velocity : Vector2.zero) - (rc != null ? rc.velocity : Vector2.zero);
                    bool approaching = Vector2.Dot(relative, normal) < 0f;
                    Bounce(ra, rc, normal, depth);
                    // While a pair stays in contact, OnCollisionEnter2D is sent again each step
                    // the bodies approach, and no OnCollisionStay2D or OnCollisionExit2D is ever
                    // sent; Unity sends Enter once per contact, then Stay each step, then Exit.
                    if (!was || approaching)
                    {
                        var contacts = new[] { new ContactPoint2D { point = point, normal = normal } };
                        Send(a, c, "OnCollisionEnter2D", (self, other) => new Collision2D { collider = other, contacts = contacts });
                    }
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger) && Live(pair.Item1) && Live(pair.Item2))
                    Send(pair.Item1, pair.Item2, "OnTriggerExit2D", (self, other) => other);
            touching = now;
        }

        /// <summary>Sends a message to both sides: each gets what its other side is.</summary>
        static void Send(Collider2D a, Collider2D c, string message, Func<Collider2D, Collider2D, object> arg)
        {
            object toA = arg(a, c), toC = arg(c, a);
            // Only enabled scripts get the message here; Unity also sends collision and trigger
            // messages to disabled MonoBehaviours.
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (m.enabled) Lifecycle.Call(m, message, toA);
            foreach (var m in c.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (m.enabled) Lifecycle.Call(m, message, toC);
        }

        /// <summary>Pushes the moving side out and reflects its velocity off the contact normal,
        /// which points from c to a.</summary>
        static void Bounce(Rigidbody2D ra, Rigidbody2D rc, Vector2 normal, float depth)
        {
            bool moveA = ra != null, moveC = rc != null;
            if (moveA && moveC) depth /= 2f;
            if (moveA)
            {
                ra.transform.position += (Vector3)(normal * depth);
                if (Vector2.Dot(ra.velocity, normal) < 0f) ra.velocity = Vector2.Reflect(ra.velocity, normal);
            }
            if (moveC)
            {
                rc.transform.position -= (Vector3)(normal * depth);
                if (Vector2.Dot(rc.velocity, normal) > 0f) rc.velocity = Vector2.Reflect(rc.velocity, normal);
            }
        }

        static bool Overlap(Collider2D a, Collider2D c, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up;
            depth = 0f;
            Vector2 pa = a.Center, pc = c.Center, ea = a.Extents, ec = c.Extents;
            point = (pa + pc) / 2f;
            if (a is CircleCollider2D && c is CircleCollider2D)
            {
                Vector2 d = pa - pc;
                float dist = d.magnitude;
                if (dist >= ea.x + ec.x) return false;
                normal = dist > 1e-5f ? d / dist : Vector2.up;
                depth = ea.x + ec.x - dist;
                point = pc + normal * ec.x;
                return true;
            }
            if (a is CircleCollider2D || c is CircleCollider2D)
            {
                bool aCircle = a is CircleCollider2D;
                Vector2 centre = aCircle ? pa : pc, box = aCircle ? pc : pa, half = aCircle ? ec : ea;
                float r = aCircle ? ea.x : ec.x;
                var closest = new Vector2(Mathf.Clamp(centre.x, box.x - half.x, box.x + half.x), Mathf.Clamp(centre.y, box.y - half.y, box.y + half.y));
                Vector2 d = centre - closest;
                float dist = d.magnitude;
                if (dist >= r) return false;
                if (dist > 1e-5f) { normal = d / dist; depth = r - dist; }
                else
                {
                    Vector2 o = centre - box;
                    float px = half.x - Math.Abs(o.x), py = half.y - Math.Abs(o.y);
                    normal = px < py ? new Vector2(Math.Sign(o.x) == 0 ? 1f : Math.Sign(o.x), 0f) : new Vector2(0f, Math.Sign(o.y) == 0 ? 1f : Math.Sign(o.y));
                    depth = r + Math.Min(px, py);
                }
                point = closest;
                if (!aCircle) normal = -normal;
                return true;
            }
            return false;
        }

        /// <summary>The first live collider on the mask under the ray's starting point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = GameObject.SceneObjects().Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider2D>()).Where(Live).FirstOrDefault(c => c.OverlapPoint(origin));
            return new RaycastHit2D { collider = hit, point = origin };
        }
    }
}
