// Stand-in for Unity's player loop: not a Unity type. It does what the player does between frames
// (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, Destroy at the end of the frame, scene
// loads) and holds what the host hands it: its scene and prefab builders, its data folder, where
// printed lines go. A frame runs as a task on the engine's own single-thread TaskScheduler, so that
// a ContinueWith started in a frame runs on this loop, as on Unity's main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long in game time, where Unity's frames take as long as
        /// they really take.
        /// </summary>
        public const float frameTime = 1f / 60f;

        /// <summary>Scene builders by scene name: each creates its scene's objects as the scene file holds them.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>Prefab builders by Resources path: each returns the prefab's root (or one of its components).</summary>
        public static readonly Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>();
        /// <summary>Where Debug lines, sounds and opened URLs are written.</summary>
        public static Action<string> output = Console.WriteLine;
        /// <summary>The host's data folder: PlayerPrefs, the bundle cache, the device id.</summary>
        public static string dataPath = ".";
        /// <summary>The game's Resources folder (data files, placeholder art).</summary>
        public static string resourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool quitRequested;

        internal static int building;
        internal static int buildingAsset;
        internal static int frameCount;
        internal static double time;
        internal static bool paused;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static double fixedTime;
        internal static string activeScene = "";

        /// <summary>Actions run at the start of every frame, before Start and Update (input, events, physics).</summary>
        internal static readonly List<Action> earlyUpdate = new List<Action>();
        /// <summary>Actions run when the engine is reset for a new run.</summary>
        internal static readonly List<Action> onReset = new List<Action>();

        /// <summary>Clears every object, scene, prefab and clock, as a new start of the player would.</summary>
        public static void Reset(string data)
        {
            foreach (GameObject go in sceneObjects.ToArray()) MarkDestroyed(go);
            foreach (Object a in assets.Values) if (a is GameObject ag) MarkDestroyed(ag); else if (a != null) a.destroyed = true;
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            assets.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingScene = null;
            pendingLoad = null;
            frameCount = 0;
            time = 0;
            fixedTime = 0;
            paused = false;
            quitRequested = false;
            activeScene = "";
            dataPath = data;
            System.IO.Directory.CreateDirectory(data);
            foreach (Action a in onReset.ToArray()) a();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
        }

        #region frames

        /// <summary>Runs one frame, then the continuations that the frame's tasks queued.</summary>
        public static void Frame()
        {
            var task = new Task(FrameBody);
            task.Start(scheduler);
            scheduler.RunPending();
            if (task.IsFaulted) throw task.Exception.InnerException;
        }

        /// <summary>Runs frames for the given number of seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        static void FrameBody()
        {
            if (paused) return;
            frameCount++;
            // Game time comes from the frame count, not from a clock, and timeScale never enters
            // it: frame 60 is at time 1.0 whatever the scale.
            time = frameCount * (double)frameTime;

            foreach (Action a in earlyUpdate.ToArray()) Guard(a);

            // Fixed steps are counted against unscaled time. With fixedDeltaTime 0.02 and frames
            // of 1/60 s, each frame runs zero or one step: frame 2 (time 0.0333) runs the step due
            // at 0.02, and frame 3 (time 0.05) runs the one at 0.04. Setting timeScale to 0 does
            // not stop FixedUpdate here, as it does in Unity.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.started && Alive(b) && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            }

            // Start runs after this frame's fixed steps, so a script started here gets its first
            // FixedUpdate in a later frame, still after its Start, as in Unity.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.awoken && Alive(b) && b.isActiveAndEnabled)
                {
                    b.started = true;
                    object r = Call(b, "Start");
                    if (r is IEnumerator e) StartCoroutine(b, e);
                }
            }

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Alive(b) && b.isActiveAndEnabled) Call(b, "Update");

            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > time + 1e-6) continue;
                invokes.Remove(inv);
                if (!Alive(inv.owner)) continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called."); continue; }
                Guard(() => m.Invoke(inv.owner, null));
            }

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Alive(b) && b.isActiveAndEnabled) Call(b, "LateUpdate");

            foreach (var d in destroyQueue.ToArray())
            {
                if (d.at > time + 1e-6) continue;
                destroyQueue.Remove(d);
                if (!Object.IsNull(d.obj)) DestroyNow(d.obj);
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingLoad;
                pendingScene = null;
                pendingLoad = null;
                LoadNow(name);
                op.isDone = true;
            }
        }

        static bool Alive(Component c) => !c.destroyed && c.m_gameObject != null && !c.m_gameObject.destroyed;

        /// <summary>Sends OnApplicationPause to the scene's scripts and stops or restarts the frames.</summary>
        public static void Pause(bool pause)
        {
            RunOnMain(() =>
            {
                paused = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.awoken && Alive(b) && b.isActiveAndEnabled) Call(b, "OnApplicationPause", pause);
                paused = pause;
            });
        }

        /// <summary>Sends OnApplicationQuit and ends the run.</summary>
        public static void Quit()
        {
            RunOnMain(() =>
            {
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.awoken && Alive(b) && b.isActiveAndEnabled) Call(b, "OnApplicationQuit");
                quitRequested = true;
            });
        }

        /// <summary>Runs an action on the engine's main loop, as a script running in a frame.</summary>
        public static void RunOnMain(Action action)
        {
            var task = new Task(() => Guard(action));
            task.Start(scheduler);
            scheduler.RunPending();
        }

        #endregion

        #region magic methods

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to every script on the object, as SendMessage does.</summary>
        internal static void Send(GameObject go, string name, object arg)
        {
            // When no script has the method, nothing happens and nothing is logged, where Unity's
            // SendMessage by default logs an error for a message with no receiver.
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (Alive(b)) Call(b, name, arg);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        #endregion

        #region objects

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) sceneObjects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects() => sceneObjects.Where(g => !g.destroyed);

        /// <summary>The scene's root objects in order, for the host's display.</summary>
        public static IEnumerable<GameObject> Roots() => sceneObjects.Where(g => !g.destroyed && g.transform.m_parent == null);

        internal static int RootIndex(Transform t) => Roots().ToList().IndexOf(t.gameObject);

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.components.Add(c);
        }

        internal static void AttachNew(GameObject go, Component c)
        {
            Attach(go, c);
            if (c is MonoBehaviour b && !go.isAsset) behaviours.Add(b);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);

            if (type == typeof(RectTransform))
            {
                if (go.transform is RectTransform r) return r;
                ReplaceTransform(go, new RectTransform());
                return go.transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(c);
            AttachNew(go, c);
            if (c is MonoBehaviour b && !go.isAsset)
            {
                if (building == 0 && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                    if (Alive(b) && b.isActiveAndEnabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
                }
            }
            return c;
        }

        internal static void ReplaceTransform(GameObject go, Transform t)
        {
            Transform old = go.m_transform;
            t.m_localPosition = old.m_localPosition;
            t.m_localRotation = old.m_localRotation;
            t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (Transform c in old.children) c.m_parent = t;
            go.components[go.components.IndexOf(old)] = t;
            t.m_gameObject = go;
            go.m_transform = t;
            old.destroyed = true;
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || !Alive(b)) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (!go.activeInHierarchy) return;
                if (Alive(b) && b.isActiveAndEnabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_activeSelf) ActivateTree(t.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                StopCoroutines(b);
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_activeSelf) DeactivateTree(t.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (building > 0 || go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        internal static void ParentChanged(GameObject go, bool was) => ActivityChanged(go, was);

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || b.m_gameObject == null || b.m_gameObject.isAsset || !(b is MonoBehaviour mb)) return;
            if (b.isActiveAndEnabled)
            {
                if (!b.awoken) { b.awoken = true; Call(mb, "Awake"); }
                if (Alive(b) && b.isActiveAndEnabled && !b.enableCalled) { b.enableCalled = true; Call(mb, "OnEnable"); }
            }
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is GameObject g && g.isAsset || obj is Component c && c.m_gameObject != null && c.m_gameObject.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            destroyQueue.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.m_parent?.children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                c.m_gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                }
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            go.destroyed = true;
            sceneObjects.Remove(go);
        }

        internal static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool rooted = name.StartsWith("/");
            path = path.Where(p => p.Length > 0).ToArray();
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 1; i >= 0; i--, t = t.m_parent)
                    if (t == null || t.gameObject.name != path[i]) { match = false; break; }
                if (match && (!rooted || t == null)) return go;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        /// <summary>Creates objects as a scene or prefab file would: no Awake until the whole build is done.</summary>
        public static void Build(Action build)
        {
            int first = sceneObjects.Count;
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            foreach (GameObject go in sceneObjects.Skip(first).ToArray())
                if (go.transform.m_parent == null && !go.destroyed) ActivateTree(go);
        }

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                return Serialization.CloneAsset(original);
            building++;
            Object clone;
            GameObject root;
            try
            {
                clone = Serialization.CloneHierarchy(original, out root);
                root.name = (original is GameObject og ? og.name : ((Component)original).gameObject.name) + "(Clone)";
            }
            finally { building--; }
            if (building == 0) ActivateTree(root);
            return clone;
        }

        /// <summary>Builds (once) and returns the prefab or data asset at a Resources path.</summary>
        internal static Object LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out Object a) && !Object.IsNull(a)) return a;
            if (!prefabs.TryGetValue(path, out Func<Object> builder)) return null;
            buildingAsset++;
            building++;
            try { a = builder(); }
            finally { building--; buildingAsset--; }
            assets[path] = a;
            return a;
        }

        internal static void RegisterAsset(string path, Object a) => assets[path] = a;

        /// <summary>Creates objects as a prefab asset (never awoken, only cloned), for a scene's prefab references.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAsset++;
            building++;
            try { return build(); }
            finally { building--; buildingAsset--; }
        }

        #endregion

        #region coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator e2 && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(e2);
                    continue;
                }
                c.waitingFor = y;
                c.yieldFrame = frameCount;
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (!Alive(c.owner) || !c.owner.m_gameObject.activeInHierarchy) { c.done = true; return false; }
            switch (c.waitingFor)
            {
                // The wait is measured in unscaled engine time, so timeScale does not lengthen it,
                // unlike Unity's WaitForSeconds, which counts scaled time.
                case WaitForSeconds _: return time + 1e-5 >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                // Any other yielded value, null included, resumes at the coroutine step of a later
                // frame, after that frame's Update, which is where Unity resumes a yield of null.
                default: return frameCount > c.yieldFrame;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == owner) c.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            // The due time is in unscaled engine time, so timeScale does not delay the call,
            // unlike Unity's Invoke. A delay of 0 runs at this frame's invoke step when Invoke is
            // called before that step (from Start or Update, for instance); when called from
            // LateUpdate or from an invoked method, it runs in the next frame.
            invokes.Add((owner, method, time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }

        #endregion

        #region scenes

        internal static AsyncOperation LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        /// <summary>Unloads the current scene (all but DontDestroyOnLoad objects) and builds the named one.</summary>
        public static void LoadNow(string name)
        {
            foreach (GameObject go in Roots().ToArray())
                if (!go.dontDestroyOnLoad) DestroyNow(go);
            activeScene = name;
            Build(scenes[name]);
        }

        #endregion

        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            public override int MaximumConcurrencyLevel => 1;

            public void RunPending()
            {
                while (true)
                {
                    Task t;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        t = queue.Dequeue();
                    }
                    TryExecuteTask(t);
                }
            }
        }
    }
}
