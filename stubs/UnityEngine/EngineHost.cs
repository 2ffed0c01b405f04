// Stand-in for the Unity engine: EngineHost, the one non-Unity class. The host runs frames, resets the
// world, registers scene content and resources, and sets input through it. Also the world's bookkeeping:
// objects, messages, Invoke and coroutine scheduling, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static int touchCount;          // read by Input.touchCount
        public static bool mouseButtonDown;    // Input.GetMouseButtonDown(0) during the next frame only
        public static string lastOpenedURL;    // set by Application.OpenURL
        public static bool quiet;              // silences Debug.Log (warnings and errors still print)
        public static int frameCount;          // frames run since Reset

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static bool holdAwake;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public int frame;
        }

        // Destroys everything (scene, kept objects, assets) without messages and clears all state but persistentDataPath.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            scenes.Clear(); Resources.assets.Clear(); Physics2D.Reset();
            Input.pending.Clear(); Input.held.Clear(); Input.previous.Clear();
            touchCount = 0; mouseButtonDown = false; lastOpenedURL = null; frameCount = 0; holdAwake = false;
            SceneManager.pending = null; SceneManager.active = default; SceneManager.ClearHandlers();
            Time.timeScale = 1f; Time.now = 0; Time.realtimeNow = 0;
            Application.targetFrameRate = -1;
            Screen.width = 1920; Screen.height = 1080;
            EventSystem.current = null; RenderTexture.active = null;
            Random.rng = new System.Random(0);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // A GameObject registered here becomes an asset: it and its children leave the scene.
        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if ((object)go != null) SetAsset(go, true);
            Resources.assets[path] = asset;
        }

        public static GameObject CreatePrefab(string path)
        {
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { isAsset = true };
            Resources.assets[path] = go;
            return go;
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            RunFrame();
        }

        public static void SetKeys(params KeyCode[] held) => Input.pending = new HashSet<KeyCode>(held ?? new KeyCode[0]);

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        // Start, Update, due Invokes, coroutines, LateUpdate, physics, end-of-frame destroys, pending scene load.
        public static void RunFrame()
        {
            frameCount++;
            Time.now += Time.deltaTime;
            Time.realtimeNow += Time.unscaledDeltaTime;
            Input.BeginFrame();

            GameObject[] snapshot = objects.ToArray();
            foreach (MonoBehaviour mb in Behaviours(snapshot))
                if (!mb.started && mb.enabledField && Alive(mb)) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours(snapshot))
                if (mb.started && mb.enabledField && Alive(mb)) Send(mb, "Update");

            List<Invocation> due = invokes.Where(i => i.frame < frameCount && i.due <= Time.now + 1e-5).OrderBy(i => i.due).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (Invocation inv in due)
            {
                if (Object.IsNull(inv.target) || inv.target.go.isAsset) continue;
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method, 0);
                if (m == null || m.GetParameters().Length != 0) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m, null);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.go.live) { co.done = true; continue; }
                if (frameCount < co.resumeFrame || Time.now + 1e-5 < co.until || Time.realtimeNow + 1e-5 < co.untilRealtime
                    || (co.waitFor != null && !co.waitFor.done)) continue;
                Step(co);
            }

            foreach (MonoBehaviour mb in Behaviours(snapshot))
                if (mb.started && mb.enabledField && Alive(mb)) Send(mb, "LateUpdate");

            // Unity steps physics on a fixed timestep before Update and sends FixedUpdate to
            // scripts. Here nothing sends FixedUpdate, and physics steps once per frame, after
            // LateUpdate.
            Physics2D.Step();
            FlushDestroys();
            if (SceneManager.pending != null) LoadPending();
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
            mouseButtonDown = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject[] gos)
        {
            foreach (GameObject go in gos)
                if (go.live)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) yield return mb;
        }

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.go.live;

        // Runs a coroutine until its next yield and records what it waits for.
        internal static void Step(Coroutine co)
        {
            co.waitFor = null; co.until = 0; co.untilRealtime = 0;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                co.resumeFrame = frameCount + 1;
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.until = Time.now + w.seconds; return;
                    case WaitForSecondsRealtime r: co.untilRealtime = Time.realtimeNow + r.seconds; return;
                    case Coroutine other: co.waitFor = other; return;
                    default: return;   // null, 0 or anything else: the next frame
                }
            }
            co.done = true;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if ((object)co.owner == mb) co.done = true;
        }

        // ---- messages: found by name on the script's type and its base classes, any access.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int preferredArgs)
        {
            if (methods.TryGetValue((type, name, preferredArgs), out MethodInfo found)) return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == preferredArgs) { found = m; break; }
                    if (n <= 1 && fallback == null) fallback = m;
                }
            return methods[(type, name, preferredArgs)] = found ?? fallback;
        }

        // Exceptions thrown by scripts are logged and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return null;
                args = new[] { arg };
            }
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void Send(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m != null && m.GetParameters().Length == 0) Call(target, m, null);
        }

        // Physics messages go to every script of a live object, enabled or not (as Unity documents).
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            if (!go.live) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !go.live) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                if (m != null) Call(mb, m, arg);
            }
        }

        // ---- activation: Awake once when first live, OnEnable/OnDisable as the object's state changes.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                if (holdAwake) return;
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledField && !mb.destroyed && mb.go.live) Send(mb, "OnEnable");
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            return list;
        }

        internal static void SetAsset(GameObject root, bool asset)
        {
            foreach (GameObject go in Subtree(root)) go.isAsset = asset;
        }

        internal static List<(GameObject, bool)> LiveStates(GameObject root) =>
            Subtree(root).Select(go => (go, go.live)).ToList();

        internal static void ApplyLiveStates(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                if (go.live == was) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (!was) { if (go.live) Wake(mb); }
                    else
                    {
                        if (mb.awoken && mb.enabledField) Send(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        // ---- destruction
        internal static void ScheduleDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !pendingDestroy.Any(o => ReferenceEquals(o, obj))) pendingDestroy.Add(obj);
        }

        // Destroy was called this frame on the component, its object or an ancestor.
        internal static bool DestroyPending(Component c)
        {
            foreach (Object o in pendingDestroy)
            {
                if (ReferenceEquals(o, c)) return true;
                if (o is GameObject g)
                    for (Transform t = c.transform; (object)t != null; t = t.parentT)
                        if (ReferenceEquals(t.gameObject, g)) return true;
            }
            return false;
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject root)
            {
                List<GameObject> tree = Subtree(root);
                foreach (GameObject go in tree)
                    if (go.live)
                        foreach (Component c in go.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken && mb.enabledField && !mb.destroyed) Send(mb, "OnDisable");
                foreach (GameObject go in tree)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                foreach (GameObject go in tree)
                {
                    go.destroyed = true;
                    foreach (Component c in go.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
                Transform t = root.transform;
                if ((object)t.parentT != null) { t.parentT.children.Remove(t); t.parentT = null; }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledField && comp.go.live) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                    StopCoroutines(mb);
                }
                comp.go.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- scenes
        static void LoadPending()
        {
            string name = SceneManager.pending;
            SceneManager.pending = null;
            Scene old = SceneManager.active;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && !go.keep && (object)go.transform.parentT == null) DestroyNow(go);
            FlushDestroys();
            if (old.name != "") SceneManager.RaiseUnloaded(old);
            SceneManager.active = new Scene { sceneName = name };
            // Unity reports an unknown scene name when LoadScene is called and keeps the current
            // scene. Here the error comes only after the old scene's root objects were destroyed
            // and the active scene renamed, which leaves the world without that scene's content.
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (EngineHost.RegisterScene).");
                return;
            }
            // As when Unity loads a scene, the new objects wake once all of them exist with their fields set.
            holdAwake = true;
            try { build(); }
            finally { holdAwake = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.live)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Wake(mb);
        }

        // Active scene objects and their components of the given type.
        internal static List<Object> FindAll(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (!go.live) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }
    }
}
