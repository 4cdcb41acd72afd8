// Stand-in for the Unity engine: a plain 2D physics step and queries, no physics engine.
// Colliders are convex polygons (a capsule is taken as its box); bodies fall, move by their velocity
// and are pushed out of the solid colliders that they entered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public PhysicsMaterial2D sharedMaterial;
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal abstract Vector2[] LocalPoints();

        // World corners, counter-clockwise.
        internal Vector2[] WorldPoints()
        {
            Vector3 p = transform.position, s = transform.worldScale;
            var w = LocalPoints().Select(l => new Vector2(p.x + s.x * (offset.x + l.x), p.y + s.y * (offset.y + l.y))).ToArray();
            float area = 0;
            for (int i = 0; i < w.Length; i++) area += w[i].x * w[(i + 1) % w.Length].y - w[(i + 1) % w.Length].x * w[i].y;
            if (area < 0) Array.Reverse(w);
            return w;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] LocalPoints() => new[] { new Vector2(-size.x / 2, -size.y / 2), new Vector2(size.x / 2, -size.y / 2), new Vector2(size.x / 2, size.y / 2), new Vector2(-size.x / 2, size.y / 2) };
    }

    public class CapsuleCollider2D : BoxCollider2D { }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] LocalPoints() => points;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        private const float touch = 0.01f;
        private static HashSet<(Collider2D body, Collider2D other)> triggers = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D body, Collider2D other)> contacts = new HashSet<(Collider2D, Collider2D)>();

        private static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Host.All<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        private static Vector2 EdgeNormal(Vector2[] p, int i)
        {
            Vector2 e = p[(i + 1) % p.Length] - p[i];
            return new Vector2(e.y, -e.x).normalized;
        }

        // Smallest push along an edge normal that takes a out of b (negative: the gap), with its direction.
        private static float Penetration(Vector2[] a, Vector2[] b, out Vector2 normal)
        {
            float depth = float.MaxValue;
            normal = Vector2.zero;
            foreach (var poly in new[] { a, b })
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 n = EdgeNormal(poly, i);
                    float minA = a.Min(p => Vector2.Dot(p, n)), maxA = a.Max(p => Vector2.Dot(p, n));
                    float minB = b.Min(p => Vector2.Dot(p, n)), maxB = b.Max(p => Vector2.Dot(p, n));
                    float up = maxB - minA, down = maxA - minB;
                    if (Math.Min(up, down) < depth) { depth = Math.Min(up, down); normal = up < down ? n : -n; }
                }
            return depth;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = Host.All<Rigidbody2D>().ToList();
            // Only enabled solid colliders on objects with no Rigidbody2D push bodies out. Two
            // bodies therefore pass through each other, and the contact test below gives them no
            // collision messages either, unlike Unity, where dynamic bodies collide with one
            // another.
            var solids = Host.All<Collider2D>().Where(c => c.enabled && !c.isTrigger && !c.GetComponent<Rigidbody2D>()).Select(c => c.WorldPoints()).ToList();
            foreach (var rb in bodies)
            {
                rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                rb.transform.position = (Vector2)rb.transform.position + rb.velocity * dt;
                bool friction = rb.sharedMaterial && rb.sharedMaterial.friction > 0;
                foreach (var own in rb.gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger))
                    foreach (var other in solids)
                    {
                        float depth = Penetration(own.WorldPoints(), other, out Vector2 n);
                        if (depth <= 0) continue;
                        if (friction && n.y > 0.5f)
                        {
                            // Resting with friction: lifted straight up, and it does not slide.
                            rb.transform.position = (Vector2)rb.transform.position + Vector2.up * (depth / n.y);
                            if (Vector2.Dot(rb.velocity, n) < 0) rb.velocity = Vector2.zero;
                            continue;
                        }
                        rb.transform.position = (Vector2)rb.transform.position + n * depth;
                        float into = Vector2.Dot(rb.velocity, n);
                        if (into < 0) rb.velocity -= n * into;
                    }
            }

            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            var all = Host.All<Collider2D>().Where(c => c.enabled).ToDictionary(c => c, c => c.WorldPoints());
            foreach (var rb in bodies)
                foreach (var own in rb.gameObject.components.OfType<Collider2D>().Where(c => c.enabled))
                    foreach (var other in all.Keys.Where(o => o.gameObject != rb.gameObject))
                    {
                        float depth = Penetration(all[own], all[other], out _);
                        if (own.isTrigger || other.isTrigger) { if (depth > 0) nowTriggers.Add((own, other)); }
                        else if (depth > -touch && !other.GetComponent<Rigidbody2D>()) nowContacts.Add((own, other));
                    }
            Notify(triggers, nowTriggers, "OnTriggerEnter2D", "OnTriggerExit2D", false);
            Notify(contacts, nowContacts, "OnCollisionEnter2D", "OnCollisionExit2D", true);
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        // Sent to every script of both objects, enabled or not, as Unity does.
        private static void Notify(HashSet<(Collider2D body, Collider2D other)> before, HashSet<(Collider2D body, Collider2D other)> now, string enter, string exit, bool collision)
        {
            foreach (var (pairs, message) in new[] { (now.Except(before), enter), (before.Except(now), exit) })
                foreach (var (body, other) in pairs.ToList())
                    foreach (var (to, from) in new[] { (body, other), (other, body) })
                    {
                        if (to.destroyed || !to.gameObject.activeInHierarchy) continue;
                        object arg = collision ? new Collision2D { gameObject = from.gameObject, collider = from } : (object)from;
                        foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(script, message, arg);
                    }
        }

        internal static void Clear()
        {
            triggers.Clear();
            contacts.Clear();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                // Clips the ray against each edge; a ray that starts inside the collider, or grazes along
                // an edge, does not hit it.
                var p = c.WorldPoints();
                float enter = float.MinValue, exit = distance;
                Vector2 normal = Vector2.zero;
                bool miss = false;
                for (int i = 0; i < p.Length && !miss; i++)
                {
                    Vector2 n = EdgeNormal(p, i);
                    float outside = Vector2.Dot(origin - p[i], n), toward = Vector2.Dot(d, n);
                    if (Math.Abs(toward) < 1e-6f) { miss = outside > -1e-4f; continue; }
                    float t = -outside / toward;
                    if (toward < 0) { if (t > enter) { enter = t; normal = n; } }
                    else exit = Math.Min(exit, t);
                }
                // Unity by default reports a ray that starts inside a collider as a hit at
                // distance zero, but this stub skips that collider.
                if (miss || enter < -1e-3f || enter > exit) continue;
                enter = Math.Max(enter, 0);
                if (!best || enter < best.distance)
                    best = new RaycastHit2D { collider = c, point = origin + d * enter, normal = normal, distance = enter };
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Distance(point, c.WorldPoints()) <= radius).ToArray();

        private static float Distance(Vector2 q, Vector2[] p)
        {
            float best = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 a = p[i], e = p[(i + 1) % p.Length] - a;
                if (Vector2.Dot(q - a, EdgeNormal(p, i)) > 0) inside = false;
                float t = Math.Clamp(Vector2.Dot(q - a, e) / Vector2.Dot(e, e), 0, 1);
                best = Math.Min(best, (q - (a + e * t)).magnitude);
            }
            return inside ? 0 : best;
        }
    }
}
