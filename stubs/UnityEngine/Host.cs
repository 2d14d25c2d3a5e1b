// Plain stand-in for the Unity engine: the host's part (frames, messages, destruction, cloning, scenes and the
// host calls the example and tests use), written from Unity's documented behaviour; Unity does not run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static bool inEndOfFrame;
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Every message that Debug received, as "Log: text", "Warning: text" or "Error: text".</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Whether Debug's messages are also written to the console.</summary>
        public static bool EchoLog = true;
        /// <summary>The scene that was loaded last.</summary>
        public static string ActiveScene { get; private set; } = "";

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // The live objects of the scene that are active in the hierarchy, in creation order.
        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => go.activeInHierarchy);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
                }
            }
            return list;
        }

        // ---- frames ----

        /// <summary>Runs one frame of the given length: input, Start, Update, coroutines, LateUpdate, physics,
        /// end of frame, destruction and a pending scene load.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    if (InvokeForResult(mb, "Start", null) is IEnumerator routine && mb.isActiveAndEnabled)
                        mb.StartCoroutine(routine);
                }
            }
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            // Physics steps once per frame here, after LateUpdate and with the frame's own delta
            // time, whereas Unity runs its fixed-timestep physics, zero or more steps per frame,
            // before Update.
            Physics.Step(Time.deltaTime);
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (KeyValuePair<Object, float> entry in delayedDestroy.ToArray())
            {
                if (Time.time >= entry.Value)
                {
                    delayedDestroy.Remove(entry);
                    Object.Destroy(entry.Key);
                }
            }
            // Pending destructions are carried out here after the end-of-frame coroutines have
            // run. Unity carries them out after the update loop but before rendering, so before
            // its WaitForEndOfFrame coroutines resume.
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!obj.destroyed)
                    obj.DestroyNow();
            }
            if (pendingScene != null)
                LoadPendingScene();
            Input.EndFrame();
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
                Frame(deltaTime);
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            float end = Time.time + seconds - deltaTime * 0.5f;
            while (Time.time < end)
                Frame(deltaTime);
        }

        /// <summary>Runs frames until the condition holds; waits in real time between frames so background work
        /// (web requests) can finish. False when it did not hold within the real-time limit.</summary>
        public static bool RunUntil(Func<bool> condition, float deltaTime = 1f / 30f, float realTimeoutSeconds = 10f)
        {
            DateTime limit = DateTime.UtcNow.AddSeconds(realTimeoutSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > limit)
                    return false;
                Frame(deltaTime);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Invoke(mb, message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (!c.finished && !mb.destroyed && mb.go.activeInHierarchy && Ready(c, endOfFrame))
                        StepCoroutine(c);
                }
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.atEndOfFrame != endOfFrame || Time.frameCount < c.resumeFrame || Time.time < c.resumeTime)
                return false;
            if (c.waitCoroutine != null && !c.waitCoroutine.finished)
                return false;
            return c.waitWWW == null || c.waitWWW.isDone;
        }

        // Runs the coroutine up to its next yield and notes what it waits for.
        internal static void StepCoroutine(Coroutine c)
        {
            while (!c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    return;
                }
                if (c.finished)
                    return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.Stop();
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitCoroutine = yielded as Coroutine;
                c.waitWWW = yielded as WWW;
                c.atEndOfFrame = yielded is WaitForEndOfFrame;
                c.resumeFrame = c.atEndOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                c.resumeTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                return;
            }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(InstanceMembers))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the named method of the component as the engine would (private ones too); false when it
        /// has none. A method with one parameter gets the value.</summary>
        internal static bool Invoke(Component c, string name, object value = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return false;
            Call(c, m, value);
            return true;
        }

        internal static object InvokeForResult(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            return m == null ? null : Call(c, m, value);
        }

        static object Call(Component c, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- life cycle ----

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb))
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy)
                Invoke(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive)
                    Awaken(c);
                else if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledFlag)
                        Invoke(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeFlag && !child.destroyed)
                    ActivationChanged(child.go, nowActive);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (b is MonoBehaviour mb && mb.awoken)
                Invoke(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        internal static void DestroyLater(Object obj, float time)
        {
            delayedDestroy.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyGameObject(child.go);
            for (int i = go.components.Count - 1; i >= 0; i--)
                RetireComponent(go.components[i]);
            Transform parent = go.transform.parent;
            if (parent != null)
                parent.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                return;
            }
            RetireComponent(c);
            c.go.components.Remove(c);
        }

        static void RetireComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabledFlag && mb.go.activeInHierarchy)
                    Invoke(mb, "OnDisable");
                mb.StopAllCoroutines();
                Invoke(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- serialized fields ----

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static IEnumerable<FieldInfo> ScriptFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceMembers))
                    yield return f;
            }
        }

        // As Unity's serializer leaves them: strings, arrays, lists and [Serializable] classes are never null.
        internal static void FillSerializedFields(object target, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in ScriptFields(target.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(target) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t);
                    FillSerializedFields(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(GameObject original, Component wanted = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject root = CloneTree(original, null, map);
            root.name = original.name + "(Clone)";
            root.transform.position = original.transform.position;
            root.transform.rotation = original.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map, 0);
            }
            foreach (Object copy in map.Values)
            {
                if (copy is Component c && !(c is Transform))
                    c.OnAdded();
            }
            if (root.activeInHierarchy)
                ActivationChanged(root, true);
            return wanted == null ? root : map[wanted];
        }

        static GameObject CloneTree(GameObject original, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeFlag = original.activeFlag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            if (parent != null)
                copy.transform.SetParent(parent.transform, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                if (c is Behaviour b)
                    ((Behaviour)cc).enabledFlag = b.enabledFlag;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.go, copy, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in ScriptFields(from.GetType()))
            {
                if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && !IsSerialized(f)))
                    continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
                return copy;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth < 7 && IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        // ---- scenes and resources ----

        /// <summary>Registers what a scene holds: loading it runs the builder. The build index is the order of
        /// registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name))
                sceneOrder.Add(name);
            scenes[name] = build;
        }

        /// <summary>Registers an asset for Resources.Load. A GameObject becomes a prefab: it leaves the scene (no
        /// messages, not found), and Instantiate makes live copies of it.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go)
                go.isPrefab = true;
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            return resources.TryGetValue(path, out Object asset) ? asset : null;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static void RequestScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= sceneOrder.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = sceneOrder[buildIndex];
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.isPrefab)
                    DestroyGameObject(go);
            }
            ActiveScene = name;
            build();
        }

        /// <summary>A new start: every object, scene request, log and time goes; registered scenes and resources
        /// stay; the engine services start afresh (PlayerPrefs are read back from their file).</summary>
        public static void Reset()
        {
            // Twice: an OnDestroy of the first pass may make a new object (a singleton's Instance).
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.isPrefab && go.transform.parent == null)
                        DestroyGameObject(go);
                }
            }
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            pendingScene = null;
            ActiveScene = "";
            Logs.Clear();
            Time.Reset();
            Input.ResetState();
            Physics.ResetState();
            PlayerPrefs.ResetState();
            Social.ResetState();
            SetScreen(1280, 720);
        }

        // ---- fields, as loading a scene sets them ----

        /// <summary>Adds a component as loading a scene does: its serialized fields (name, value pairs) are set
        /// before it wakes.</summary>
        public static T AddComponent<T>(GameObject go, params object[] fields) where T : Component
        {
            return (T)go.AddComponent(typeof(T), c =>
            {
                for (int i = 0; i < fields.Length; i += 2)
                    SetField(c, (string)fields[i], fields[i + 1]);
            });
        }

        /// <summary>Sets a field (any visibility, base classes too) or property by name.</summary>
        public static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, InstanceMembers);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
                PropertyInfo p = t.GetProperty(name, InstanceMembers);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Reads a field (any visibility, base classes too) or property by name.</summary>
        public static object GetField(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, InstanceMembers);
                if (f != null)
                    return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, InstanceMembers);
                if (p != null && p.CanRead)
                    return p.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
