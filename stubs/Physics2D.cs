// Stand-in for the Unity engine's 2D physics (Rigidbody2D, Collider2D, Physics2D): a plain step
// with gravity, axis-aligned boxes, trigger messages and the circle query. A moving body's solid
// boxes stop against the solid boxes that have no body (the level's ground and walls); two moving
// bodies pass through each other.
// Only the members that the game's scripts and the example host use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePosition = 3, FreezeRotation = 4 }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public float gravityScale = 1, mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        internal Vector2 min => (Vector2)center - (Vector2)extents;
        internal Vector2 max => (Vector2)center + (Vector2)extents;
    }

    /// <summary>An axis-aligned box of size around offset, scaled with its object.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1), offset;

        public Bounds bounds => new Bounds
        {
            center = transform.TransformPoint(offset),
            extents = new Vector2(size.x * transform.scale.x / 2, size.y * transform.scale.y / 2),
        };

        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();
        internal bool works => enabled && gameObject.activeInHierarchy && Engine.InScene(gameObject) && (body == null || body.simulated);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.works).ToList();

        // Boxes that only touch (within rounding) do not overlap, so a body resting on a solid stays on it.
        const float Skin = 1e-4f;
        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x + Skin < b.max.x && b.min.x + Skin < a.max.x && a.min.y + Skin < b.max.y && b.min.y + Skin < a.max.y;

        /// <summary>An enabled collider on one of the layers in layerMask that touches the circle, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders().FirstOrDefault(c =>
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
                Bounds b = c.bounds;
                float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x), dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            });
        }

        static bool Pair(Collider2D a, Collider2D b) =>
            a.works && b.works && (a.isTrigger || b.isTrigger) && a.body != b.body
            && (a.body != null && a.body.simulated || b.body != null && b.body.simulated);

        /// <summary>Moves each simulated body by its velocity, pushes solid bodies back out of solid colliders, then sends OnTriggerEnter2D.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            var statics = colliders.Where(c => !c.isTrigger && c.body == null).ToList();
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().Where(b => b.simulated).ToList())
            {
                if ((body.constraints & RigidbodyConstraints2D.FreezePosition) != 0)
                {
                    body.velocity = Vector2.zero;
                    continue;
                }
                body.velocity += gravity * (body.gravityScale * dt);
                var own = colliders.Where(c => !c.isTrigger && c.body == body).ToList();
                Move(body, new Vector2(body.velocity.x * dt, 0), own, statics);
                Move(body, new Vector2(0, body.velocity.y * dt), own, statics);
            }

            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Pair(colliders[i], colliders[j]) && Overlap(colliders[i].bounds, colliders[j].bounds))
                        now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Enter(a, b);
                Enter(b, a);
            }
            touching = new HashSet<(Collider2D, Collider2D)>(now);
        }

        // Checked again before each call, so what an earlier call disabled or made solid counts at once.
        static void Enter(Collider2D self, Collider2D other)
        {
            if (!Pair(self, other)) return;
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, "OnTriggerEnter2D", other);
        }

        static void Move(Rigidbody2D body, Vector2 delta, List<Collider2D> own, List<Collider2D> statics)
        {
            if (delta.x == 0 && delta.y == 0) return;
            body.transform.position += (Vector3)delta;
            foreach (Collider2D m in own)
            {
                foreach (Collider2D s in statics)
                {
                    Bounds mb = m.bounds, sb = s.bounds;
                    if (!Overlap(mb, sb)) continue;
                    if (delta.x != 0)
                    {
                        body.transform.position += new Vector3(delta.x > 0 ? sb.min.x - mb.max.x : sb.max.x - mb.min.x, 0);
                        body.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position += new Vector3(0, delta.y > 0 ? sb.min.y - mb.max.y : sb.max.y - mb.min.y);
                        // Standing on a solid stops the sliding too (full friction).
                        body.velocity = delta.y > 0 ? new Vector2(body.velocity.x, 0) : Vector2.zero;
                    }
                }
            }
        }
    }
}
