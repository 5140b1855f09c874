// Stand-in for Unity's 2D physics components Rigidbody2D, Collider2D, BoxCollider2D and CircleCollider2D (engine host not available here).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D()
        {
            Physics2D.Hook();
        }

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;

        /// <summary>
        /// Read-only here and taken straight from the transform, whereas Unity's
        /// Rigidbody2D.position can also be set and reports the body's simulated position.
        /// </summary>
        public Vector2 position => transform.position;

        /// <summary>
        /// Only a setter here, unlike Unity, where rotation can also be read; setting it rewrites
        /// the transform's z Euler angle at once.
        /// </summary>
        public float rotation
        {
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Changes velocity at once and ignores isKinematic, whereas Unity applies Force mode
            // during the next physics step and gives kinematic bodies no response to forces.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        protected Collider2D()
        {
            Physics2D.colliders.Add(this);
        }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal abstract Shape2D Shape();

        /// <summary>
        /// Uses local scale and ignores rotation, so offsets and boxes stay axis-aligned, unlike
        /// Unity, which applies the transform's world scale and rotation.
        /// </summary>
        internal Vector2 Center(out Vector2 scale)
        {
            Vector3 s = transform.localScale;
            scale = new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D Shape()
        {
            Vector2 c = Center(out Vector2 s);
            return new Shape2D(c, size * s * 0.5f, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D Shape()
        {
            Vector2 c = Center(out Vector2 s);
            return new Shape2D(c, Vector2.zero, radius * Math.Max(s.x, s.y));
        }
    }

    internal struct Shape2D
    {
        public Vector2 c;
        public Vector2 h;
        public float r;

        public Shape2D(Vector2 c, Vector2 h, float r)
        {
            this.c = c;
            this.h = h;
            this.r = r;
        }

        public Vector2 Closest(Vector2 p) => new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));

        public Vector2 Normal(Vector2 p)
        {
            Vector2 d = p - Closest(p);
            if (d.sqrMagnitude > 1e-10f)
            {
                return d.normalized;
            }
            float px = p.x - c.x, py = p.y - c.y;
            return Math.Abs(px) - h.x >= Math.Abs(py) - h.y ? new Vector2(Mathf.Sign(px), 0f) : new Vector2(0f, Mathf.Sign(py));
        }

        public static float Gap(Shape2D a, Shape2D b)
        {
            float gx = Math.Max(0f, Math.Abs(a.c.x - b.c.x) - a.h.x - b.h.x);
            float gy = Math.Max(0f, Math.Abs(a.c.y - b.c.y) - a.h.y - b.h.y);
            return MathF.Sqrt(gx * gx + gy * gy) - a.r - b.r;
        }

        public bool Sweep(Vector2 o, Vector2 d, float max, out float t)
        {
            t = 0f;
            if ((o - Closest(o)).sqrMagnitude <= r * r)
            {
                return true;
            }
            float lo = 0f, hi = max;
            if (d.sqrMagnitude == 0f || !Slab(o.x - c.x, d.x, h.x + r, ref lo, ref hi) || !Slab(o.y - c.y, d.y, h.y + r, ref lo, ref hi))
            {
                return false;
            }
            t = lo;
            Vector2 p = o + d * t - c;
            if (r > 0f && Math.Abs(p.x) > h.x && Math.Abs(p.y) > h.y)
            {
                Vector2 m = o - (c + new Vector2(Mathf.Sign(p.x) * h.x, Mathf.Sign(p.y) * h.y));
                float b = Vector2.Dot(m, d), disc = b * b - m.sqrMagnitude + r * r;
                if (disc < 0f)
                {
                    return false;
                }
                t = -b - MathF.Sqrt(disc);
                return t >= 0f && t <= max;
            }
            return true;
        }

        static bool Slab(float o, float d, float ext, ref float lo, ref float hi)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return Math.Abs(o) <= ext;
            }
            float t1 = (-ext - o) / d, t2 = (ext - o) / d;
            lo = Math.Max(lo, Math.Min(t1, t2));
            hi = Math.Min(hi, Math.Max(t1, t2));
            return lo <= hi;
        }

        public static Vector2 Contact(Shape2D a, Shape2D b)
        {
            Vector2 normal;
            Near(a.c.x, a.h.x, b.c.x, b.h.x, out float ax, out float bx);
            Near(a.c.y, a.h.y, b.c.y, b.h.y, out float ay, out float by);
            Vector2 pa = new Vector2(ax, ay), pb = new Vector2(bx, by);
            if ((pa - pb).sqrMagnitude > 1e-10f)
            {
                normal = (pa - pb).normalized;
            }
            else
            {
                float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
                bool alongX = a.h.x + b.h.x - Math.Abs(dx) < a.h.y + b.h.y - Math.Abs(dy);
                normal = alongX ? new Vector2(Mathf.Sign(dx), 0f) : new Vector2(0f, Mathf.Sign(dy));
            }
            return (pa - normal * a.r + pb + normal * b.r) * 0.5f;
        }

        static void Near(float ca, float ha, float cb, float hb, out float pa, out float pb)
        {
            float lo = Math.Max(ca - ha, cb - hb), hi = Math.Min(ca + ha, cb + hb);
            if (lo <= hi)
            {
                pa = pb = (lo + hi) * 0.5f;
            }
            else if (ca < cb)
            {
                pa = ca + ha;
                pb = cb - hb;
            }
            else
            {
                pa = ca - ha;
                pb = cb + hb;
            }
        }
    }
}
