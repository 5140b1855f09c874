// Stand-in for the Unity player loop (the engine is not available here): the host runs frames, coroutines and destroys through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool endOfFrame;

        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static event Action FrameStarting;
        internal static event Action PhysicsStep;
        internal static event Action AfterUpdate;
        internal static event Action FrameEnded;
        internal static event Action Resetting;

        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.isTemplate = true;
            return prefab;
        }

        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (var elapsed = 0f; elapsed < seconds - 1e-4f; elapsed += frame)
            {
                RunFrame(frame);
            }
        }

        public static void RunFrame(float seconds)
        {
            FrameStarting?.Invoke();
            Time.Advance(seconds);
            for (var pass = 0; pass < 10; pass++)
            {
                var pending = Live().Where(b => !b.started).ToArray();
                if (pending.Length == 0)
                {
                    break;
                }
                foreach (var b in pending)
                {
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
            Time.fixedAccumulator += Time.deltaTime;
            for (var steps = 0; Time.fixedDeltaTime > 0f && Time.fixedAccumulator >= Time.fixedDeltaTime && steps < 50; steps++)
            {
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                PhysicsStep?.Invoke();
                Time.inFixedStep = false;
                Time.fixedAccumulator -= Time.fixedDeltaTime;
            }
            CallAll("Update");
            RunCoroutines(false);
            AfterUpdate?.Invoke();
            CallAll("LateUpdate");
            endOfFrame = true;
            RunCoroutines(true);
            endOfFrame = false;
            foreach (var obj in destroyQueue.ToArray())
            {
                destroyQueue.Remove(obj);
                Object.DestroyImmediate(obj);
            }
            FrameEnded?.Invoke();
        }

        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray())
            {
                go.DestroyNow();
            }
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            Time.Reset();
            Resetting?.Invoke();
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.isActiveAndEnabled).ToArray();
        }

        private static void CallAll(string message)
        {
            foreach (var b in Live())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, message);
                }
            }
        }

        internal static void Call(Behaviour b, string message)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, message)] = method;
            }
            if (method != null)
            {
                // The return value is dropped, so a Start or other message written as an iterator
                // never runs its body here, whereas Unity runs a Start that returns IEnumerator as
                // a coroutine.
                Invoke(b, method, null);
            }
        }

        internal static void Invoke(Object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner.owner, go)))
            {
                c.done = true;
            }
        }

        private static void RunCoroutines(bool atEndOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed)
                {
                    c.done = true;
                }
                if (c.done || c.atEndOfFrame != atEndOfFrame || (atEndOfFrame ? c.frame > Time.frameCount : c.frame >= Time.frameCount))
                {
                    continue;
                }
                if (c.waitFor != null && !c.waitFor.done || c.until > (c.realtime ? Time.realtimeSinceStartup : Time.time))
                {
                    continue;
                }
                Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            c.waitFor = null;
            c.until = 0f;
            c.atEndOfFrame = false;
            c.realtime = false;
            c.frame = Time.frameCount;
            while (c.stack.Count > 0 && !c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Exceptions.Add(e);
                    Debug.LogError(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.done)
                        {
                            continue;
                        }
                        c.waitFor = other;
                        return;
                    case WaitForSeconds wait:
                        c.until = Time.time + wait.seconds;
                        return;
                    case WaitForSecondsRealtime wait:
                        c.until = Time.realtimeSinceStartup + wait.seconds;
                        c.realtime = true;
                        return;
                    case WaitForEndOfFrame _:
                        c.atEndOfFrame = true;
                        if (endOfFrame)
                        {
                            c.frame = Time.frameCount + 1;
                        }
                        return;
                    default:
                        return;
                }
            }
            c.done = true;
        }
    }

    /// <summary>
    /// Has no YieldInstruction base here, unlike Unity's Coroutine, WaitForSeconds and
    /// WaitForEndOfFrame.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutine waitFor;
        internal float until;
        internal bool realtime;
        internal bool atEndOfFrame;
        internal int frame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Not an enumerator here, unlike Unity, where WaitForSecondsRealtime is a
    /// CustomYieldInstruction; the host's coroutine step handles it as a special case instead.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        private static float scaledDelta;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Advances only by the frame lengths the host passes in, not by the wall clock as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            scaledDelta = seconds * timeScale;
            time += scaledDelta;
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            scaledDelta = 0f;
            fixedDeltaTime = 0.02f;
            fixedAccumulator = 0f;
            timeScale = 1f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
