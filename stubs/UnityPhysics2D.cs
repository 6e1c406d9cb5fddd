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
        /// <summary>
        /// Force mode adds force times the fixed step with no mass, as if every body weighed 1,
        /// while Unity divides by the body's mass.
        /// </summary>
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

        // A collider as this step sees it: its body, centre and extent.
        struct Shape
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Vector2 center, half;
            public float radius;
            public bool dynamic => body != null && body.dynamic;
        }

        internal static void Step(float dt)
        {
            var live = UnityHost.objects.Where(o => o.activeInHierarchy).ToList();
            // Only dynamic bodies move here, whereas Unity also moves kinematic bodies by their
            // velocity.
            foreach (var rb in live.SelectMany(o => o.components.OfType<Rigidbody2D>()).Where(b => b.dynamic))
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.rotation.eulerAngles.z += rb.angularVelocity * dt;
            }
            var shapes = live.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).Select(c => MakeShape(c)).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < shapes.Length; i++)
                for (int j = i + 1; j < shapes.Length; j++)
                {
                    ref var a = ref shapes[i];
                    ref var b = ref shapes[j];
                    if (Math.Abs(a.center.x - b.center.x) > a.half.x + b.half.x + 0.01f || Math.Abs(a.center.y - b.center.y) > a.half.y + b.half.y + 0.01f) continue;
                    if (a.collider.gameObject == b.collider.gameObject || ignored.Contains((a.collider.gameObject.layer, b.collider.gameObject.layer))) continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (trigger ? a.body == null && b.body == null : !(a.dynamic || b.dynamic)) continue;
                    if (!Overlap(a, b, out var normal, out var depth)) continue;
                    now.Add((a.collider, b.collider));
                    if (!trigger) Bounce(a.dynamic ? a.body : null, b.dynamic ? b.body : null, normal, depth);
                    if (!contacts.Contains((a.collider, b.collider))) entered.Add((a.collider, b.collider, trigger));
                }
            // Only entry is reported, and staying in contact or separating sends nothing, whereas
            // Unity also sends the Stay and Exit trigger and collision messages.
            contacts = now;
            foreach (var (a, b, trigger) in entered)
            {
                Send(a, b, trigger);
                Send(b, a, trigger);
            }
        }

        static Shape MakeShape(Collider2D c)
        {
            var s = c.transform.lossyScale;
            var shape = new Shape { collider = c, body = c.body, center = c.transform.position };
            if (c is CircleCollider2D circle)
            {
                shape.radius = circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                shape.half = new Vector2(shape.radius, shape.radius);
            }
            else shape.half = new Vector2(Math.Abs(((BoxCollider2D)c).size.x * s.x) / 2, Math.Abs(((BoxCollider2D)c).size.y * s.y) / 2);
            return shape;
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
            // Bounces fully elastically, treating both dynamic bodies as equal in mass and with no
            // friction, while Unity's default 2D material has zero bounciness and uses each body's
            // own mass.
            float share = ra != null && rb != null ? 0.5f : 1f;
            if (depth > 0)
            {
                if (ra != null) ra.transform.position += (Vector3)(n * depth * share);
                if (rb != null) rb.transform.position -= (Vector3)(n * depth * share);
            }
            float approach = Vector2.Dot((ra != null ? ra.velocity : Vector2.zero) - (rb != null ? rb.velocity : Vector2.zero), n);
            if (approach >= 0) return;
            if (ra != null) ra.velocity -= n * approach * (2 * share);
            if (rb != null) rb.velocity += n * approach * (2 * share);
        }

        static bool Overlap(in Shape a, in Shape b, out Vector2 normal, out float depth)
        {
            bool circleA = a.collider is CircleCollider2D, circleB = b.collider is CircleCollider2D;
            if (!circleA && circleB)
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            normal = new Vector2(0, 1);
            if (circleA && circleB)
            {
                var d = a.center - b.center;
                depth = a.radius + b.radius - d.magnitude;
                if (d.magnitude > 1e-5f) normal = d.normalized;
                return depth >= -1e-3f;
            }
            if (circleA)
            {
                var closest = new Vector2(Math.Clamp(a.center.x, b.center.x - b.half.x, b.center.x + b.half.x), Math.Clamp(a.center.y, b.center.y - b.half.y, b.center.y + b.half.y));
                var d = a.center - closest;
                if (d.magnitude > 1e-5f)
                {
                    normal = d.normalized;
                    depth = a.radius - d.magnitude;
                    return depth >= -1e-3f;
                }
                return BoxOverlap(a.center, Vector2.zero, b.center, b.half, out normal, out depth, a.radius);
            }
            return BoxOverlap(a.center, a.half, b.center, b.half, out normal, out depth, 0);
        }

        static bool BoxOverlap(Vector2 pa, Vector2 ha, Vector2 pb, Vector2 hb, out Vector2 normal, out float depth, float extra)
        {
            var d = pa - pb;
            float ox = ha.x + hb.x + extra - Math.Abs(d.x), oy = ha.y + hb.y + extra - Math.Abs(d.y);
            normal = ox < oy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            depth = Math.Min(ox, oy);
            return ox >= -1e-3f && oy >= -1e-3f;
        }
    }
}
