// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D, circle and box colliders, triggers and the layer
// collision matrix. After each fixed step: dynamic bodies move, new overlaps send OnTriggerEnter2D /
// OnCollisionEnter2D once a contact to both objects; a dynamic body's collision bounces elastically first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        internal bool dynamic => bodyType == RigidbodyType2D.Dynamic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D body => GetComponent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var pair in new[] { (layer1, layer2), (layer2, layer1) })
                if (ignore) ignored.Add(pair); else ignored.Remove(pair);
        }

        internal static void Reset() { ignored.Clear(); contacts.Clear(); }

        internal static void Step(float dt)
        {
            var live = UnityHost.objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var rb in live.SelectMany(o => o.components.OfType<Rigidbody2D>()).Where(b => b.dynamic))
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.rotation.eulerAngles.z += rb.angularVelocity * dt;
            }
            var colliders = live.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    Rigidbody2D ra = a.body, rb = b.body;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null : !(ra != null && ra.dynamic || rb != null && rb.dynamic)) continue;
                    if (!Overlap(a, b, out var normal, out var depth)) continue;
                    now.Add((a, b));
                    if (!trigger) Bounce(ra, rb, normal, depth);
                    if (!contacts.Contains((a, b))) entered.Add((a, b, trigger));
                }
            contacts = now;
            foreach (var (a, b, trigger) in entered)
            {
                Send(a, b, trigger);
                Send(b, a, trigger);
            }
        }

        static void Send(Collider2D self, Collider2D other, bool trigger)
        {
            if (!self.gameObject.activeInHierarchy) return;
            if (trigger) self.gameObject.SendMessage("OnTriggerEnter2D", other);
            else self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject, collider = other });
        }

        // Elastic bounce of the dynamic side(s) along the normal (which points from b to a), after pushing them apart.
        static void Bounce(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float depth)
        {
            bool da = ra != null && ra.dynamic, db = rb != null && rb.dynamic;
            float share = da && db ? 0.5f : 1f;
            if (depth > 0)
            {
                if (da) ra.transform.position += (Vector3)(n * depth * share);
                if (db) rb.transform.position -= (Vector3)(n * depth * share);
            }
            float approach = Vector2.Dot((da ? ra.velocity : Vector2.zero) - (db ? rb.velocity : Vector2.zero), n);
            if (approach >= 0) return;
            if (da) ra.velocity -= n * approach * (2 * share);
            if (db) rb.velocity += n * approach * (2 * share);
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            Vector2 pa = a.transform.position, pb = b.transform.position;
            normal = new Vector2(0, 1);
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = pa - pb;
                depth = Radius(ca) + Radius(cb) - d.magnitude;
                if (d.magnitude > 1e-5f) normal = d.normalized;
                return depth >= -1e-3f;
            }
            var hb = HalfSize(b);
            if (a is CircleCollider2D circle)
            {
                var closest = new Vector2(Math.Clamp(pa.x, pb.x - hb.x, pb.x + hb.x), Math.Clamp(pa.y, pb.y - hb.y, pb.y + hb.y));
                var d = pa - closest;
                if (d.magnitude > 1e-5f)
                {
                    normal = d.normalized;
                    depth = Radius(circle) - d.magnitude;
                    return depth >= -1e-3f;
                }
                return BoxOverlap(pa, Vector2.zero, pb, hb, out normal, out depth, Radius(circle));
            }
            return BoxOverlap(pa, HalfSize(a), pb, hb, out normal, out depth, 0);
        }

        static bool BoxOverlap(Vector2 pa, Vector2 ha, Vector2 pb, Vector2 hb, out Vector2 normal, out float depth, float extra)
        {
            var d = pa - pb;
            float ox = ha.x + hb.x + extra - Math.Abs(d.x), oy = ha.y + hb.y + extra - Math.Abs(d.y);
            normal = ox < oy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            depth = Math.Min(ox, oy);
            return ox >= -1e-3f && oy >= -1e-3f;
        }

        static float Radius(CircleCollider2D c)
        {
            var s = c.transform.lossyScale;
            return c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        static Vector2 HalfSize(Collider2D c)
        {
            var s = c.transform.lossyScale;
            var size = ((BoxCollider2D)c).size;
            return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
        }
    }
}
