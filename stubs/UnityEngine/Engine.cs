// Stand-in for the Unity player loop (engine, not rebuilt): the loaded scene, the lifecycle messages in creation order,
// frames of 1/60 s with fixed steps, coroutines, animators, Instantiate's copy, SendMessage and host-delivered contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static bool loading;
        static float fixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Clear()
        {
            foreach (Component c in components.ToArray()) if (c.gameObject.activeInHierarchy) Disable(c);
            objects.Clear();
            components.Clear();
            loading = false;
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
        }

        public static void BeginLoad() => loading = true;

        // Awake and OnEnable for every object the scene holds, in creation order, as a scene file loads.
        public static void EndLoad()
        {
            loading = false;
            // Creation order is this stub's own rule, while Unity gives no fixed Awake order
            // between objects of a loaded scene.
            foreach (Component c in components.ToArray())
                if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !Application.quitRequested; i++) Frame();
        }

        public static void Frame()
        {
            // Every frame lasts exactly FrameTime here, while Unity measures real frame time and
            // caps deltaTime at Time.maximumDeltaTime.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                foreach (Rigidbody rb in Live<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Broadcast("Update");
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    co.Step();
                    if (co.done) mb.coroutines.Remove(co);
                }
            foreach (Animator a in Live<Animator>()) if (a.isActiveAndEnabled) a.Step();
            Broadcast("LateUpdate");
            // OnGUI runs once per frame here, while Unity calls it once per GUI event, with at
            // least a layout and a repaint pass each frame.
            Broadcast("OnGUI");
            Input.EndFrame();
        }

        static IEnumerable<T> Live<T>() => components.OfType<T>().ToArray().Where(c => (c as Component).gameObject.activeInHierarchy);

        static void RunStarts()
        {
            while (true)
            {
                var pending = components.Where(c => c is Behaviour b && !c.started && c.awoken && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) return;
                foreach (Component c in pending)
                {
                    if (c.started || !((Behaviour)c).isActiveAndEnabled) continue;
                    c.started = true;
                    Invoke(c, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is Behaviour b && c.started && b.isActiveAndEnabled) Invoke(c, message);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static bool Invoke(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg == null && ps[0].HasDefaultValue) arg = ps[0].DefaultValue;
                object result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException);
            }
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) received |= Invoke(c, name, arg);
            if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Subtree(t.gameObject)));

        internal static void Awaken(Component c)
        {
            if (loading) return;
            if (!c.awoken) { c.awoken = true; Invoke(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.enabledCalled && c.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Invoke(c, "OnEnable");
            }
        }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject g in Subtree(root).ToArray())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Awaken(c);
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Invoke(c, "OnDisable"); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // After an activity change under root: Awake/OnEnable for what became active, OnDisable (and its coroutines
        // stopped) for what became inactive.
        internal static void Refresh(GameObject root, List<GameObject> before)
        {
            if (loading) return;
            foreach (GameObject g in Subtree(root).ToArray())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (!was && now) foreach (Component c in g.components.ToArray()) Awaken(c);
                if (was && !now) foreach (Component c in g.components.ToArray()) Disable(c);
            }
        }

        internal static void SetEnabledState(Behaviour b)
        {
            if (b.enabled) Awaken(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Invoke(b, "OnDisable"); }
        }

        internal static void DestroyObject(GameObject go)
        {
            foreach (GameObject g in Subtree(go).ToArray())
            {
                if (g.activeInHierarchy) foreach (Component c in g.components) Disable(c);
                g.destroyed = true;
                objects.Remove(g);
                // No OnDestroy message is sent here, while Unity sends OnDestroy to the awakened
                // scripts of a destroyed object after OnDisable.
                foreach (Component c in g.components) { c.destroyed = true; components.Remove(c); }
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        // Instantiate's copy: the hierarchy, then every component's fields, with references into the copied
        // hierarchy pointed at the copies.
        internal static GameObject Copy(GameObject root, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(root, parent, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            loading = wasLoading;
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent);
            Transform from = src.transform, to = g.transform;
            to.localPosition = from.localPosition;
            to.localEulerAngles = from.localEulerAngles;
            to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.sizeDelta = rf.sizeDelta; rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax;
                rt.offsetMin = rf.offsetMin; rt.offsetMax = rf.offsetMax;
            }
            foreach (Component c in src.components.Where(c => !(c is Transform)))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from.children.ToArray()) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied here, private and non-serialized ones included, and
            // only Object references and Object arrays are remapped, so other reference fields
            // such as lists stay shared, while Unity's Instantiate copies only serialized fields
            // and gives the copy its own serialized lists and class instances.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // Host-delivered contacts: each side gets the message with a Collision or Collider made from the other.
        public static void Collide(GameObject a, GameObject b)
        {
            Send(a, "OnCollisionEnter", new Collision(a, b), false);
            Send(b, "OnCollisionEnter", new Collision(b, a), false);
        }

        public static void TriggerEnter(GameObject a, GameObject b) => Trigger("OnTriggerEnter", a, b);
        public static void TriggerExit(GameObject a, GameObject b) => Trigger("OnTriggerExit", a, b);

        static void Trigger(string message, GameObject a, GameObject b)
        {
            Send(a, message, Collider.Of(b), false);
            Send(b, message, Collider.Of(a), false);
        }
    }
}
