// Stands in for the Unity engine's player loop. Not part of Unity's API: the host (and the tests)
// drive the engine through it. It keeps the live objects, sends the messages (Awake, OnEnable,
// Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy and the application and network
// messages) by name through reflection, runs coroutines and Invoke, loads the scenes the host
// registered, and advances time by a fixed step per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double time;
        }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<GameObject> _built = new List<GameObject>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<Action> _posted = new List<Action>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static int _building;
        static string _nextScene;

        internal static double time;
        internal static float deltaTime = 0.02f;
        internal static int frameCount;

        /// <summary>Every line the engine printed, newest last.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>The label of the OnGUI button the next frame presses.</summary>
        public static string guiPress;

        public static string sceneName { get; private set; }

        public static bool quitRequested { get; internal set; }

        /// <summary>The live objects of the scene (prefabs excluded), in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return _objects; }
        }

        #region Objects and their lifecycle
        internal static void Created(GameObject go)
        {
            if (_building > 0)
            {
                go.pending = true;
                _built.Add(go);
            }
            else
            {
                _objects.Add(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (!(c is MonoBehaviour b) || go.pending || go.asset)
                return;
            behaviours.Add(b);
            if (go.activeInHierarchy)
                Wake(b);
        }

        /// <summary>
        /// Runs build with the lifecycle held back: the objects it creates get Awake and OnEnable
        /// when it returns, in creation order, as a scene load or Instantiate gives them.
        /// </summary>
        public static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                if (--_building == 0)
                    Release();
            }
        }

        static void Release()
        {
            GameObject[] created = _built.ToArray();
            _built.Clear();
            foreach (GameObject go in created)
            {
                if (go.asset || go.destroyed)
                    continue;
                go.pending = false;
                _objects.Add(go);
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b)
                        behaviours.Add(b);
                }
            }
            foreach (GameObject go in created)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && !go.asset && !b.destroyed && go.activeInHierarchy)
                        Wake(b);
                }
            }
        }

        /// <summary>
        /// Makes root and its children an asset, as a prefab is: never awoken nor found, only
        /// copied by Instantiate. With a path, Resources.Load finds it there.
        /// </summary>
        public static GameObject Prefab(GameObject root, string resourcePath = null)
        {
            MarkAsset(root);
            if (resourcePath != null)
                Resources.registered[resourcePath] = root;
            return root;
        }

        static void MarkAsset(GameObject go)
        {
            go.asset = true;
            _objects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                    behaviours.Remove(b);
            }
            foreach (Transform child in go.transform.children)
                MarkAsset(child.gameObject);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledField && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.pending || go.asset || go.destroyed || go.activeInHierarchy == wasActive)
                return;
            var nodes = new List<GameObject> { go };
            for (int i = 0; i < nodes.Count; i++)
            {
                foreach (Transform child in nodes[i].transform.children)
                {
                    if (child.gameObject.activeSelf)
                        nodes.Add(child.gameObject);
                }
            }
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed)
                        continue;
                    if (node.activeInHierarchy)
                    {
                        Wake(b);
                    }
                    else
                    {
                        Sleep(b);
                        StopCoroutines(b);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || b.gameObject.pending || b.gameObject.asset || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabledField)
                Wake(b);
            else
                Sleep(b);
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, b))
                    c.done = true;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj) && !_toDestroy.Contains(obj))
                _toDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (_toDestroy.Count > 0)
            {
                Object[] batch = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                go.transform._parent?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            _objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Sleep(b);
                if (b.awoken)
                    Send(b, "OnDestroy");
                StopCoroutines(b);
                behaviours.Remove(b);
                invokes.RemoveAll(i => ReferenceEquals(i.target, b));
            }
            c.destroyed = true;
        }
        #endregion

        #region Scenes
        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        internal static void RequestScene(string name)
        {
            _nextScene = name;
        }

        /// <summary>Destroys what DontDestroyOnLoad does not keep, then builds the scene.</summary>
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy)
                    DestroyNow(go);
            }
            sceneName = name;
            Build(build);
        }
        #endregion

        #region Frames
        /// <summary>
        /// Runs one frame: time moves by one step (1/50 s, or 1/targetFrameRate). What was destroyed
        /// between frames is gone before it starts.
        /// </summary>
        public static void Step()
        {
            ProcessDestroys();
            // The step is fixed (0.02 s, or 1/targetFrameRate when that is above 0) and is never
            // measured; in Unity, deltaTime is the real time the last frame took.
            deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 0.02f;
            time += deltaTime;
            frameCount++;
            Input.NextFrame();
            Action[] posted = _posted.ToArray();
            _posted.Clear();
            foreach (Action a in posted)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            RunStarts();
            // FixedUpdate runs exactly once per frame with the frame's step, unlike Unity, which
            // runs it zero or more times per frame on its own fixedDeltaTime clock.
            Each("FixedUpdate");
            Physics2DWorld.Simulate(deltaTime);
            RunStarts();
            // No LateUpdate message is sent after this, although Unity calls LateUpdate on every
            // active and enabled script each frame.
            Each("Update");
            foreach (GameObject go in _objects.ToArray())
            {
                Animation animation = go.activeInHierarchy ? go.GetComponent<Animation>() : null;
                if (animation != null && animation.enabled)
                    animation.Tick(deltaTime);
            }
            RunInvokes();
            RunCoroutines();
            GUI.pressed = guiPress;
            guiPress = null;
            // OnGUI is sent once per frame, unlike Unity, which calls it several times per frame,
            // once per GUI event such as layout and repaint.
            Each("OnGUI");
            GUI.pressed = null;
            ProcessDestroys();
            if (_nextScene != null)
            {
                string scene = _nextScene;
                _nextScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Runs frames until that much game time has passed or the game quits.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end && !quitRequested)
                Step();
        }

        /// <summary>Runs action at the start of the next frame, as the engine delivers its events.</summary>
        internal static void Post(Action action)
        {
            _posted.Add(action);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    Send(b, message);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation call in invokes.ToArray())
            {
                if (time + 1e-6 < call.time || !invokes.Remove(call) || Object.IsNull(call.target))
                    continue;
                MethodInfo m = FindMethod(call.target.GetType(), call.method);
                if (m != null)
                    Call(call.target, m, new object[0]);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.ready)
                    Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Resume(Coroutine c)
        {
            c.waitFor = null;
            c.waitWww = null;
            c.resumeTime = 0;
            c.resumeFrame = frameCount + 1;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    c.resumeTime = time + wait.seconds;
                    break;
                case Coroutine child:
                    c.waitFor = child;
                    break;
                case IEnumerator nested:
                    c.waitFor = c.owner.StartCoroutine(nested);
                    break;
                case WWW www:
                    c.waitWww = www;
                    break;
            }
        }

        /// <summary>Sends OnApplicationQuit, as the engine does when the application ends.</summary>
        public static void Quit()
        {
            quitRequested = true;
            Broadcast("OnApplicationQuit");
        }
        #endregion

        #region Messages
        /// <summary>Sends a message to every script on an active object, enabled or not.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                    Send(b, message, args);
            }
        }

        internal static bool Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null)
                return false;
            if (!Network.isServer && m.IsDefined(typeof(Networking.ServerCallbackAttribute)))
                return true;
            Call(target, m, args);
            return true;
        }

        /// <summary>The most derived method of that name, private ones included.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && (found == null || m.GetParameters().Length > found.GetParameters().Length))
                        found = m;
                }
            }
            _methods[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Calls m with args, missing trailing ones taking their defaults. An exception is logged
        /// and the frame goes on, as in the engine; a returned IEnumerator starts as a coroutine.
        /// </summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            var callArgs = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i < args.Length)
                    callArgs[i] = args[i];
                else if (ps[i].HasDefaultValue)
                    callArgs[i] = ps[i].DefaultValue;
                else if (ps[i].ParameterType.IsValueType)
                    callArgs[i] = Activator.CreateInstance(ps[i].ParameterType);
            }
            try
            {
                object result = m.Invoke(target, callArgs);
                // Any sent message that returns an IEnumerator runs as a coroutine here, while
                // Unity accepts a coroutine only from some messages such as Start and logs an
                // error for others such as Update.
                if (result is IEnumerator routine && target is MonoBehaviour b)
                    b.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Print(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static void Print(string line)
        {
            Console.WriteLine(line);
            log.Add(line);
            if (log.Count > 20000)
                log.RemoveRange(0, 10000);
        }
        #endregion

        /// <summary>Starts over: every object destroyed, time 0, empty prefs, no connection. For tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            _objects.Clear();
            _built.Clear();
            _toDestroy.Clear();
            _posted.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            _building = 0;
            _nextScene = null;
            time = 0;
            deltaTime = 0.02f;
            frameCount = 0;
            quitRequested = false;
            guiPress = null;
            log.Clear();
            Application.targetFrameRate = -1;
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Random.Reset();
            Network.Reset();
        }
    }
}
