// Stands in for the Unity engine (UnityEngine): the engine's own loop (lifecycle messages, coroutines,
// Invoke, deferred Destroy, scene loading), Time, Debug, Application, Screen and the host's part that
// a start or a test drives (Host: build and load scenes, step frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time, s_fixedTime, s_deltaTime;
        internal static bool s_inFixedUpdate;
        public static float time { get { return s_inFixedUpdate ? s_fixedTime : s_time; } }
        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; } }
        public static float fixedTime { get { return s_fixedTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        /// <summary>
        /// In this stub, this advances only by the real durations handed to Host.Step and Host.Run,
        /// so it stays at zero until a frame runs. In Unity, it follows the wall clock from the
        /// moment the player starts.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning both write the message to standard output, and LogError writes to
        /// standard error, with no log type or stack trace kept. Unity records each message with
        /// its type in the console and the player log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        /// <summary>
        /// The three DrawLine overloads do nothing in this stub. Unity draws the line in the Scene
        /// view for one frame or for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        /// <summary>
        /// Screen size, density and orientation are plain fields here that keep whatever was last
        /// written. In Unity, width, height and dpi are read-only and report the actual display.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
        /// <summary>The density the device reports; 0 when it reports none.</summary>
        public static float dpi = 160;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>The last address handed to the device's browser.</summary>
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// OpenURL only records and logs the address in this stub. Unity hands the address to the
        /// system's browser or to the handler for its scheme.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
        /// <summary>Loads the scene that the host registered for this index, at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.s_pendingLevel = index; }
        /// <summary>The save folder: UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from an environment variable or from a fixed folder under local
                // application data. In Unity, the path depends on the platform and the player
                // settings.
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-save");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>The host's part: what the engine's player does around the game's code.</summary>
    public static partial class Host
    {
        /// <summary>Exceptions thrown by the game's code; the engine logs them and goes on, as the player does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public const float FrameTime = 1f / 30f;

        public static void RegisterScene(int index, Action build) { Engine.s_scenes[index] = build; }

        /// <summary>Replaces the scene: every object not kept by DontDestroyOnLoad goes, then the scene's builder runs.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad) Engine.DestroyNow(go);
            Application.loadedLevel = index;
            Build(Engine.s_scenes[index]);
        }

        /// <summary>Runs a builder with Awake held back until it returns, so that fields are set first, as in a scene file.</summary>
        public static void Build(Action build)
        {
            Engine.s_holdAwake++;
            try { build(); }
            finally { Engine.s_holdAwake--; }
            foreach (Component c in Engine.s_pendingAwake) Engine.FillSerialized(c, 0);
            if (Engine.s_holdAwake == 0) Engine.FlushAwake();
        }

        /// <summary>Marks a tree as a prefab: outside the scene, never awake or updated, only instantiated.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.m_isPrefab = true;
            foreach (Transform c in go.transform) MakePrefab(c.gameObject);
            return go;
        }

        /// <summary>One frame of the given real duration.</summary>
        public static void Step(float realDeltaTime) { Engine.Frame(realDeltaTime); }

        /// <summary>Frames for the given span of real time (game time goes at Time.timeScale).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
        }

        /// <summary>The active objects of the scene, in the order they were made.</summary>
        public static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects()) if (go.activeInHierarchy) list.Add(go);
            return list;
        }

        /// <summary>An active object of the scene by name.</summary>
        public static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>Clears the whole engine: objects, scenes, time, pending work and errors; Random starts
        /// from a fixed seed, so a run repeats.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.s_objects.ToArray()) if (!go.m_destroyed && go.transform.parent == null) Engine.DestroyNow(go);
            Engine.s_objects.Clear(); Engine.s_routines.Clear(); Engine.s_invokes.Clear(); Engine.s_destroyQueue.Clear();
            Engine.s_pendingAwake.Clear(); Engine.s_scenes.Clear(); Engine.s_pendingLevel = -1;
            Time.s_time = Time.s_fixedTime = Time.s_deltaTime = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0; Time.realtimeSinceStartup = 0;
            Random.seed = 1;
            Errors.Clear();
            ResetHooks?.Invoke();
        }
        /// <summary>Other stand-ins clear their own state here.</summary>
        public static event Action ResetHooks;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
        internal static readonly List<Component> s_pendingAwake = new List<Component>();
        internal static int s_holdAwake;
        internal static int s_pendingLevel = -1;

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_objects.ToArray()) if (!go.m_destroyed && !IsPrefab(go)) yield return go;
        }
        static bool IsPrefab(GameObject go) { return go.m_isPrefab; }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (s_methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
            s_methods[(type, name)] = m;
            return m;
        }
        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Here, any message method that returns an enumerator is started as a coroutine,
                // Awake and Update included. Unity runs only some messages, such as Start, as
                // coroutines.
                if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }
        static void Report(Exception e)
        {
            Host.Errors.Add(e);
            Console.Error.WriteLine(e);
        }
        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (Component c in go.m_components.ToArray()) if (!c.m_destroyed) Call(c, name, arg);
        }

        static bool Live(Component c) { return !c.m_destroyed && !c.m_gameObject.m_isPrefab && c.m_gameObject.activeInHierarchy; }
        static bool Enabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).m_enabled; }

        internal static void ComponentAdded(Component c)
        {
            if (s_holdAwake > 0) { s_pendingAwake.Add(c); return; }
            if (Live(c)) Wake(c);
        }
        static void Wake(Component c)
        {
            if (c.m_awoken || c.m_destroyed) return;
            c.m_awoken = true;
            Call(c, "Awake");
            if (Enabled(c) && Live(c)) Call(c, "OnEnable");
        }
        internal static void FlushAwake()
        {
            while (s_pendingAwake.Count > 0)
            {
                Component[] pending = s_pendingAwake.ToArray();
                s_pendingAwake.Clear();
                foreach (Component c in pending) if (Live(c)) Wake(c);
            }
        }

        internal static Dictionary<Component, bool> ActiveStates(GameObject root)
        {
            var states = new Dictionary<Component, bool>();
            Collect(root.transform, states);
            return states;
        }
        static void Collect(Transform t, Dictionary<Component, bool> states)
        {
            foreach (Component c in t.gameObject.m_components) states[c] = Live(c);
            foreach (Transform child in t.m_children) Collect(child, states);
        }
        internal static void ActiveChanged(Dictionary<Component, bool> before)
        {
            foreach (var pair in before)
            {
                Component c = pair.Key;
                bool now = Live(c);
                if (now == pair.Value || c.m_destroyed) continue;
                if (now)
                {
                    if (s_holdAwake > 0 && !c.m_awoken) { if (!s_pendingAwake.Contains(c)) s_pendingAwake.Add(c); }
                    else if (!c.m_awoken) Wake(c);
                    else if (Enabled(c)) Call(c, "OnEnable");
                }
                else
                {
                    if (c.m_awoken && Enabled(c)) Call(c, "OnDisable");
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            }
        }

        // ---- destroy ----
        internal static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static void QueueDestroy(Object obj, float when) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
                go.transform.SetParentLocal(null);
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
                ((Component)obj).m_gameObject.m_components.Remove((Component)obj);
            }
            else obj.m_destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c.m_awoken && Live(c) && Enabled(c)) Call(c, "OnDisable");
            if (c.m_awoken) Call(c, "OnDestroy");
            c.m_destroyed = true;
            if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); CancelInvoke((MonoBehaviour)c, null); }
        }

        // ---- coroutines ----
        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float waitUntil;
            public int frame;
            public Coroutine handle = new Coroutine();
        }
        internal static readonly List<object> s_routines = new List<object>();
        static bool s_fixedPhase;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            if (routine == null || !Live(owner)) { r.handle.m_done = true; return r.handle; }
            r.stack.Push(routine);
            s_routines.Add(r);
            Advance(r);
            return r.handle;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_routines.ToArray()) if (r.owner == (object)owner) { r.handle.m_done = true; s_routines.Remove(r); }
        }
        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                if (y is Coroutine && ((Coroutine)y).m_done) continue;
                r.wait = y;
                r.frame = Time.frameCount;
                if (y is WaitForSeconds) r.waitUntil = Time.s_time + ((WaitForSeconds)y).m_seconds;
                return;
            }
            r.handle.m_done = true;
            s_routines.Remove(r);
        }
        static bool Ready(Routine r)
        {
            if (r.wait is WaitForFixedUpdate) return s_fixedPhase;
            if (s_fixedPhase) return false;
            if (r.wait is Coroutine) return ((Coroutine)r.wait).m_done;
            if (r.frame >= Time.frameCount) return false;
            if (r.wait is WaitForSeconds) return Time.s_time >= r.waitUntil - 1e-5f;
            return true;
        }
        static void ResumeRoutines()
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.handle.m_done || !s_routines.Contains(r)) continue;
                if (!Live(r.owner)) continue;
                if (Ready(r)) Advance(r);
            }
        }

        // ---- Invoke ----
        class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }
        internal static readonly List<object> s_invokes = new List<object>();
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.s_time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(o => ((Invocation)o).owner == (object)owner && (method == null || ((Invocation)o).method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(o => ((Invocation)o).owner == (object)owner && ((Invocation)o).method == method);
        }
        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (i.due > Time.s_time + 1e-5f || !s_invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat; else s_invokes.Remove(i);
                if (!i.owner.m_destroyed) Call(i.owner, i.method);
            }
        }

        // ---- the frame ----
        static List<Component> LiveBehaviours()
        {
            var list = new List<Component>();
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && !go.m_isPrefab && go.activeInHierarchy)
                    foreach (Component c in go.m_components) if (c is MonoBehaviour && !c.m_destroyed && ((Behaviour)c).m_enabled && c.m_awoken) list.Add(c);
            return list;
        }
        static void Each(string message, bool startedOnly)
        {
            foreach (Component c in LiveBehaviours())
                if (!c.m_destroyed && Live(c) && ((Behaviour)c).m_enabled && (!startedOnly || c.m_started)) Call(c, message);
        }
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Component c in LiveBehaviours())
                    if (!c.m_started && !c.m_destroyed && Live(c)) { c.m_started = true; any = true; Call(c, "Start"); }
                if (!any) break;
            }
        }
        internal static void Frame(float realDeltaTime)
        {
            FlushAwake();
            Time.frameCount++;
            Time.realtimeSinceStartup += realDeltaTime;
            // deltaTime is the real duration times timeScale with no upper bound, and the
            // fixed-step loop below runs every owed step within one frame. In Unity,
            // Time.maximumDeltaTime caps how much time one frame may take.
            Time.s_deltaTime = realDeltaTime * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedUpdate = true;
                try
                {
                    Each("FixedUpdate", true);
                    Physics.SendTriggerMessages();
                    s_fixedPhase = true;
                    ResumeRoutines();
                }
                finally { s_fixedPhase = false; Time.s_inFixedUpdate = false; }
            }
            RunStarts();
            Each("Update", true);
            ResumeRoutines();
            RunInvokes();
            Each("LateUpdate", true);
            GUI.Pass(null);
            EndOfFrame();
        }
        internal static void EndOfFrame()
        {
            foreach (var pair in s_destroyQueue.ToArray())
                if (pair.Value <= Time.s_time + 1e-5f) { s_destroyQueue.Remove(pair); DestroyNow(pair.Key); }
            if (s_pendingLevel >= 0)
            {
                int level = s_pendingLevel;
                s_pendingLevel = -1;
                Host.LoadScene(level);
            }
        }
        internal static void RunOnGUI()
        {
            foreach (Component c in LiveBehaviours()) if (!c.m_destroyed && Live(c) && ((Behaviour)c).m_enabled) Call(c, "OnGUI");
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).m_gameObject;
            var map = new Dictionary<object, object>();
            s_holdAwake++;
            GameObject clone;
            try
            {
                clone = CloneTree(source.transform, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            }
            finally { s_holdAwake--; }
            if (s_holdAwake == 0) FlushAwake();
            return (Object)map[original];
        }
        static GameObject CloneTree(Transform source, Dictionary<object, object> map)
        {
            GameObject s = source.gameObject;
            var go = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            go.m_activeSelf = s.m_activeSelf;
            map[s] = go;
            map[source] = go.transform;
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (Component c in s.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
                s_pendingAwake.Add(copy);
            }
            foreach (Transform child in source.m_children)
                CloneTree(child, map).transform.SetParentLocal(go.transform);
            return go;
        }

        static readonly Assembly s_stubs = typeof(Engine).Assembly;
        /// <summary>Copies what the engine serializes: public and [SerializeField] fields of the game's
        /// types (all fields of the stand-ins' own types), pointing references inside the clone at the clones.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool own = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "m_gameObject" || f.Name == "m_awoken" || f.Name == "m_started" || f.Name == "m_destroyed") continue;
                    bool serialized = own || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);
                    if (!serialized) continue;
                    object value = f.GetValue(from);
                    object copy;
                    if (TryCopyValue(value, f.FieldType, map, depth, own, out copy)) f.SetValue(to, copy);
                }
            }
        }
        static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, int depth, bool own, out object copy)
        {
            copy = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object) { object mapped; if (map.TryGetValue(value, out mapped)) copy = mapped; return true; }
            if (value.GetType().IsValueType) return true;
            if (depth > 7) return own;
            if (value is Array)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(src.GetType().GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCopyValue(src.GetValue(i), src.GetType().GetElementType(), map, depth + 1, own, out e)) dst.SetValue(e, i);
                }
                copy = dst;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(vt);
                foreach (object item in src) { object e; TryCopyValue(item, vt.GetGenericArguments()[0], map, depth + 1, own, out e); dst.Add(e); }
                copy = dst;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
            {
                object dst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                CopyPlain(value, dst, map, depth + 1);
                copy = dst;
                return true;
            }
            return own;
        }
        /// <summary>What loading a scene does to the game's scripts: a serialized array or list field is
        /// never null (an empty one), and a serialized field of a [Serializable] class holds an instance.</summary>
        internal static void FillSerialized(object target, int depth)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != s_stubs; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                        else if (ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                                 && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(ft);
                        else continue;
                        f.SetValue(target, value);
                    }
                    if (!ft.IsArray && ft.IsClass && !(value is Object) && ft.IsDefined(typeof(SerializableAttribute), false) && !(value is string)) FillSerialized(value, depth + 1);
                }
        }

        static void CopyPlain(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from), copy;
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && TryCopyValue(value, f.FieldType, map, depth, false, out copy)) f.SetValue(to, copy);
                    else f.SetValue(to, value);
                }
        }
    }
}
