// The stand-in Unity's frame loop (Unity engine, not rebuilt): scene loading, Awake/OnEnable/Start/Update in
// [DefaultExecutionOrder] order, coroutines, end-of-frame destroys and game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        private static bool loading;
        private static bool loadRequested;

        /// <summary>The scene's root objects, in creation order.</summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>Exceptions thrown by the game's code and logged, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Raised once a frame after every Update and coroutine step (DOTween plays here).</summary>
        public static event Action LateTick;

        /// <summary>Raised before a scene's objects are destroyed.</summary>
        public static event Action SceneUnloading;

        /// <summary>Builds the scene; set by the start, used again by SceneManager.LoadScene.</summary>
        public static Action SceneBuilder;

        public static string SceneName = "Game";

        internal static void AddRoot(GameObject go)
        {
            if (!Roots.Contains(go)) Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => Roots.Remove(go);

        internal static void Register(Component c) => components.Add(c);

        internal static void Unregister(Component c) => components.Remove(c);

        internal static void RequestLoad() => loadRequested = true;

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        private static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message such as Awake or OnMouseUpAsButton on an object, logging what it throws.</summary>
        public static void Send(Object target, string name)
        {
            var method = Message(target.GetType(), name);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static int Order(Component c)
        {
            var type = c.GetType();
            if (!orders.TryGetValue(type, out int order))
            {
                var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                orders[type] = order = attr?.order ?? 0;
            }
            return order;
        }

        /// <summary>Awake then OnEnable, in execution order, for components that became active.</summary>
        internal static void Awaken(List<Component> list)
        {
            if (loading) return;
            foreach (var c in list.OrderBy(Order).ToList())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
            }
        }

        private static void Walk(GameObject go, List<Component> into, bool self = false)
        {
            if (!go.activeSelf && !self) return;
            into.AddRange(go.components);
            foreach (Transform child in go.transform) Walk(child.gameObject, into);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            var list = new List<Component>();
            Walk(go, list, true);
            if (nowActive)
            {
                Awaken(list);
                return;
            }
            foreach (var c in list)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c is Behaviour b && b.enabled && c.awoken && !c.destroyed) Send(c, "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
            {
                if (co.owner == (object)owner) co.Stop();
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj)) pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var list = new List<Component>();
                Collect(go, list);
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (var c in list)
                {
                    if (c.awoken) Send(c, "OnDestroy");
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else RemoveRoot(go);
                foreach (var c in list)
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                    components.Remove(c);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform takes its whole GameObject with it here, where Unity
                // refuses with an error and destroys nothing.
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (Transform child in go.transform) Collect(child.gameObject, into);
        }

        /// <summary>Destroys the current scene and builds it again with SceneBuilder.</summary>
        public static void LoadScene()
        {
            loadRequested = false;
            SceneUnloading?.Invoke();
            foreach (var root in Roots.ToList()) DestroyNow(root);
            coroutines.Clear();
            pendingDestroy.Clear();
            started.Clear();
            Time.levelLoadTime = Time.time;
            loading = true;
            try
            {
                SceneBuilder?.Invoke();
            }
            finally
            {
                loading = false;
            }
            var list = new List<Component>();
            foreach (var root in Roots.ToList()) Walk(root, list);
            Awaken(list);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, tweens, then end-of-frame destroys.</summary>
        public static void Frame()
        {
            // No FixedUpdate or physics step runs in a frame here, unlike Unity, which calls
            // FixedUpdate on its own fixed timestep.
            var behaviours = components.OfType<Behaviour>().OrderBy(Order).ToList();
            foreach (var b in behaviours)
            {
                if (b.isActiveAndEnabled && started.Add(b)) Send(b, "Start");
            }
            foreach (var b in behaviours)
            {
                if (b.isActiveAndEnabled && started.Contains(b)) Send(b, "Update");
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.Ready()) co.Step();
            }
            coroutines.RemoveAll(co => co.done);
            foreach (var b in behaviours)
            {
                if (b.isActiveAndEnabled && started.Contains(b)) Send(b, "LateUpdate");
            }
            try
            {
                LateTick?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            Input.EndFrame();
            foreach (var (obj, time) in pendingDestroy.ToList())
            {
                if (time > Time.time) continue;
                pendingDestroy.Remove((obj, time));
                DestroyNow(obj);
            }
            started.RemoveWhere(b => b.destroyed);
            // Game time grows by the fixed Time.Step every frame, where Unity adds the real length
            // of each frame.
            Time.time += Time.Step;
            Time.frameCount++;
            if (loadRequested) LoadScene();
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.Step));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>OnApplicationQuit on every behaviour, as when the player quits.</summary>
        public static void Quit()
        {
            // Nothing is disabled or destroyed afterwards, where Unity follows OnApplicationQuit
            // with OnDisable and OnDestroy as the player shuts down.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Send(b, "OnApplicationQuit");
        }
    }
}
