// Stand-in for the Unity engine's player loop. EngineLoop itself is stand-in only: the host
// builds scenes and prefabs through it and steps frames of 1/60 s; the rest of the engine
// stand-in calls into it for life-cycle messages, coroutines, destroys, cloning and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> enabledSent = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> building;
        static string pendingScene;
        static float fixedAccumulator;

        public static Scene activeScene { get; private set; }

        // ---------------------------------------------------------------- host side

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>
        /// Runs build with life-cycle calls held back; then each script on the objects it made wakes
        /// (Awake, OnEnable) by DefaultExecutionOrder, then in creation order, unless it was
        /// registered as an asset.
        /// </summary>
        public static void Build(Action build)
        {
            var outer = building;
            building = new List<GameObject>();
            var made = building;
            try { build(); }
            finally { building = outer; }
            foreach (var c in made.SelectMany(go => go.components).OrderBy(c => c.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList())
                if (!c.go.destroyed && !c.go.isAsset && c.go.activeInHierarchy) WakeComponent(c);
        }

        /// <summary>Makes a hierarchy a prefab: it gets no life-cycle calls, physics or unloading.</summary>
        public static T MarkAsset<T>(T obj) where T : Object
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) SetAsset(go);
            return obj;
        }

        static void SetAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var child in go.transform.children) SetAsset(child.gameObject);
        }

        /// <summary>Live objects in creation order (not assets, not destroyed).</summary>
        public static IEnumerable<GameObject> LiveObjects => objects.Where(o => !o.isAsset && !o.destroyed);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.isQuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            float dt = FrameTime * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;

            fixedAccumulator += dt;
            // Only scripts that have started get FixedUpdate, and Start is sent after the fixed
            // steps. So a script woken during a frame gets Start in the next frame and its first
            // FixedUpdate no earlier than the frame after that. Unity calls Start before a
            // script's first FixedUpdate.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var c in Snapshot()) if (started.Contains(c) && Runs(c)) Send(c, "FixedUpdate");
                Physics2D.Step();
                Time.deltaTime = dt;
            }

            bool any = true;
            while (any)
            {
                any = false;
                foreach (var c in Snapshot())
                {
                    if (started.Contains(c) || !awoken.Contains(c) || !Runs(c)) continue;
                    started.Add(c);
                    any = true;
                    Send(c, "Start");
                }
            }

            foreach (var c in Snapshot()) if (started.Contains(c) && Runs(c)) Send(c, "Update");

            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.yieldFrame >= Time.frameCount) continue;
                bool ready = co.waitFor != null ? co.waitFor.done
                    : co.until != null ? co.until()
                    : Time.time >= co.resumeAt;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);

            Animator.StepAll();
            FlushDestroys();
            Input.EndFrame();

            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        /// <summary>Ends every object and clears the engine's state, for a fresh run in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            components.Clear();
            awoken.Clear();
            enabledSent.Clear();
            started.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            pendingScene = null;
            fixedAccumulator = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            errorCount = 0;
            Application.isQuitRequested = false;
            Resources.Clear();
            Physics2D.Clear();
            Social.Active = null;
            SceneManager.ClearListeners();
            Input.EndFrame();
            activeScene = default;
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        static void LoadSceneNow(string name)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Build(sceneBuilders[name]);
            activeScene = new Scene(name);
            SceneManager.RaiseLoaded(activeScene);
        }

        // ---------------------------------------------------------------- objects and messages

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        internal static Component NewComponent(Type type)
        {
            var c = (Component)Create(type);
            if (c is Behaviour b) b.InitEnabled();
            InitSerialized(c, 0);
            return c;
        }

        static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// As Unity's serialiser does, a serialised field left null gets an empty string, array or
        /// list, or a new instance of its serialisable class (seven levels deep at most).
        /// </summary>
        internal static void InitSerialized(object target, int depth)
        {
            // Unity's serialiser goes down to ten levels and warns when it passes that limit.
            // Here, fields below this depth are left null and no message is given.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsClass && !typeof(Object).IsAssignableFrom(t)) v = Create(t);
                    else continue;
                }
                if (!t.IsPrimitive && !t.IsEnum && !(v is string) && !(v is IEnumerable)) InitSerialized(v, depth + 1);
                f.SetValue(target, v);
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
        }

        internal static void WakeIfLive(GameObject go, Component c)
        {
            if (!go.isAsset && building == null && go.activeInHierarchy) WakeComponent(c);
        }

        static bool IsBuilding(GameObject go) => building != null && building.Contains(go.transform.root.gameObject);

        static bool Runs(Component c) => !c.destroyed && c.go.activeInHierarchy && !c.go.isAsset && (!(c is Behaviour b) || b.enabled);

        static List<Component> Snapshot() => components.Where(c => !c.destroyed && !c.go.isAsset).ToList();

        static void WakeComponent(Component c)
        {
            if (c.destroyed) return;
            if (awoken.Add(c)) Send(c, "Awake");
            if (!c.destroyed && (!(c is Behaviour b) || b.enabled) && c.go.activeInHierarchy && enabledSent.Add(c)) Send(c, "OnEnable");
        }

        static void WakeObject(GameObject go)
        {
            foreach (var c in go.components.ToArray()) WakeComponent(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) WakeObject(child.gameObject);
        }

        static void SleepObject(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (enabledSent.Remove(c)) Send(c, "OnDisable");
                if (c is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) SleepObject(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            bool now = go.activeInHierarchy;
            if (before == now || go.isAsset || go.destroyed || IsBuilding(go)) return;
            if (now) WakeObject(go);
            else SleepObject(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy || IsBuilding(b.go)) return;
            if (b.enabled) WakeComponent(b);
            else if (enabledSent.Remove(b)) Send(b, "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls a message by name on the type or its bases, private or public, if it has it.</summary>
        internal static bool Send(Component c, string message, object arg = null)
        {
            var m = FindMethod(c.GetType(), message);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
            try
            {
                var result = m.Invoke(c, args);
                // Any message that returns an IEnumerator starts a coroutine here, Update
                // included. Unity instead reports an error that Update cannot be a coroutine.
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException);
            }
            return true;
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void LogException(Exception e)
        {
            errorCount++;
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>How many script exceptions have been logged since the last Reset.</summary>
        public static int errorCount { get; private set; }

        static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.until = null;
            co.waitFor = null;
            co.resumeAt = float.NegativeInfinity;
            co.yieldFrame = Time.frameCount;
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                    case WaitUntil u: co.until = u.predicate; return;
                    case Coroutine other: if (other.done) continue; co.waitFor = other; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    // Every other yielded value waits one frame here, as null does. Unity resumes
                    // WaitForFixedUpdate after the fixed step and WaitForEndOfFrame at the end of
                    // the frame.
                    default: return;
                }
            }
            co.done = true;
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var obj in queue)
            {
                if (obj.destroyed) continue;
                // A queued Transform is skipped silently here. Unity logs an error saying the
                // transform component cannot be destroyed.
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
            }
        }

        /// <summary>
        /// This destroy path, like DestroyComponent, sends OnDisable but no OnDestroy. Unity sends
        /// OnDestroy to each destroyed script whose object had been active.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy && !go.isAsset) SleepObject(go);
            go.transform.parent?.children.Remove(go.transform);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) Forget(c);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (enabledSent.Remove(c)) Send(c, "OnDisable");
            if (c is MonoBehaviour m) StopCoroutines(m);
            c.go.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            awoken.Remove(c);
            enabledSent.Remove(c);
            started.Remove(c);
            if (c is MonoBehaviour m) StopCoroutines(m);
        }

        // ---------------------------------------------------------------- Instantiate

        /// <summary>
        /// Clones the original's whole hierarchy like Unity: new component instances given copies
        /// of the serialised fields, references inside the hierarchy pointing at their clones.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = CloneObject(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            if (parent != null) root.transform.SetParent(parent, placed);
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (building == null && root.activeInHierarchy) WakeObject(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = NewComponent(c.GetType());
                Attach(dst, nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneObject(child.gameObject, map, pairs);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace?.StartsWith("System") == true) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngineType(t));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate d:
                    return d.Target != null && map.TryGetValue(d.Target, out var target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in list) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            object copy = type.IsValueType ? value : Create(type);
            foreach (var f in SerializedFields(type))
                f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
