// Stand-in for the Unity player itself: the scene, object cloning, messages, the frame loop and coroutines,
// level loading, plus the small host API (Engine.*) that example/ and tests/ drive it with. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool buildingPrefab;
        internal static int frame;
        static int holdWake;
        static List<GameObject> pendingWake = new List<GameObject>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static string pendingLevel;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float wake;
        }

        // ---- host API ----

        /// <summary>Empties the world: objects, prefabs, levels, time, network, GUI, input, in-memory prefs, random seed.</summary>
        public static void Reset(int seed = 0)
        {
            scene.Clear(); destroyQueue.Clear(); pendingWake.Clear(); routines.Clear();
            prefabs.Clear(); levels.Clear();
            frame = 0; holdWake = 0; pendingLevel = null; buildingPrefab = false;
            Application.loadedLevelName = "";
            Random.rng = new System.Random(seed);
            Network.Reset(); Physics.Reset(); Input.Reset(); GUI.Reset(); PlayerPrefs.Reset(); cInput.Reset();
        }

        /// <summary>Registers a prefab: what build makes lives outside the scene (no Find, no messages, no Awake).</summary>
        public static GameObject Prefab(string name, Func<GameObject> build)
        {
            bool outer = buildingPrefab;
            buildingPrefab = true;
            try { var p = build(); p.name = name; prefabs[name] = p; return p; }
            finally { buildingPrefab = outer; }
        }

        /// <summary>Registers what Application.LoadLevel(name) builds.</summary>
        public static void Level(string name, Action build) => levels[name] = build;

        /// <summary>Runs the given number of frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Press(string key) => Input.held.Add(key);
        public static void Release(string key) => Input.held.Remove(key);
        public static void Mouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        /// <summary>The next OnGUI pass, the button with this text returns true once.</summary>
        public static void Click(string text) => GUI.clicked = text;
        /// <summary>The next TextField drawn returns this text.</summary>
        public static void Type(string text) => GUI.typed = text;
        /// <summary>The text of the labels, buttons and fields drawn by the last OnGUI pass.</summary>
        public static IReadOnlyList<string> Drawn => GUI.drawn;

        // ---- the engine ----

        internal static GameObject PrefabNamed(string name) => prefabs.TryGetValue(name, out var p) ? p : null;

        internal static Type TypeNamed(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? throw new ArgumentException("Can't add component because class '" + name + "' doesn't exist!");

        internal static IEnumerable<T> Live<T>() where T : Component =>
            scene.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

        internal static void Wake(GameObject go)
        {
            if (!go.live) return;
            if (holdWake > 0) { pendingWake.Add(go); return; }
            foreach (var c in go.components.ToList())
            {
                if (c.awoken) continue;
                c.awoken = true;
                if (c is MonoBehaviour b) Call(b, "Awake", new object[0]);
            }
        }

        static void Hold() => holdWake++;
        static void Release()
        {
            if (--holdWake > 0) return;
            var woken = pendingWake.ToList();
            pendingWake.Clear();
            woken.ForEach(Wake);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Hold();
            try
            {
                GameObject copy = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (position.HasValue) copy.transform.localPosition = position.Value;
                if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
                beforeAwake?.Invoke(copy);
                return map[original];
            }
            finally { Release(); }
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                var t = CloneTree(child.gameObject, map).transform;
                t.parentTransform = copy.transform;
                copy.transform.children.Add(t);
            }
            Wake(copy);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // Unity copies only what it serializes; other fields (Hashtable, ArrayList, Array) keep the clone's own initial value.
        static bool Serialized(Type t) => t.IsArray ? Serialized(t.GetElementType()) : t.IsPrimitive || t.IsEnum || t == typeof(string)
            || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine";

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            // A Material field gets its own copy here, whereas Unity's Instantiate keeps
            // references to assets outside the cloned hierarchy.
            if (value is Material m) return m.Copy();
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        static MethodInfo MethodNamed(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type);
            return value;
        }

        /// <summary>Calls the named method of a script, if it has one; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour b, string name, object[] args)
        {
            var m = MethodNamed(b.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            var a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                // Missing arguments become default values here, whereas Unity's SendMessage logs
                // an error when a method needs more parameters than it is given.
                a[i] = i < args.Length ? Coerce(args[i], t) : t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            try
            {
                if (m.Invoke(b, a) is IEnumerator routine) StartRoutine(b, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        /// <summary>Sends an engine message to every script of every active object.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Live<MonoBehaviour>()) if (!b.destroyed) Call(b, message, args);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
            r.frame = frame;
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
            return true;
        }

        static void Each(List<MonoBehaviour> all, string message)
        {
            foreach (var b in all)
                if (!b.destroyed && b.go.live && b.enabled && b.started) Call(b, message, new object[0]);
        }

        static void Frame()
        {
            frame++;
            Input.NextFrame();
            var all = Live<MonoBehaviour>().ToList();
            foreach (var b in all)
                if (!b.started && b.enabled && !b.destroyed && b.go.live) { b.started = true; Call(b, "Start", new object[0]); }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it as many times as
            // fixed steps fit in the elapsed time.
            Each(all, "FixedUpdate");
            Physics.Triggers();
            Physics.Mouse();
            Each(all, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || r.owner.go.destroyed) routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.wake && !Advance(r)) routines.Remove(r);
            }
            Each(all, "LateUpdate");
            Camera.Visibility();
            GUI.drawn.Clear();
            // OnGUI runs once per frame here, whereas Unity calls it for each GUI event, including
            // at least a layout pass and a repaint pass.
            Each(all, "OnGUI");
            GUI.clicked = null;
            DestroyQueued();
            if (pendingLevel != null) LoadLevel();
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in queued)
                {
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c && !(c is Transform)) { c.destroyed = true; c.go.components.Remove(c); }
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.parentTransform?.children.Remove(go.transform);
            scene.Remove(go);
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
        }

        static void LoadLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (var go in scene.ToList())
                if (!go.transform.root.gameObject.keep) DestroyTree(go);
            Application.loadedLevelName = name;
            Hold();
            try { if (levels.TryGetValue(name, out var build)) build(); }
            finally { Release(); }
            // The index passed is the level's registration order, not its build-settings index as
            // in Unity.
            Broadcast("OnLevelWasLoaded", levels.Keys.ToList().IndexOf(name));
        }
    }
}
