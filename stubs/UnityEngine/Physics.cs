// Stand-in for Unity's 2D physics, kept plain: axis-aligned boxes without rotation, gravity and
// velocity, dynamic bodies pushed out of static and kinematic colliders along the axis of least
// overlap (dynamic bodies pass through each other), collision and trigger messages, layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public sealed class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();

        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool simulated = true;

        Rigidbody2D()
        {
            all.Add(this);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Force mode changes velocity at once, scaled by the fixed step; in Unity a force is
            // stored and only applied during the next physics step.
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal Collider2D()
        {
            all.Add(this);
        }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal bool Simulated
        {
            get
            {
                var body = attachedRigidbody;
                return live && (body == null || body.live && body.simulated);
            }
        }

        internal Vector2 Min { get { return Center - Extents; } }
        internal Vector2 Max { get { return Center + Extents; } }
        Vector2 Center { get { return transform.position + Vector3.Scale(offset, transform.lossyScale); } }

        Vector2 Extents
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) / 2;
            }
        }

        internal float Overlap(Collider2D other, out Vector2 depth)
        {
            depth = new Vector2(Mathf.Min(Max.x, other.Max.x) - Mathf.Max(Min.x, other.Min.x),
                Mathf.Min(Max.y, other.Max.y) - Mathf.Max(Min.y, other.Min.y));
            return depth.x > 0 && depth.y > 0 ? depth.x * depth.y : 0;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    public sealed class Collision2D
    {
        public Vector2 relativeVelocity;
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>
        /// The built-in names, then each new name from 8 in the order first asked for.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer here, whereas Unity returns -1 for a name
            // that has no layer defined.
            if (!names.Contains(layerName))
                names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// Enabled colliders of the mask that touch the circle.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Collider2D.all.Where(c =>
            {
                if (c.destroyed || (layerMask & 1 << c.gameObject.layer) == 0 || !c.Simulated)
                    return false;
                var d = new Vector2(Mathf.Clamp(point.x, c.Min.x, c.Max.x), Mathf.Clamp(point.y, c.Min.y, c.Max.y)) - point;
                return d.x * d.x + d.y * d.y <= radius * radius;
            }).ToArray();
        }

        internal static void Simulate(float dt)
        {
            Collider2D.all.RemoveAll(c => c.destroyed);
            Rigidbody2D.all.RemoveAll(b => b.destroyed);
            var colliders = Collider2D.all.Where(c => c.Simulated).ToList();
            var bodies = Rigidbody2D.all.Where(b => b.live && b.simulated && b.bodyType != RigidbodyType2D.Static).ToList();
            foreach (var body in bodies)
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                    body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            var solids = colliders.Where(c => !c.isTrigger).ToList();
            var walls = solids.Where(c => c.attachedRigidbody == null || c.attachedRigidbody.bodyType != RigidbodyType2D.Dynamic).ToList();
            var newContacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in bodies.Where(b => b.bodyType == RigidbodyType2D.Dynamic))
            {
                var own = solids.Where(c => c.attachedRigidbody == body).ToList();
                // Deepest overlap first, so a body resting across two floor boxes is lifted, not stopped.
                for (int i = 0; i < 8; i++)
                {
                    float best = 0;
                    Collider2D mine = null, wall = null;
                    Vector2 depth = Vector2.zero;
                    foreach (var a in own)
                    {
                        foreach (var b in walls)
                        {
                            float area = a.Overlap(b, out var d);
                            if (area > best)
                            {
                                best = area;
                                mine = a;
                                wall = b;
                                depth = d;
                            }
                        }
                    }
                    if (mine == null)
                        break;
                    var velocity = body.velocity;
                    var push = Vector2.zero;
                    if (depth.x < depth.y)
                    {
                        push.x = mine.Min.x + mine.Max.x < wall.Min.x + wall.Max.x ? -depth.x : depth.x;
                        if (velocity.x * push.x < 0)
                            body.velocity.x = 0;
                    }
                    else
                    {
                        push.y = mine.Min.y + mine.Max.y < wall.Min.y + wall.Max.y ? -depth.y : depth.y;
                        if (velocity.y * push.y < 0)
                            body.velocity.y = 0;
                    }
                    body.transform.position += (Vector3)push;
                    // Only enter messages are sent; Unity also sends OnCollisionStay2D on each
                    // step of contact and OnCollisionExit2D when the contact ends.
                    if (newContacts.Add((mine, wall)) && !contacts.Contains((mine, wall)))
                    {
                        // The relative velocity is the dynamic body's own velocity before the
                        // push, ignoring any motion of the wall's body, which Unity takes into
                        // account.
                        mine.gameObject.SendToAll("OnCollisionEnter2D", new Collision2D { relativeVelocity = velocity, collider = wall });
                        wall.gameObject.SendToAll("OnCollisionEnter2D", new Collision2D { relativeVelocity = -velocity, collider = mine });
                    }
                }
            }
            contacts = newContacts;

            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders.Where(c => c.attachedRigidbody != null).ToList())
            {
                foreach (var b in colliders)
                {
                    var otherBody = b.attachedRigidbody;
                    if (a == b || !(a.isTrigger || b.isTrigger) || otherBody == a.attachedRigidbody || otherBody != null && b.id < a.id)
                        continue;
                    if (a.Overlap(b, out _) > 0)
                        overlapping.Add((a, b));
                }
            }
            // Enter and exit are sent but no OnTriggerStay2D, which Unity sends on every physics
            // step while a trigger overlap lasts.
            foreach (var pair in overlapping.Where(p => !triggers.Contains(p)).ToList())
            {
                pair.Item1.gameObject.SendToAll("OnTriggerEnter2D", pair.Item2);
                pair.Item2.gameObject.SendToAll("OnTriggerEnter2D", pair.Item1);
            }
            foreach (var pair in triggers.Where(p => !overlapping.Contains(p)).ToList())
            {
                if (pair.Item1 != null)
                    pair.Item1.gameObject.SendToAll("OnTriggerExit2D", pair.Item2);
                if (pair.Item2 != null)
                    pair.Item2.gameObject.SendToAll("OnTriggerExit2D", pair.Item1);
            }
            triggers = overlapping;
        }
    }
}
