// Stand-in for the Unity engine's player loop and scene manager: one frame is 0.02 s (Start, then
// FixedUpdate with the body step and WaitForFixedUpdate coroutines, Update, animator events, other
// coroutines, LateUpdate, camera follow, then pending Destroy and scene load). The host program
// (the example) registers scene builders, loads scene 0 and runs frames; nothing here is Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Where the stand-ins print: logs, ads, analytics and scene loads.</summary>
        public static TextWriter Out = Console.Out;
        internal static bool building;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<GameObject> kept = new List<GameObject>(), scene = new List<GameObject>(), prefabs = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int activeScene = -1;
        static int? pendingLoad;
        static int phase;

        /// <summary>Forgets every object, scene, coroutine and setting of the stand-ins.</summary>
        public static void Reset()
        {
            kept.Clear(); scene.Clear(); prefabs.Clear(); coroutines.Clear(); pendingDestroy.Clear(); scenes.Clear();
            pendingLoad = null; activeScene = -1;
            Time.timeScale = 1; Time.time = 0; Time.unscaledTime = 0;
            Input.touchCount = 0; Input.deviceOrientation = DeviceOrientation.Unknown; AudioListener.volume = 1;
            EventSystems.EventSystem.current.SetSelectedGameObject(null);
            AppLovin.Reset(); Facebook.Unity.FB.Reset();
        }

        /// <summary>Registers a scene builder under the next build index.</summary>
        public static int AddScene(string name, Action build) { scenes.Add((name, build)); return scenes.Count - 1; }
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static void RequestLoad(int index) => pendingLoad = index;

        /// <summary>Keeps an object out of every scene, as a prefab asset.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            RemoveRoot(go);
            go.prefab = true;
            prefabs.Add(go);
            return go;
        }

        /// <summary>Replaces the scene at once: all but kept objects and prefabs go, the builder runs, its
        /// objects wake.</summary>
        public static void Load(int index)
        {
            // DestroyNow sends no OnDisable or OnDestroy to the old scene's scripts, while Unity
            // calls both on each script when a scene unloads.
            foreach (var root in scene.ToList()) DestroyNow(root);
            scene.Clear();
            activeScene = index;
            building = true;
            try { scenes[index].build(); } finally { building = false; }
            Out.WriteLine($"scene {index} {scenes[index].name}");
            foreach (var root in scene.ToList()) if (root.activeSelf) Activate(root);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            foreach (var b in Behaviours(false)) if (!b.started && b.enabled && Live(b)) { b.started = true; Call(b, "Start", null); }
            // This gives exactly one fixed step per frame, and none while timeScale is 0. Unity
            // instead runs as many fixed steps as the scaled elapsed time calls for, which can be
            // zero or several in one frame.
            if (Time.timeScale > 0)
            {
                Time.inFixedStep = true;
                Send("FixedUpdate", null, true);
                foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step();
                RunCoroutines(true);
                Time.inFixedStep = false;
            }
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.fixedDeltaTime;
            Send("Update", null, true);
            foreach (var a in Object.FindObjectsOfType<Animator>()) if (a.enabled) a.Tick(Time.deltaTime);
            RunCoroutines(false);
            Send("LateUpdate", null, true);
            // The camera snaps to the target's x and y each frame and keeps its own z, whereas
            // Cinemachine moves a virtual camera by its Body settings, with their offsets and
            // damping.
            foreach (var cam in Object.FindObjectsOfType<Cinemachine.CinemachineVirtualCamera>())
                if (cam.Follow != null) cam.transform.position = new Vector3(cam.Follow.position.x, cam.Follow.position.y, cam.transform.position.z);
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingLoad is int next) { pendingLoad = null; Load(next); }
        }

        /// <summary>Calls the method on every active, enabled script, as the engine does with messages
        /// such as OnApplicationPause.</summary>
        public static void Send(string method, object value, bool startedOnly = false)
        {
            phase++;
            foreach (var b in Behaviours(startedOnly)) if (b.enabled && Live(b)) Call(b, method, value);
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Behaviours(bool startedOnly) =>
            ActiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.started || !startedOnly).ToList();

        /// <summary>Kept objects first, then the scene, parents before children.</summary>
        public static List<GameObject> ActiveObjects() => kept.Concat(scene).ToList().SelectMany(r => Tree(r, true)).ToList();

        internal static List<GameObject> Tree(GameObject g, bool activeOnly)
        {
            var list = new List<GameObject>();
            if (!activeOnly || g.activeInHierarchy) Collect(g, activeOnly, list);
            return list;
        }

        static void Collect(GameObject g, bool activeOnly, List<GameObject> list)
        {
            list.Add(g);
            foreach (var child in g.transform.children.ToList())
                if (!activeOnly || child.gameObject.activeSelf) Collect(child.gameObject, activeOnly, list);
        }

        internal static GameObject Root(GameObject g)
        {
            var t = g.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        internal static void AddRoot(GameObject g) => scene.Add(g);
        internal static void RemoveRoot(GameObject g) { scene.Remove(g); kept.Remove(g); prefabs.Remove(g); }
        internal static void Keep(GameObject g) { var root = Root(g); if (scene.Remove(root)) kept.Add(root); }

        internal static void Activate(GameObject g)
        {
            foreach (var go in Tree(g, true)) foreach (var c in go.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
                if (b.enabled && Live(b)) Call(b, "OnEnable", null);
            }
            else if (!(c is Behaviour be) || be.enabled) c.OnActivate();
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var go in Tree(g, false)) foreach (var c in go.components) c.OnDeactivate();
            coroutines.RemoveAll(c => !Live(c.owner));
        }

        static void DestroyNow(Object o)
        {
            if (o is Component c && !(o is Transform)) { c.gameObject.components.Remove(c); c.destroyed = true; return; }
            var g = o as GameObject ?? ((Component)o).gameObject;
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else RemoveRoot(g);
            foreach (var go in Tree(g, false))
            {
                go.destroyed = true;
                foreach (var comp in go.components) comp.destroyed = true;
            }
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        /// <summary>Calls a method of any access by name; one parameter takes the value.</summary>
        internal static object Call(MonoBehaviour b, string name, object value)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void RunCoroutines(bool fixedStep)
        {
            phase++;
            foreach (var c in coroutines.ToList())
            {
                if (c.phase >= phase || !coroutines.Contains(c)) continue;
                bool ready = c.wait switch
                {
                    WaitForFixedUpdate _ => fixedStep,
                    _ when fixedStep => false,
                    WaitForSeconds _ => Time.time + 1e-4f >= c.until,
                    CustomYieldInstruction y => !y.keepWaiting,
                    _ => true
                };
                if (ready) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext())
                {
                    c.wait = c.routine.Current;
                    c.phase = phase;
                    if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
                }
                else coroutines.Remove(c);
            }
            catch (Exception e) { coroutines.Remove(c); Debug.LogException(e); }
        }

        internal static T Instantiate<T>(T original, Transform parent, (Vector3, Quaternion)? pose) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false); else AddRoot(copy);
            if (pose is (Vector3 p, Quaternion r)) { copy.transform.position = p; copy.transform.rotation = r; }
            if (!building && !copy.IsPrefab && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag };
            go.activeSelf_ = source.activeSelf_;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>What Unity serializes: every setting of a built-in component; of a script, its public
        /// and [SerializeField] fields of serializable types. References into the copied tree are
        /// pointed at the copies.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    bool builtIn = t.Assembly == typeof(Host).Assembly;
                    // Readonly fields pass this test and get copied, and struct fields are taken
                    // whatever their type, whereas Unity serializes neither readonly fields nor
                    // custom structs that lack [Serializable].
                    if (!builtIn && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
        }

        static bool Serialized(Type t) =>
            !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            (t.IsValueType || t == typeof(string) || t.IsArray || typeof(IList).IsAssignableFrom(t) ||
             typeof(Object).IsAssignableFrom(t) || t.IsSerializable);

        static object Copy(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: case ValueType _: return v;
                // Each UnityEvent becomes a new, empty instance, so the clone gets none of the
                // original's listeners, whereas Unity's Instantiate copies an event's persistent
                // listeners.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) dict[e.Key] = Copy(e.Value, map);
                    return dict;
                default:
                    var n = Activator.CreateInstance(v.GetType(), true);
                    CopyFields(v, n, map);
                    return n;
            }
        }
    }
}
