// Stand-in for Unity's UnityEngine.Physics2D queries and contact messages (engine host not available here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }

    public class Collision2D
    {
        internal ContactPoint2D[] contacts;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public static class Physics2D
    {
        public const int AllLayers = ~0;

        static readonly int[] ignored = new int[32];
        static Dictionary<Pair, bool> pairs = new Dictionary<Pair, bool>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();

        static Physics2D()
        {
            Host.PhysicsStep += Step;
            Host.Resetting += () =>
            {
                pairs.Clear();
                colliders.Clear();
                Array.Clear(ignored);
            };
        }

        internal static void Hook()
        {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                ignored[layer1] |= 1 << layer2;
                ignored[layer2] |= 1 << layer1;
            }
            else
            {
                ignored[layer1] &= ~(1 << layer2);
                ignored[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignored[layer1] & (1 << layer2)) != 0;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = Cast(origin, 0f, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            return Cast(origin, radius, direction, distance, layerMask);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
        {
            return Overlap(new Shape2D(point, Vector2.zero, radius), layerMask);
        }

        /// <summary>
        /// The angle argument is ignored, so the box is always axis-aligned, whereas Unity rotates
        /// the box by that angle.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return Overlap(new Shape2D(point, size * 0.5f, 0f), layerMask);
        }

        static List<Collider2D> Live(int layerMask)
        {
            colliders.RemoveAll(c => c.destroyed);
            var list = new List<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D body = Body(c);
                if (body == null || body.simulated)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        static Rigidbody2D Body(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                foreach (Component k in t.gameObject.components)
                {
                    if (k is Rigidbody2D body)
                    {
                        return body;
                    }
                }
            }
            return null;
        }

        static Collider2D[] Overlap(Shape2D shape, int layerMask)
        {
            return Live(layerMask).FindAll(c => Shape2D.Gap(shape, c.Shape()) <= 0f).ToArray();
        }

        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live(layerMask))
            {
                Shape2D s = c.Shape();
                s.r += radius;
                if (!s.Sweep(origin, d, distance, out float t))
                {
                    continue;
                }
                Vector2 at = origin + d * t;
                Vector2 n = t > 0f ? s.Normal(at) : -d;
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    point = t > 0f ? at - n * radius : origin,
                    normal = n,
                    distance = t
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// Each step moves bodies by velocity alone, with no gravity, forces or separation of
        /// overlapping colliders as Unity's 2D physics applies. Kinematic bodies stay put here,
        /// although in Unity a kinematic Rigidbody2D still moves by its velocity.
        /// </summary>
        static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.simulated && !body.isKinematic)
                {
                    body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
                }
            }
            List<Collider2D> live = Live(AllLayers);
            List<Rigidbody2D> bodies = live.ConvertAll(Body);
            List<Shape2D> shapes = live.ConvertAll(c => c.Shape());
            var moving = new List<int>();
            for (int i = 0; i < live.Count; i++)
            {
                if (bodies[i] != null)
                {
                    moving.Add(i);
                }
            }
            var now = new Dictionary<Pair, bool>();
            var sends = new List<Action>();
            for (int i = 0; i < live.Count; i++)
            {
                int start = moving.BinarySearch(i + 1);
                start = start < 0 ? ~start : start;
                int count = bodies[i] != null ? live.Count - i - 1 : moving.Count - start;
                for (int k = 0; k < count; k++)
                {
                    int j = bodies[i] != null ? i + 1 + k : moving[start + k];
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb)
                        || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
                    {
                        continue;
                    }
                    Shape2D sa = shapes[i], sb = shapes[j];
                    if (Shape2D.Gap(sa, sb) > 0f)
                    {
                        continue;
                    }
                    var key = new Pair(a, b);
                    bool known = pairs.TryGetValue(key, out bool trigger);
                    now[key] = trigger = known ? trigger : a.isTrigger || b.isTrigger;
                    if (trigger)
                    {
                        string message = known ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        sends.Add(() => Trigger(a, b, message));
                    }
                    else if (!known)
                    {
                        Vector2 point = Shape2D.Contact(sa, sb);
                        sends.Add(() => Send(a, "OnCollisionEnter2D", Hit(b, rb, point)));
                        sends.Add(() => Send(b, "OnCollisionEnter2D", Hit(a, ra, point)));
                    }
                }
            }
            foreach (KeyValuePair<Pair, bool> old in pairs)
            {
                if (old.Value && !now.ContainsKey(old.Key))
                {
                    sends.Add(() => Trigger(old.Key.a, old.Key.b, "OnTriggerExit2D"));
                }
            }
            pairs = now;
            sends.ForEach(send => send());
        }

        static Collision2D Hit(Collider2D other, Rigidbody2D otherBody, Vector2 point)
        {
            return new Collision2D
            {
                gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                contacts = new[] { new ContactPoint2D { point = point } }
            };
        }

        static void Trigger(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider2D own, string message, object arg)
        {
            if (own == null)
            {
                return;
            }
            GameObject go = own.gameObject;
            Rigidbody2D body = own.attachedRigidbody;
            go.Message(message, arg);
            if (body != null && body.gameObject != go)
            {
                body.gameObject.Message(message, arg);
            }
        }

        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a;
            public readonly Collider2D b;

            public Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object obj) => obj is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }
    }
}
