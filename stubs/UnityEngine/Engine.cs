// Stand-in for the Unity engine, written for this project: not Unity's code.
// The player loop: scenes, messages, frames, coroutines, invokes, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs a fixed-step player loop over registered objects. Scene builders create the objects,
    /// and each Step then runs input, Start calls, fixed steps with physics, Update, component
    /// updates, coroutines and invokes, LateUpdate, queued destruction and any requested scene
    /// load, in that order. Lifecycle messages reach scripts by reflection, clones are copied field
    /// by field, and Reset clears the world lists and statics for a fresh run.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, so deltaTime varies only with timeScale, unlike
        /// Unity, where frame time follows the real frame rate. fixedDeltaTime also stays fixed at
        /// this value here, while Unity lets it be set.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float left)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static float fixedAccumulator;

        public static bool Building { get; private set; }
        public static string ActiveScene { get; private set; } = "";
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every line the game printed, and the script exceptions among them.</summary>
        public static readonly List<string> Output = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static TextWriter Writer = Console.Out;

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float left, repeat;
        }

        public static void Print(string line)
        {
            Output.Add(line);
            Writer?.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Clears the world, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) Kill(go);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Output.Clear(); Errors.Clear();
            pendingScene = null; fixedAccumulator = 0; FrameCount = 0; QuitRequested = false; ActiveScene = "";
            Time.timeScale = 1; AudioListener.pause = false;
            Physics.ignoredLayers.Clear(); Physics.touching.Clear();
            Input.Clear();
            Random.InitState(1);
        }

        // ---------------- scenes ----------------

        public static void LoadSceneNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var build)) { Print("Scene not found: " + name); return; }
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            Compact();
            ActiveScene = name;
            Building = true;
            try { build(); } finally { Building = false; }
            Print("Scene loaded: " + name);
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy) Activate(go, false);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Keeps a built object out of the scene, as a prefab asset.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        // ---------------- the frame ----------------

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            FrameCount++;
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += FrameTime * Time.timeScale;
            while (fixedAccumulator >= FrameTime - 1e-6f)
            {
                fixedAccumulator -= FrameTime;
                Time.inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics.Step(FrameTime);
                }
                finally { Time.inFixedStep = false; }
            }
            RunStarts();
            Broadcast("Update");
            foreach (var c in Live<Component>().ToList()) c.FrameUpdate(Time.deltaTime);
            RunCoroutines();
            Broadcast("LateUpdate");
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (var mb in Live<MonoBehaviour>().ToList())
                if (mb.awoken && !mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Live<MonoBehaviour>().ToList())
                if (mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy && Find(mb.GetType(), message) != null)
                    Send(mb, message);
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            for (int i = 0; i < components.Count; i++)
                if (components[i] is T t && !t.destroyed && t.gameObject.activeInHierarchy) yield return t;
        }

        // ---------------- messages ----------------

        internal static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            methodCache[(type, name)] = m;
            return m;
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = Find(mb.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                Errors.Add(mb.GetType().Name + "." + message + ": " + inner);
                var where = inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Print("Exception in " + mb.GetType().Name + "." + message + ": " + inner.GetType().Name + ": " + inner.Message + " " + where);
                return null;
            }
        }

        /// <summary>Sends a message to every script on the object, enabled or not.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.awoken && go.activeInHierarchy) Send(mb, message, arg);
        }

        // ---------------- activation ----------------

        internal static void ComponentAdded(Component c)
        {
            if (Building || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb) Awaken(mb);
            else c.OnActivated();
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        static void Activate(GameObject go, bool recurse)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (c is MonoBehaviour mb) { if (!mb.awoken || recurse) Awaken(mb); }
                else c.OnActivated();
            }
            if (recurse)
                foreach (var child in go.transform.children.ToList())
                    if (child.gameObject.activeSelfField) Activate(child.gameObject, true);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabledField) Send(mb, "OnDisable");
                if (c is MonoBehaviour m) coroutines.RemoveAll(r => r.owner == m);
                c.OnDeactivated();
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelfField) Deactivate(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (Building) return;
            if (active) Activate(go, true);
            else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (Building || !(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (enabled) Awaken(mb);
            else
            {
                if (mb.awoken) Send(mb, "OnDisable");
                // Disabling a script stops its coroutines here, unlike Unity, which keeps them
                // running until the object is deactivated or the script is destroyed.
                coroutines.RemoveAll(r => r.owner == mb);
            }
        }

        // ---------------- destruction ----------------

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, t));
        }

        static void ProcessDestroyQueue()
        {
            var due = new List<Object>();
            for (int i = destroyQueue.Count - 1; i >= 0; i--)
            {
                var (obj, left) = destroyQueue[i];
                left -= Time.deltaTime;
                if (left <= 0 || obj.destroyed) { due.Add(obj); destroyQueue.RemoveAt(i); }
                else destroyQueue[i] = (obj, left);
            }
            due.Reverse();
            foreach (var obj in due)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c) DestroyComponent(c);
                else obj.destroyed = true;
            }
            Compact();
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabledField && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.OnDeactivated();
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(r => r.owner == c);
            c.gameObject.components.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            go.transform.SetParent(null, false);
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                c.destroyed = true;
                coroutines.RemoveAll(r => r.owner == c);
                invokes.RemoveAll(r => r.owner == c);
            }
            go.destroyed = true;
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ---------------- coroutines and invokes ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, startFrame = FrameCount };
            // On an inactive object the coroutine is returned unregistered and never runs, with no
            // message, unlike Unity, which logs an error.
            if (!owner.gameObject.activeInHierarchy) return co;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine) =>
            coroutines.RemoveAll(c => c.owner == owner && (co == null && routine == null || c == co || c.routine == routine));

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add(co.owner.GetType().Name + " coroutine: " + e);
                Print("Exception in " + co.owner.GetType().Name + " coroutine: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
                more = false;
            }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            co.waitFor = co.routine.Current;
            co.waitLeft = co.waitFor is WaitForSeconds w ? w.seconds : co.waitFor is WaitForSecondsRealtime r ? r.seconds : 0;
            co.startFrame = FrameCount;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.startFrame == FrameCount) continue;
                switch (co.waitFor)
                {
                    case WaitForSeconds _:
                        co.waitLeft -= Time.deltaTime;
                        if (co.waitLeft > 1e-5f) continue;
                        break;
                    case WaitForSecondsRealtime _:
                        co.waitLeft -= FrameTime;
                        if (co.waitLeft > 1e-5f) continue;
                        break;
                    case WaitUntil u:
                        if (!u.predicate()) continue;
                        break;
                }
                Advance(co);
            }
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv)) continue;
                inv.left -= Time.deltaTime;
                if (inv.left > 1e-5f) continue;
                if (inv.repeat < 0) invokes.Remove(inv);
                else inv.left += inv.repeat;
                if (!inv.owner.destroyed) Send(inv.owner, inv.method);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, left = time, repeat = repeat });

        // ---------------- finding ----------------

        /// <summary>True when the object's name, or its hierarchy path ending, is the given name or path.</summary>
        public static bool Matches(GameObject go, string path)
        {
            var parts = path.Trim('/').Split('/');
            var t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != parts[i]) return false;
            return !path.StartsWith("/") || t == null;
        }

        /// <summary>The objects of the loaded scenes, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects => objects.Where(go => !go.destroyed && !go.isPrefab);

        /// <summary>Finds an object of the scene, active or not, by name or path.</summary>
        public static GameObject FindAny(string path) =>
            objects.FirstOrDefault(go => !go.destroyed && !go.isPrefab && Matches(go, path))
            ?? objects.FirstOrDefault(go => !go.destroyed && Matches(go, path));

        // ---------------- cloning ----------------

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            clone.name = src.name + "(Clone)";
            clone.transform.parentField = null;
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (!Building && clone.activeInHierarchy) Activate(clone, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true)
            {
                name = src.name, tag = src.tag, layer = src.layer, activeSelfField = src.activeSelfField
            };
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                map[c] = copy;
                go.Attach(copy);
                if (copy is Transform t) go.transform = t;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        public static FieldInfo[] AllFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            var owner = dst.gameObject;
            // Every instance field is copied, private and unserialized ones too, and references
            // into the cloned tree are remapped. Unity copies only serialized fields and leaves
            // the others at their initial values.
            foreach (var f in AllFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
            dst.gameObject = owner;
            if (dst is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++)
                        if (arr.GetValue(i) is Object e) arr.SetValue(map.TryGetValue(e, out var me) ? me : e, i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(e is Object eo && map.TryGetValue(eo, out var mo) ? mo : e);
                    return list;
                case IDictionary d when v.GetType().IsGenericType:
                    return Activator.CreateInstance(v.GetType(), d);
                default:
                    return v;
            }
        }
    }

    public static class Time
    {
        static float frameScale = 1f;
        internal static bool inFixedStep;
        public static float timeScale { get => frameScale; set => frameScale = value < 0 ? 0 : value; }
        public static float deltaTime => inFixedStep ? Engine.FrameTime : Engine.FrameTime * frameScale;
        public static float fixedDeltaTime => Engine.FrameTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// The Gizmos calls draw nothing here, unlike Unity, where they draw in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Print("Application.Quit");
            foreach (var mb in Engine.Live<MonoBehaviour>().ToList()) Engine.Send(mb, "OnApplicationQuit");
            Engine.QuitRequested = true;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 1, and Reset reseeds with 1, so every run repeats the same sequence,
        /// unlike Unity, whose seed differs between runs.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity, whose
        /// float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)rng.NextDouble();
    }

    public static class PlayerPrefs
    {
        /// <summary>The small file the values are kept in.</summary>
        public static string FilePath = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameHost", "playerprefs.txt");
        /// <summary>
        /// Only floats can be kept here, unlike Unity, which also stores ints and strings. Values
        /// go to a key=value text file rather than the platform store Unity uses.
        /// </summary>
        static Dictionary<string, float> values;

        static Dictionary<string, float> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, float>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('=');
                    if (parts.Length == 2 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f))
                        values[parts[0]] = f;
                }
            return values;
        }
        /// <summary>Forgets what was read, so the file is read again (a new run).</summary>
        public static void Reload() => values = null;
        public static float GetFloat(string key, float defaultValue) => Values().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Values()[key] = value;
        /// <summary>
        /// Values reach the file only through this call, unlike Unity, which also writes them when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "=" + p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => name.GetHashCode();
    }
}
