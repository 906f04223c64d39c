// Stand-in for the Unity engine: the part that the engine itself does in Unity and that here only
// host/ and tests use. The public members below (run a frame, set a frame's input, register scene
// builders and resources, make assets, name the PlayerPrefs file, reset) are not Unity API.
// The internal members are the stand-in's own frame loop, life cycle and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- for host/ and tests only ----

        /// <summary>Scene name to the builder that makes its objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static float FrameTime = 1f / 60f;
        public static int ScreenWidth = 1280, ScreenHeight = 768;
        /// <summary>The PlayerPrefs file; null keeps prefs in memory.</summary>
        public static string PrefsPath;
        public static bool QuitRequested;
        public static int FrameCount { get; private set; }
        public static int Vibrations;
        /// <summary>This frame's input; touches, keys and axes are cleared after each frame.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector3 Acceleration;
        /// <summary>Exceptions thrown by scripts: logged and kept, as Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static IReadOnlyList<GameObject> SceneObjects { get { return sceneObjects; } }
        public static IEnumerable<KeyValuePair<string, string>> Prefs { get { return PlayerPrefs.All; } }

        public static void AddResource(string path, Object asset) { resources[path] = asset; }
        public static Material NewMaterial(string name) { return new Material(name); }
        public static Sprite NewSprite(string name) { return new Sprite(name); }
        public static AudioClip NewClip(string name) { return new AudioClip(name); }
        public static string AnimatorState(Animator animator) { return animator.state; }
        public static void Seed(int seed) { Random.rng = new System.Random(seed); }

        /// <summary>Makes a hierarchy an asset: never found, updated or hit, only cloned.</summary>
        public static GameObject Asset(GameObject root)
        {
            root.isAsset = true;
            sceneObjects.Remove(root);
            foreach (Transform child in root.transform.children) Asset(child.gameObject);
            return root;
        }

        /// <summary>Runs a builder as a scene load does: Awake comes after all its objects are made.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            FlushAwake();
        }

        /// <summary>Loads a scene now (the first scene); scripts load through Application.LoadLevel.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyTree(go);
            loadedLevel = name;
            Build(Scenes[name]);
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            FrameCount++;
            float scaled = FrameTime * Time.timeScale;
            scaledTime += scaled;
            fixedAccum += scaled;
            StartPass();
            // Runs as many fixed steps as the scaled frame time holds, with no cap such as Unity's
            // Time.maximumDeltaTime.
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                finally { inFixedStep = false; }
                StartPass();
            }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            StartPass();
            Broadcast("LateUpdate");
            StartPass();
            ProcessDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            if (PlayerPrefs.dirty) PlayerPrefs.Save();
            Touches.Clear();
            KeysDown.Clear();
            Axes.Clear();
        }

        /// <summary>Back to an empty engine: every object destroyed, nothing registered, prefs in memory.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyTree(go);
            sceneObjects.Clear();
            unawoken.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            resources.Clear();
            Scenes.Clear();
            Touches.Clear();
            KeysDown.Clear();
            Axes.Clear();
            Errors.Clear();
            Physics.Reset();
            pendingLevel = null;
            loadedLevel = "";
            PrefsPath = null;
            PlayerPrefs.Forget();
            QuitRequested = false;
            Acceleration = Vector3.zero;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            RenderSettings.skybox = null;
            scaledTime = fixedAccum = 0;
            FrameCount = Vibrations = building = 0;
        }

        // ---- the stand-in's own workings ----

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string pendingLevel, loadedLevel = "";
        internal static bool inFixedStep;
        static int building;
        static bool flushing;
        static float scaledTime, fixedAccum;
        static readonly List<MonoBehaviour> unawoken = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        sealed class Invocation { public MonoBehaviour owner; public string method; public float due; }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                unawoken.Add(mb);
                FlushAwake();
            }
        }

        /// <summary>Awake for every script whose object is active, unless a build is under way.</summary>
        internal static void FlushAwake()
        {
            if (building > 0 || flushing) return;
            flushing = true;
            try
            {
                for (int i = 0; i < unawoken.Count;)
                {
                    MonoBehaviour mb = unawoken[i];
                    if (mb.destroyed || mb.owner.destroyed || mb.owner.isAsset) { unawoken.RemoveAt(i); continue; }
                    if (!mb.owner.activeInHierarchy) { i++; continue; }
                    unawoken.RemoveAt(i);
                    mb.awoken = true;
                    Call(mb, "Awake", null);
                    i = 0;
                }
            }
            finally { flushing = false; }
        }

        static void StartPass()
        {
            FlushAwake();
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy)
                    {
                        mb.started = true;
                        any = true;
                        Call(mb, "Start", null);
                    }
                FlushAwake();
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy) Call(mb, method, null);
        }

        internal static void SendMessage(GameObject go, string method, object arg)
        {
            // Scripts on an object that has been switched off still get the message, unlike Unity,
            // which sends no messages to inactive objects.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, method, arg);
        }

        static void Call(MonoBehaviour mb, string method, object arg)
        {
            MethodInfo m;
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == method && candidate.GetParameters().Length <= 1) { m = candidate; break; }
                methods[(type, method)] = m;
            }
            // A missing method is skipped with no error, unlike Unity, which logs one when Invoke
            // or a SendMessage that requires a receiver finds nothing to call.
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException, type.Name + "." + method); }
        }

        static void Report(Exception e, string where)
        {
            Errors.Add(e);
            Console.WriteLine(e.GetType().Name + " in " + where + ": " + e.Message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = mb };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e, co.owner.GetType().Name + " coroutine"); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            co.waitFor = co.routine.Current;
            co.resumeFrame = FrameCount + 1;
        }

        /// <summary>yield null, 0 or true waits a frame; an AsyncOperation waits until it is done.</summary>
        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.owner.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (FrameCount < co.resumeFrame) continue;
                // Any other yielded value, such as a nested Coroutine, resumes on the next frame,
                // unlike Unity, where yielding a coroutine waits for it to finish.
                if (co.waitFor is AsyncOperation op && !op.isDone) continue;
                Advance(co);
            }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new Invocation { owner = mb, method = method, due = scaledTime + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (scaledTime + 1e-6f < inv.due) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method, null);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            // Destroying a Transform or an asset is silently ignored, unlike Unity, which refuses
            // both with an error.
            if (!obj || obj is Transform) return;
            if (obj is GameObject go && go.isAsset) return;
            destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (!o) continue;
                    if (o is GameObject go)
                    {
                        go.transform.SetParentRaw(null);
                        DestroyTree(go);
                    }
                    else if (o is Component c)
                    {
                        c.owner.components.Remove(c);
                        c.destroyed = true;
                        // OnDestroy comes without the OnDisable that Unity sends first to an
                        // enabled script.
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
                    }
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components.ToArray())
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
            }
            sceneObjects.Remove(go);
        }

        /// <summary>
        /// Instantiate: a new object for every object of the hierarchy and a new instance of every
        /// component, with public and [SerializeField] fields copied, [Serializable] values deep-copied
        /// and references into the hierarchy pointed at the clones. The root is named "Name(Clone)".
        /// </summary>
        internal static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            building++;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = setPose ? position : source.transform.position;
                copy.transform.rotation = setPose ? rotation : source.transform.rotation;
            }
            finally { building--; }
            FlushAwake();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.SetParentRaw(parent.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                Attach(copy, n);
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclared(t, from, to, map, engineType);
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static void CopyDeclared(Type t, object from, object to, Dictionary<Object, Object> map, bool everything)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!everything && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType))) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        /// <summary>The field types Unity serializes.</summary>
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array from = (Array)value;
                Array to = Array.CreateInstance(t.GetElementType(), from.Length);
                for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), map), i);
                return to;
            }
            if (t.IsValueType || t == typeof(string) || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            object copy = Activator.CreateInstance(t, true);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType) CopyDeclared(b, value, copy, map, false);
            return copy;
        }
    }
}
