// Plain stand-in for Unity's player loop, lifecycle messages, coroutines, Instantiate, time, input,
// screen, scenes and logging, written for this project from what its scripts call; not Unity's code.
// EngineHost at the end is the host's own surface (scenes, frames, touches), not a Unity name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        /// <summary>
        /// This is a constant here; Unity's Time.fixedDeltaTime has the same default but can be
        /// changed at run time.
        /// </summary>
        public const float FixedDeltaTime = 0.02f;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static int orderCounter;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(int, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        internal static readonly List<(string name, Action build)> buildScenes = new List<(string, Action)>();
        internal static readonly List<int> loadedScenes = new List<int>();
        static int suspended, sceneCounter, activeScene;
        static float fixedTime;
        static bool inEndOfFrame;

        internal static int CurrentScene { get; private set; }
        internal static int NextOrder() { return orderCounter++; }

        internal static void Register(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void Unroot(GameObject go) { roots.Remove(go); }
        internal static void Track(Component c) { all.Add(c); }

        public static int NameToLayer(string name)
        {
            foreach (var pair in layers) if (pair.Value == name) return pair.Key;
            return -1;
        }
        public static string LayerToName(int layer) { return layers.TryGetValue(layer, out var name) ? name : ""; }

        public static IEnumerable<T> ActiveComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in all)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) list.Add(t);
            return list;
        }

        // --- messages ---
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var candidate in t.GetMethods(AnyInstance))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            return methods[(type, name)] = m;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = c is MonoBehaviour && !c.destroyed ? Find(c.GetType(), name) : null;
            if (m == null) return false;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
            return true;
        }

        public static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (var c in go.components.ToArray()) Call(c, method, arg);
        }

        // --- lifecycle ---
        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && go.activeInHierarchy)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                }
                bool should = go.activeInHierarchy && c.SelfEnabled && !c.destroyed;
                if (should && !c.live)
                {
                    c.live = true;
                    c.EngineEnable();
                    Call(c, "OnEnable");
                }
                else if (!should && c.live)
                {
                    c.live = false;
                    c.EngineDisable();
                    Call(c, "OnDisable");
                }
                if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static void Each(string method, bool needsStart = true)
        {
            foreach (var c in all.ToArray())
            {
                if (!c.live || !(c is MonoBehaviour)) continue;
                if (needsStart && !c.started)
                {
                    c.started = true;
                    Call(c, "Start");
                    if (!c.live) continue;
                }
                if (method != null) Call(c, method);
            }
        }

        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;
            Input.BeginFrame();
            Each(null);
            fixedTime += Time.deltaTime;
            // No upper bound limits how many fixed steps one long frame runs here, unlike Unity,
            // which caps the time handed to fixed steps with Time.maximumDeltaTime.
            while (fixedTime >= FixedDeltaTime - 1e-5f)
            {
                fixedTime -= FixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = FixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(FixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Each("Update");
            RunCoroutines();
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.time || !invokes.Remove(inv)) continue;
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var c in all.ToArray()) if (c.live) c.EngineUpdate(Time.deltaTime);
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is called once per frame here; Unity calls it at least twice per frame, for
            // layout and repaint, and again for each input event.
            Each("OnGUI");
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            // Queued destroys run only after the end-of-frame coroutines, so those coroutines
            // still see the objects; Unity destroys them after the Update loop and before
            // rendering, ahead of WaitForEndOfFrame.
            while (pendingDestroys.Count > 0)
            {
                var obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(load.index, load.mode);
                if (load.op != null) load.op.isDone = true;
            }
        }

        // --- coroutines and invokes ---
        class Wait { public float until; }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; EngineHost.Report(e); return; }
            var current = co.routine.Current;
            // Only WaitForSeconds and WaitForEndOfFrame get special waits here; any other yielded
            // value, a nested Coroutine or an AsyncOperation included, resumes on the next frame,
            // while Unity waits for the nested coroutine to finish or for the operation to be
            // done.
            co.waitFor = current is WaitForSeconds w ? new Wait { until = Time.time + w.seconds } : current;
            co.readyFrame = Time.frameCount + (current is WaitForEndOfFrame && !inEndOfFrame ? 0 : 1);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Time.frameCount < co.readyFrame || (co.waitFor is WaitForEndOfFrame) != inEndOfFrame) continue;
                if (co.waitFor is Wait w && Time.time < w.until) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, Time.time + delay)); }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        // --- destroy ---
        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children) Tree(child.gameObject, list);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c)
            {
                // Destroying a Transform takes its whole GameObject with it here; Unity refuses
                // and logs an error telling the caller to destroy the GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Retire(new List<Component> { c });
                c.gameObject.components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            var tree = new List<GameObject>();
            Tree(go, tree);
            var comps = new List<Component>();
            foreach (var g in tree) comps.AddRange(g.components);
            Retire(comps);
            foreach (var g in tree) g.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        static void Retire(List<Component> comps)
        {
            foreach (var c in comps)
                if (c.live) { c.live = false; c.EngineDisable(); Call(c, "OnDisable"); }
            foreach (var c in comps)
                if (c.awoken) Call(c, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                all.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
            }
        }

        // --- scenes ---
        internal static void QueueLoad(int index, LoadSceneMode mode, AsyncOperation op)
        {
            // A missing build index, or a name missing from SceneIndex, throws here; Unity logs an
            // error and loads nothing.
            if (index < 0 || index >= buildScenes.Count) throw new ArgumentException("Scene with build index " + index + " is not in the build settings");
            pendingLoads.Add((index, mode, op));
        }

        internal static int SceneIndex(string name)
        {
            int index = buildScenes.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build settings");
            return index;
        }

        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in roots.ToArray()) if (root.scene >= 0) DestroyNow(root);
                loadedScenes.Clear();
            }
            int handle = ++sceneCounter;
            loadedScenes.Add(handle);
            if (mode == LoadSceneMode.Single || loadedScenes.Count == 1) activeScene = handle;
            suspended++;
            CurrentScene = handle;
            try { buildScenes[index].build(); }
            finally
            {
                CurrentScene = activeScene;
                suspended--;
            }
            foreach (var root in roots.ToArray()) if (root.scene == handle) Refresh(root);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A non-root object is ignored without a word here, while Unity logs a warning that
            // DontDestroyOnLoad only works for root GameObjects.
            if (go != null && go.transform.parent == null) go.scene = -1;
        }

        // --- Instantiate ---
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // A ScriptableObject or other non-scene Object throws here, unlike Unity, which can
            // instantiate those as well.
            if (source == null) throw new NotSupportedException("Instantiate takes a GameObject or a component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            suspended++;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
                place?.Invoke(copy.transform);
            }
            finally { suspended--; }
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy._active = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                Track(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) return map.TryGetValue(value, out var mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            var obj = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, obj, map);
            return obj;
        }

        internal static void SetSerialized(object target, string field, object value)
        {
            foreach (var f in SerializedFields(target.GetType()))
                if (f.Name == field) { f.SetValue(target, value); return; }
            throw new ArgumentException(target.GetType().Name + " has no serialised field " + field);
        }

        // --- host ---
        internal static void Pause(bool paused)
        {
            foreach (var c in all.ToArray()) if (c.live) Call(c, "OnApplicationPause", paused);
        }

        internal static void Clear()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            all.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            loadedScenes.Clear();
            CurrentScene = activeScene = 0;
            fixedTime = 0;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch? next, current;
        internal static void Feed(Touch? touch) { next = touch; }
        internal static void BeginFrame() { current = next; }
        /// <summary>
        /// At most one touch exists here, fed through EngineHost.Touch, unlike Unity, which reports
        /// every finger on the screen.
        /// </summary>
        public static int touchCount { get { return current.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !current.HasValue) throw new ArgumentException("Index out of bounds.");
            return current.Value;
        }
        // Unity simulates the mouse from touches: button 0 goes down on the frame a touch begins.
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.HasValue && current.Value.phase == TouchPhase.Began; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "rolling-ball-game");
                return path;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Exceptions thrown by scripts during frames; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        public static void RegisterScene(string name, Action build) { EngineLoop.buildScenes.Add((name, build)); }
        public static void DeclareLayer(int layer, string name) { EngineLoop.layers[layer] = name; }
        /// <summary>Loads build scene 0 as a player build starts.</summary>
        public static void Start() { EngineLoop.LoadNow(0, LoadSceneMode.Single); }
        public static void Frame() { EngineLoop.Frame(FrameTime); }
        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++) Frame();
        }
        /// <summary>The touch the next frames see, until changed; null for none.</summary>
        public static void Touch(Vector2? position, TouchPhase phase = TouchPhase.Began)
        {
            Input.Feed(position.HasValue ? new Touch { position = position.Value, phase = phase } : (Touch?)null);
        }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        /// <summary>OnApplicationPause(true) when the app goes to background, (false) when it comes back.</summary>
        public static void Pause(bool paused) { EngineLoop.Pause(paused); }
        /// <summary>Sets a serialised field (public or [SerializeField]) as the inspector would.</summary>
        public static void SetField(object target, string field, object value) { EngineLoop.SetSerialized(target, field, value); }
        /// <summary>Unloads everything and restarts time, as a new player process would.</summary>
        public static void Reset()
        {
            EngineLoop.Clear();
            EngineLoop.buildScenes.Clear();
            EngineLoop.layers.Clear();
            DG.Tweening.DOTween.Clear();
            Physics.ResetWorld();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Input.Feed(null);
            Input.BeginFrame();
            SetScreen(1080, 1920);
            Errors.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCount { get { return EngineLoop.loadedScenes.Count; } }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { EngineLoop.QueueLoad(sceneBuildIndex, mode, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(EngineLoop.SceneIndex(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            EngineLoop.QueueLoad(EngineLoop.SceneIndex(sceneName), mode, op);
            return op;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < EngineLoop.buildScenes.Count ? "Assets/Scenes/" + EngineLoop.buildScenes[buildIndex].name + ".unity" : "";
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
