// Stand-in for Unity's UnityEngine.GameObject (the engine is not available here): hierarchy, components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate;
        internal bool dormant;
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.owner = this;
            components.Add(t);
            all.Add(this);
        }

        internal static IEnumerable<GameObject> All => all.Where(g => !g.IsTemplate).ToArray();

        internal bool IsTemplate
        {
            get
            {
                var t = transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return t.gameObject.isTemplate;
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed || isTemplate || dormant)
                {
                    return false;
                }
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Refresh();
        }

        /// <summary>
        /// Matches the whole name only, unlike Unity, which also accepts a hierarchy path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name)
        {
            return All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            Serializer.ApplyDefaults(component);
            components.Add(component);
            if (component is MonoBehaviour mb)
            {
                Host.behaviours.Add(mb);
            }
            if (component is Behaviour b)
            {
                RefreshComponent(b);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = FindMessage(mb.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            // Throws when no behaviour has the method, whereas Unity only logs an error for a
            // message with no receiver.
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void Message(string methodName, object value)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed)
                {
                    continue;
                }
                var method = FindMessage(mb.GetType(), methodName, value);
                if (method != null)
                {
                    Host.Invoke(mb, method, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }

        private static MethodInfo FindMessage(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal void Refresh()
        {
            foreach (var c in components.OfType<Behaviour>().ToArray())
            {
                RefreshComponent(c);
            }
            if (!activeInHierarchy)
            {
                Host.StopCoroutines(this);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal void RefreshComponent(Behaviour b)
        {
            if (b.destroyed || !components.Contains(b))
            {
                return;
            }
            var activeNow = activeInHierarchy;
            if (activeNow && !b.awoken)
            {
                b.awoken = true;
                Host.Call(b, "Awake");
            }
            var shouldBeLive = activeNow && b.enabled && !b.destroyed;
            if (shouldBeLive && !b.live)
            {
                b.live = true;
                Host.Call(b, "OnEnable");
            }
            else if (!shouldBeLive && b.live)
            {
                b.live = false;
                Host.Call(b, "OnDisable");
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Host.Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Host.Call(b, "OnDestroy");
                }
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (var t in transform.children.ToArray())
            {
                t.gameObject.DestroyNow();
            }
            foreach (var b in components.OfType<Behaviour>().ToArray())
            {
                if (b.live)
                {
                    b.live = false;
                    Host.Call(b, "OnDisable");
                }
            }
            foreach (var b in components.OfType<Behaviour>().ToArray())
            {
                if (b.awoken)
                {
                    Host.Call(b, "OnDestroy");
                }
            }
            destroyed = true;
            foreach (var c in components)
            {
                c.destroyed = true;
            }
            Host.StopCoroutines(this);
            transform.Detach();
            all.Remove(this);
        }
    }
}
