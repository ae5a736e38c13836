// Stand-in for the engine's player loop and scene loading, and the host-facing part the console
// host and the tests drive (scene registration, frames, triggers, quit). Messages are found by
// name on the runtime type, most-derived declaration first, whatever their access.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object waiting;
            public float remaining;
            public int startFrame;
            public Coroutine handle;
        }

        internal static readonly List<GameObject> Live = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int building;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static int frame;

        /// <summary>
        /// Async callbacks posted from other threads (a WebClient's events) run on the main thread
        /// during the next frame, as with the engine's own synchronization context.
        /// </summary>
        private class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            /// <summary>
            /// Only Post is queued for the main thread. Send falls through to the base
            /// SynchronizationContext, which runs the callback at once on the calling thread,
            /// whereas the engine's context, when called from another thread, waits for the main
            /// thread to run it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Enqueue((d, state));
            }

            public void Run()
            {
                while (posted.TryDequeue(out (SendOrPostCallback callback, object state) item))
                {
                    item.callback(item.state);
                }
            }
        }

        private static readonly MainThreadContext mainThread = new MainThreadContext();

        /// <summary>Exceptions thrown by messages, logged and kept as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static string ActiveScene { get; private set; } = string.Empty;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Drops every object not kept on load, builds the scene whole, then runs Awake and OnEnable.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered");
            }
            foreach (GameObject root in Live.Where(go => go.transform.parent == null && !go.keptOnLoad).ToList())
            {
                DestroyNow(root);
            }
            ActiveScene = name;
            int first = Live.Count;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in Live.Skip(first).ToList())
            {
                Awaken(go, false);
            }
        }

        /// <summary>Takes the object out of the scene: an asset that Instantiate clones.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                Live.Remove(t.gameObject);
            }
        }

        /// <summary>
        /// A frame never sends FixedUpdate and runs no physics step, so Rigidbody velocities move
        /// nothing; in the engine, FixedUpdate and the physics step run at fixed intervals
        /// alongside Update.
        /// </summary>
        public static void Frame(float step)
        {
            frame++;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            mainThread.Run();
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            // What this frame creates starts at once but gets its first Update next frame.
            List<MonoBehaviour> updating = behaviours.ToList();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in updating)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in updating)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Send(b, "LateUpdate");
                }
            }
            foreach (Object obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadScene(name);
                if (operation != null)
                {
                    // Progress jumps straight to 1 in the frame the scene loads; the engine's
                    // asynchronous load raises progress over several frames.
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!b.destroyed)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
        }

        /// <summary>Destroys every object (OnDisable, OnDestroy) and forgets scenes, invokes and coroutines.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Live.Where(go => go.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            Live.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Exceptions.Clear();
            pendingScene = null;
            pendingOperation = null;
            building = 0;
            Time.timeScale = 1f;
            ActiveScene = string.Empty;
        }

        /// <summary>Delivers a trigger message to both objects, each with the other's collider.</summary>
        public static void Trigger(GameObject a, GameObject b, string message)
        {
            // No Rigidbody, isTrigger or overlap check is made, and a missing Collider just passes
            // null. The message therefore reaches both objects whatever they carry, while the
            // engine raises trigger messages only for colliders that actually meet.
            Collider colliderA = a.GetComponent<Collider>();
            Collider colliderB = b.GetComponent<Collider>();
            foreach (MonoBehaviour m in a.components.OfType<MonoBehaviour>().ToList())
            {
                Send(m, message, colliderB);
            }
            foreach (MonoBehaviour m in b.components.OfType<MonoBehaviour>().ToList())
            {
                Send(m, message, colliderA);
            }
        }

        public static GameObject FindByName(string name)
        {
            return Live.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal static void Register(GameObject go)
        {
            Live.Add(go);
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            if (!scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered");
            }
            pendingScene = name;
            pendingOperation = operation;
        }

        internal static void Added(Component component)
        {
            if (building == 0 && component.gameObject.activeInHierarchy)
            {
                Wake(component);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (building > 0 || was == now)
            {
                return;
            }
            if (now)
            {
                Awaken(go, true);
            }
            else
            {
                Disable(go);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (building == 0 && behaviour is MonoBehaviour m && m.awoken && m.gameObject.activeInHierarchy)
            {
                Send(m, m.enabledFlag ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Awake (once) and OnEnable for the object's components, then its active children when asked.</summary>
        private static void Awaken(GameObject go, bool children)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                Wake(c);
            }
            if (children)
            {
                foreach (Transform child in go.transform)
                {
                    Awaken(child.gameObject, true);
                }
            }
        }

        private static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed)
            {
                return;
            }
            if (!m.awoken)
            {
                m.awoken = true;
                behaviours.Add(m);
                Send(m, "Awake");
            }
            if (m.enabledFlag && m.gameObject.activeInHierarchy)
            {
                Send(m, "OnEnable");
            }
        }

        /// <summary>OnDisable for the object's components and its children that were active.</summary>
        private static void Disable(GameObject go)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
            {
                routines.RemoveAll(r => r.owner == m);
                if (m.awoken && m.enabledFlag)
                {
                    Send(m, "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelfFlag)
                {
                    Disable(child.gameObject);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null)
            {
                destroyQueue.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Disable(go);
                }
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true).Reverse())
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        Forget(c);
                    }
                    t.gameObject.destroyed = true;
                    Live.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && m.enabledFlag && m.gameObject.activeInHierarchy)
                {
                    Send(m, "OnDisable");
                }
                // Nothing stops a Transform from being removed here; the engine refuses to destroy
                // a Transform and reports an error instead.
                Forget(c);
                c.gameObject.components.Remove(c);
            }
        }

        private static void Forget(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.awoken)
                {
                    Send(m, "OnDestroy");
                }
                behaviours.Remove(m);
                invokes.RemoveAll(i => i.target == m);
                routines.RemoveAll(r => r.owner == m);
            }
            c.destroyed = true;
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.Log(e.InnerException.ToString());
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeCall { target = target, method = method, time = time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToList())
            {
                if (!invokes.Contains(call))
                {
                    continue;
                }
                call.time -= Time.deltaTime;
                if (call.time > 0f)
                {
                    continue;
                }
                if (call.repeat > 0f)
                {
                    call.time += call.repeat;
                }
                else
                {
                    invokes.Remove(call);
                }
                Send(call.target, call.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body, startFrame = frame, handle = new Coroutine() };
            routines.Add(routine);
            Step(routine);
            return routine.handle;
        }

        private static void RunCoroutines()
        {
            foreach (Routine routine in routines.ToList())
            {
                if (!routines.Contains(routine) || routine.startFrame == frame)
                {
                    continue;
                }
                if (routine.waiting is WaitForSeconds)
                {
                    routine.remaining -= Time.deltaTime;
                    if (routine.remaining > 0f)
                    {
                        continue;
                    }
                }
                else if (routine.waiting is AsyncOperation operation && !operation.isDone)
                {
                    continue;
                }
                else if (routine.waiting is Coroutine inner && !inner.done)
                {
                    continue;
                }
                // Every other yielded value resumes the routine on the next frame's pass. In the
                // engine, an end-of-frame wait resumes within the same frame, and a fixed-update
                // wait resumes after the physics step.
                Step(routine);
            }
        }

        private static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Exceptions.Add(e);
                Debug.Log(e.ToString());
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                routine.handle.done = true;
                return;
            }
            routine.waiting = routine.body.Current;
            if (routine.waiting is WaitForSeconds wait)
            {
                routine.remaining = wait.seconds;
            }
        }

        /// <summary>Clones the whole hierarchy; references into it point at the clones.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CopyObject(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                building--;
            }
            Awaken(copy, true);
            return (T)map[original];
        }

        private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfFlag = source.activeSelfFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component added = copy.AddComponent(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)added).enabledFlag = b.enabledFlag;
                }
                map[c] = added;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields: public ones and [SerializeField] ones, delegates aside.</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (!serialized || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                   || t == typeof(Transform);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string _:
                    return value;
                // The clone gets a new, empty event, so listeners stored on the original are not
                // carried over; the engine's Instantiate copies an event's persistent listeners.
                case Events.UnityEventBase _:
                    return Activator.CreateInstance(value.GetType());
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // An instance of a class not marked [Serializable] is returned as is, so the original
            // and the clone share it; the engine does not serialize such a field, and the clone
            // keeps its own default.
            return value;
        }
    }
}
