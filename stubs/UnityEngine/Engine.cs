// Stand-in for Unity's player loop (not a Unity API): the frame loop in game time that the start (host/) and the
// tests drive. Awake/OnEnable on activation, Start before the first Update, FixedUpdate, Update, coroutines, Invoke,
// LateUpdate, end-of-frame destruction and scene loads, as Unity orders them. Nothing is rendered or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_pendingScene;
        static float s_fixedTime;

        /// <summary>The scene loaded last (Single mode).</summary>
        public static string activeScene { get; private set; } = "";

        /// <summary>Raised after a scene was loaded, with its name (the host prints it).</summary>
        public static event Action<string> SceneLoaded;

        class Timer { public MonoBehaviour owner; public string method; public float at; public Action action; }

        /// <summary>Forgets every object, timer and pending load: a new player, for the tests.</summary>
        public static void Reset()
        {
            s_objects.Clear(); s_toDestroy.Clear(); s_timers.Clear(); s_pendingScene = null; s_fixedTime = 0f;
            Time.Reset(); activeScene = ""; SceneLoaded = null;
            Input.Reset(); Resources.Reset();
        }

        /// <summary>Runs frames of dt seconds until the given game time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - dt / 2f;
            while (Time.unscaledTime < end) Frame(dt);
        }

        /// <summary>One frame of dt (unscaled) seconds.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in Live()) if (!b.m_started && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    object r = CallReturn(b, "Start", null, out bool _);
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            s_fixedTime += dt * Time.timeScale;
            while (Time.fixedDeltaTime > 0f && s_fixedTime >= Time.fixedDeltaTime)
            {
                s_fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) Call(b, "Update");
            RunTimers();
            StepCoroutines(false);
            foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            StepCoroutines(true);
            EndOfFrame();
        }

        /// <summary>Ends the frame now: pending destruction and scene loads take effect.</summary>
        public static void EndOfFrame()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] list = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Input.EndFrame();
            if (s_pendingScene == null) return;
            string scene = s_pendingScene;
            s_pendingScene = null;
            // A Single load destroys the root objects not marked to survive loads but creates none
            // of the new scene's objects, unlike Unity, which loads them.
            foreach (GameObject g in s_objects.Where(g => g.transform.parent == null && !g.m_dontDestroy).ToArray()) DestroyNow(g);
            activeScene = scene;
            SceneLoaded?.Invoke(scene);
        }

        internal static void LoadScene(string name, bool additive)
        {
            // An additive load only raises SceneLoaded and adds no objects, while Unity adds the
            // scene's objects to the current ones.
            if (additive) { SceneLoaded?.Invoke(name); return; }
            s_pendingScene = name;
        }

        static List<MonoBehaviour> Live()
        {
            return s_objects.ToArray().Where(g => !g.m_destroyed).SelectMany(g => g.m_components.ToArray()).OfType<MonoBehaviour>()
                .Where(b => !b.m_destroyed).ToList();
        }

        internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed); }

        internal static void Register(GameObject g) { s_objects.Add(g); }

        // ---- activation ----
        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour m && !m.m_awoken)
            {
                m.m_awoken = true;
                Call(m, "Awake");
                if (m.enabled && !m.m_destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
            }
        }

        internal static void Activated(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Behaviour b in g.GetComponentsInChildren<Behaviour>())
            {
                if (b is MonoBehaviour m && !m.m_awoken) Awaken(m);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Enabled(Behaviour b)
        {
            if (b is MonoBehaviour m && !m.m_awoken) Awaken(m); else Call(b, "OnEnable");
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o) { if (!s_toDestroy.Contains(o)) s_toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject g)
            {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.m_components.ToArray()) Detach(c, active);
                foreach (Transform child in g.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                g.m_destroyed = true;
                if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform);
                s_objects.Remove(g);
            }
            else if (o is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses to
                // destroy a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Detach(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        static void Detach(Component c, bool active)
        {
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                s_timers.RemoveAll(t => t.owner == m);
                if (m.m_awoken)
                {
                    if (active && m.enabled) Call(m, "OnDisable");
                    Call(m, "OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component comp)
            {
                GameObject clone = CloneTree(comp.gameObject, parent);
                return clone.m_components[comp.gameObject.m_components.IndexOf(comp)];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(), true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyObject(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map, c.GetType().Assembly == typeof(Engine).Assembly);
            Transform t = clone.transform;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            if (parent == null) { t.localPosition = original.transform.position; t.localRotation = original.transform.rotation; t.localScale = original.transform.lossyScale; }
            Activated(clone);
            return clone;
        }

        static GameObject CopyObject(GameObject original, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name, true);
            g.tag = original.tag; g.layer = original.layer; g.m_activeSelf = original.m_activeSelf;
            g.m_components.Clear();
            map[original] = g;
            foreach (Component c in original.m_components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = g;
                g.m_components.Add(copy);
                map[c] = copy;
            }
            g.m_transform = (Transform)map[original.transform];
            Transform t = g.transform;
            foreach (Transform child in original.transform.m_children)
            {
                GameObject cg = CopyObject(child.gameObject, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return g;
        }

        static readonly string[] s_engineFields = { "m_gameObject", "m_parent", "m_children", "m_destroyed", "m_awoken", "m_started", "m_coroutines" };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (s_engineFields.Contains(f.Name) && f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                    if (f.IsInitOnly) continue;
                    // Public fields are copied whatever their type, and values that are not
                    // Objects, such as plain class instances or dictionaries, are shared by
                    // reference, since Remap returns them unchanged. Unity gives the copy its own
                    // instances of serializable classes and leaves fields it cannot serialize as
                    // the copy's constructor made them.
                    bool serialized = f.IsPublic ? !f.IsNotSerialized : f.GetCustomAttribute<SerializeField>() != null;
                    if (!all && !serialized && f.DeclaringType.Assembly != typeof(Engine).Assembly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- messages ----
        internal static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_methods[(type, name)] = m;
        }

        /// <summary>Calls a message method (Awake, Update, OnTriggerEnter2D ...) if the component has it.</summary>
        public static bool Call(Component c, string name, object arg = null)
        {
            CallReturn(c, name, arg, out bool found);
            return found;
        }

        static object CallReturn(Component c, string name, object arg, out bool found)
        {
            MethodInfo m = Method(c.GetType(), name);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            // An exception from a message method leaves Frame and stops the frame loop, unlike
            // Unity, which logs it and goes on calling the other scripts.
            try { return m.Invoke(c, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // ---- Invoke ----
        internal static void After(float seconds, Action action) { s_timers.Add(new Timer { at = Time.time + seconds, action = action }); }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_timers.Add(new Timer { owner = owner, method = method, at = Time.time + time });
        }

        static void RunTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.at > Time.time || !s_timers.Contains(t)) continue;
                if (t.owner != null && !t.owner.isActiveAndEnabled) { if (t.owner.m_destroyed) s_timers.Remove(t); continue; }
                s_timers.Remove(t);
                if (t.action != null) t.action(); else Call(t.owner, t.method);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in Live())
                foreach (Coroutine c in b.m_coroutines.ToArray())
                {
                    if (!b.gameObject.activeInHierarchy) { c.Stop(); continue; }
                    if (c.endOfFrame == endOfFrame && c.Ready()) c.Step();
                }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        float m_resumeAt;
        internal bool endOfFrame, done;
        Coroutine m_waitFor;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner; root = routine; m_stack.Push(routine);
        }

        internal bool Ready()
        {
            if (m_waitFor != null) return m_waitFor.done;
            return m_frame < Time.frameCount && Time.time >= m_resumeAt;
        }

        internal void Stop() { done = true; owner.m_coroutines.Remove(this); }

        internal void Step()
        {
            m_waitFor = null; endOfFrame = false; m_resumeAt = 0f;
            while (!done && m_stack.Count > 0)
            {
                IEnumerator e = m_stack.Peek();
                if (!e.MoveNext()) { m_stack.Pop(); continue; }
                object y = e.Current;
                m_frame = Time.frameCount;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (y is WaitForSeconds w) m_resumeAt = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { endOfFrame = true; m_frame = -1; }
                else if (y is Coroutine c) m_waitFor = c;
                // Any other yielded value resumes the coroutine on the next frame, while in Unity
                // instructions such as WaitForFixedUpdate wait for their own event.
                return;
            }
            if (!done) Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
