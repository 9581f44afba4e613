// Stand-in for Unity's engine: the player loop that the host drives. It keeps the objects of the
// loaded scenes, runs their lifecycle in Unity's order (Awake, OnEnable, Start, Update, coroutines,
// animation, LateUpdate, end-of-frame coroutines, destroys, scene loads), clones objects for
// Instantiate and loads scenes through builders that the host registers. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    /// <summary>
    /// Drives an imitation of Unity's player loop. Each Frame call steps the phases in order and
    /// resumes the coroutines whose wait names that phase, then runs queued destroys and any
    /// pending scene load. Instantiate clones a tree while the engine is suspended, then copies the
    /// serializable fields through a map, so that references inside the clone point at the clone.
    /// </summary>
    public static class Engine
    {
        internal const int PhaseFixed = 0, PhaseUpdate = 1, PhaseCoroutines = 2, PhaseAnimation = 3, PhaseLate = 4, PhaseEndOfFrame = 5, PhaseIdle = 6;
        public const float FrameTime = 1f / 60f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static int suspended;
        static string pendingScene;
        static int pendingSceneFrame;
        static AsyncOperation pendingOp;
        static bool initializersRun;

        internal static int frame, phase = PhaseIdle;
        internal static double realtime;

        /// <summary>The name of the loaded scene.</summary>
        public static string ActiveScene { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every exception a callback or coroutine threw, as Unity would log it.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Raised after a scene was built and woken.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Registers the builder that makes the objects of a scene when it loads.</summary>
        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Loads the first scene of the build at once, then runs the game's
        /// [RuntimeInitializeOnLoadMethod] methods, as Unity's player does at start.</summary>
        public static void Boot(string firstScene)
        {
            if (!builders.ContainsKey(firstScene)) throw new ArgumentException("No scene named " + firstScene);
            DoLoadScene(firstScene);
        }

        /// <summary>Forgets every object and pending action, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) MarkDestroyed(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            pendingScene = null; pendingOp = null; ActiveScene = null; QuitRequested = false; initializersRun = false;
            frame = 0; phase = PhaseIdle; realtime = 0; Time.timeScale = 1f; suspended = 0;
            Errors.Clear();
            Input.Reset();
            PlayerPrefs.Reload();
            Screen.width = 1920; Screen.height = 1080;
            Application.data = Application.defaultData;
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            frame++;
            realtime += FrameTime;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;

            // No FixedUpdate message is sent to MonoBehaviours in this stub, unlike Unity; the
            // fixed phase only resumes coroutines that wait on WaitForFixedUpdate.
            phase = PhaseFixed;
            ResumeCoroutines(PhaseFixed);
            UI.InputField.ProcessTyping(Input.TakeTyped());

            phase = PhaseUpdate;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m && !m.started && m.awoken && m.IsLive && m.isActiveAndEnabled)
                {
                    m.started = true;
                    // The value that Start returns is dropped, so a Start that returns IEnumerator
                    // does not run as a coroutine here, unlike Unity, which starts it as one.
                    SendMessage(m, "Start");
                }
            }
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && m.started && m.IsLive && m.isActiveAndEnabled) SendMessage(m, "Update");

            phase = PhaseCoroutines;
            ResumeCoroutines(PhaseCoroutines);

            phase = PhaseAnimation;
            foreach (Component c in components.ToArray())
                if (c.awoken && c.IsLive && c.go.activeInHierarchy && (c is not Behaviour b || b.enabled)) Call(() => c.EngineTick(Time.deltaTime));

            phase = PhaseLate;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && m.started && m.IsLive && m.isActiveAndEnabled) SendMessage(m, "LateUpdate");

            phase = PhaseEndOfFrame;
            ResumeCoroutines(PhaseEndOfFrame);

            phase = PhaseIdle;
            ProcessDestroys();
            if (pendingScene != null && frame >= pendingSceneFrame)
            {
                string scene = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null; pendingOp = null;
                DoLoadScene(scene);
                if (op != null) op.progress = 1f;
            }
            else if (pendingOp != null) pendingOp.progress = 0.9f;
            Input.EndFrame();
            if ((frame & 255) == 0) Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- scenes ----

        internal static void LoadScene(string name, AsyncOperation op)
        {
            if (!builders.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = name;
            pendingOp = op;
            pendingSceneFrame = op == null ? frame : frame + 1;
        }

        static void DoLoadScene(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.isAsset && !g.Root.persistent) { StopCoroutines(g); MarkDestroyed(g); }
            Compact();
            ActiveScene = name;
            int first = objects.Count;
            suspended++;
            try { builders[name](); }
            finally { suspended--; }
            foreach (GameObject g in objects.Skip(first).ToArray())
                if (g.transform.parent is null && g.IsLive && g.activeInHierarchy) Activate(g);
            // What the scene's Awakes destroyed (a second copy of a singleton) is gone before any Start.
            ProcessDestroys();
            SceneLoaded?.Invoke(name);
            if (!initializersRun)
            {
                initializersRun = true;
                RunInitializers();
            }
        }

        static void RunInitializers()
        {
            Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
            if (game == null) return;
            foreach (Type t in game.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Call(() => m.Invoke(null, null));
        }

        // ---- objects and lifecycle ----

        internal static void Register(GameObject g) => objects.Add(g);

        /// <summary>Makes a built hierarchy a prefab asset: outside every scene, never woken, only cloned.</summary>
        public static GameObject MakeAsset(GameObject g)
        {
            foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
            {
                t.go.isAsset = true;
                objects.Remove(t.go);
                components.RemoveAll(c => c.go == t.go);
            }
            return g;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            components.Add(c);
            if (suspended == 0 && c.go.IsLive && c.go.activeInHierarchy)
            {
                c.awoken = true;
                Call(c.EngineAwake);
                if (c is not Behaviour b || b.enabled) Call(c.EngineEnable);
            }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (suspended > 0 || !g.IsLive) return;
            if (nowActive) Activate(g);
            else Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy || !g.IsLive) return;
                if (c.destroyed) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c.EngineAwake);
                }
                if ((c is not Behaviour b || b.enabled) && g.activeInHierarchy && !c.destroyed) Call(c.EngineEnable);
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.go.activeSelf && g.activeInHierarchy) Activate(child.go);
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour m) m.StopAllCoroutinesInternal();
                if (c.awoken && (c is not Behaviour b || b.enabled)) Call(c.EngineDisable);
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.go.activeSelf) Deactivate(child.go);
        }

        static void StopCoroutines(GameObject g)
        {
            foreach (MonoBehaviour m in g.GetComponentsInChildren<MonoBehaviour>(true)) m.StopAllCoroutinesInternal();
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || pendingDestroy.Contains(o)) return;
            pendingDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g)
                    {
                        if (g.IsLive && g.activeInHierarchy) Deactivate(g);
                        StopCoroutines(g);
                        // No OnDestroy is sent to a destroyed GameObject here, unlike Unity; only
                        // OnDisable reaches its components, through Deactivate, and only when it
                        // was active.
                        MarkDestroyed(g);
                        g.transform.parent?.children.Remove(g.transform);
                    }
                    else if (o is Component c)
                    {
                        // A destroyed component gets neither OnDisable nor OnDestroy in this stub,
                        // where Unity sends both to an enabled behaviour.
                        if (c is MonoBehaviour m) m.StopAllCoroutinesInternal();
                        c.destroyed = true;
                        c.go.components.Remove(c);
                    }
                    else o.destroyed = true;
                }
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children) MarkDestroyed(child.go);
        }

        internal static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.go;
            if (g == null) return;
            if (g.transform.parent is not null)
            {
                Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.persistent = true;
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in components)
                if (c is T t && c.IsLive && c.go.activeInHierarchy) return t;
            return null;
        }

        /// <summary>Every live GameObject of the loaded scenes, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => g.IsLive);

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            // Only GameObjects and components can be cloned here, so Instantiate of anything else,
            // such as a ScriptableObject, throws in this stub; Unity's Instantiate clones such
            // objects.
            if (src == null) throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject dst;
            suspended++;
            try
            {
                dst = CloneTree(src, parent, map, pairs);
                dst.name = src.name + "(Clone)";
                foreach ((Component a, Component b) in pairs) CopyFields(a, b, map);
                if (place)
                {
                    dst.transform.position = position;
                    dst.transform.rotation = rotation;
                }
            }
            finally { suspended--; }
            if (suspended == 0 && dst.IsLive && dst.activeInHierarchy) Activate(dst);
            return original is GameObject ? dst : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag };
            if (!src.activeSelf) g.SetActive(false);
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            if (parent is not null)
            {
                g.transform.m_parent = parent;
                parent.children.Add(g.transform);
                g.persistent = false;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.go = g;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                g.components.Add(n);
                components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CloneTree(child.go, g.transform, map, pairs);
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == engineAssembly) return t.IsValueType || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a plain serializable class stays null in the clone, whereas Unity's
            // serializer, which has no null for custom classes, gives the clone a fresh instance
            // there.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 8) return v;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                if (a.Rank == 1)
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (!t.IsValueType && !t.IsSerializable) return v;
            object result = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(result, CopyValue(f.GetValue(v), map, depth + 1));
            return result;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] FindMethods(Type type, string method)
        {
            if (methodCache.TryGetValue((type, method), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            found = list.ToArray();
            methodCache[(type, method)] = found;
            return found;
        }

        /// <summary>Calls a method of the component by name, with no argument or one, as Unity's
        /// messages, animation events and persistent UnityEvent calls do. Returns whether it had one.</summary>
        internal static bool SendMessage(object target, string method, object arg = null)
        {
            MethodInfo[] ms = FindMethods(target.GetType(), method);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms.FirstOrDefault();
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { ConvertArg(arg, m.GetParameters()[0].ParameterType) };
            Call(() => m.Invoke(target, args));
            return true;
        }

        static object ConvertArg(object arg, Type t)
        {
            if (arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(arg)) return arg;
            return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- coroutines ----

        static void ResumeCoroutines(int p)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.ReadyIn(p)) c.Step();
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitObj;
        int waitPhase, waitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            Engine.coroutines.Add(this);
        }

        internal bool ReadyIn(int p)
        {
            if (waitObj is Coroutine) return false;
            if (waitObj is AsyncOperation op) return p == Engine.PhaseCoroutines && op.isDone;
            if (waitObj is WaitForSecondsRealtime w) return p == Engine.PhaseCoroutines && Engine.realtime >= w.until;
            return p == waitPhase && Engine.frame >= waitFrame;
        }

        internal void Step()
        {
            waitObj = null;
            while (!done)
            {
                if (!owner.IsLive || !owner.go.activeInHierarchy) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator e:
                        stack.Push(e);
                        continue;
                    case Coroutine c:
                        if (c.done) continue;
                        waitObj = c;
                        return;
                    case WaitForEndOfFrame _:
                        waitPhase = Engine.PhaseEndOfFrame;
                        waitFrame = Engine.phase < Engine.PhaseEndOfFrame ? Engine.frame : Engine.frame + 1;
                        return;
                    case WaitForFixedUpdate _:
                        waitPhase = Engine.PhaseFixed;
                        waitFrame = Engine.phase < Engine.PhaseFixed ? Engine.frame : Engine.frame + 1;
                        return;
                    case WaitForSecondsRealtime w:
                        w.until = Engine.realtime + w.seconds;
                        waitObj = w;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        waitObj = op;
                        return;
                    default:
                        waitPhase = Engine.PhaseCoroutines;
                        waitFrame = Engine.phase < Engine.PhaseCoroutines ? Engine.frame : Engine.frame + 1;
                        return;
                }
            }
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            foreach (Coroutine c in Engine.coroutines.ToArray())
                if (!c.done && c.waitObj == this) c.Step();
        }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        internal double until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        internal bool isDone => progress >= 1f;
    }
}
