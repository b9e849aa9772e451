// Stand-in for the game engine's player loop (frames, messages, coroutines, scene loading), which
// can't be had here. The host registers a builder for each scene and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1.0f / 60.0f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly List<string> _sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static string _pendingScene;
        private static bool _isBuilding;

        public static int FrameCount { get; private set; }
        public static double Now { get; private set; }
        public static string SceneName { get; private set; }

        // Exceptions thrown by the game's messages and coroutines, logged as the engine does.
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void AddScene(string name, Action build)
        {
            _sceneNames.Add(name);
            _sceneBuilders[name] = build;
        }

        // Every live GameObject at the top of its hierarchy, in creation order.
        public static IEnumerable<GameObject> Roots()
        {
            return objects.Where(o => o.transform.parent == null).ToList();
        }

        public static IEnumerable<Component> Components()
        {
            return objects.ToList().SelectMany(o => o.components).Where(c => !c.destroyed).ToList();
        }

        public static void Reset()
        {
            objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _nextFrame.Clear();
            _sceneNames.Clear();
            _sceneBuilders.Clear();
            _pendingScene = null;
            Errors.Clear();
            FrameCount = 0;
            Now = 0;
            SceneName = null;
            Input.Clear();
            PlayerPrefs.Reset();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        public static void Frame()
        {
            FrameCount++;
            Now = FrameCount * (double)FrameTime;

            List<Action> answers = _nextFrame.ToList();
            _nextFrame.Clear();
            foreach (Action answer in answers)
            {
                Guard(answer);
            }

            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (behaviour.awoken && !behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }

            foreach (Rigidbody2D body in Components().OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy))
            {
                // Bodies move only by their velocity, once per frame, with no gravity, drag,
                // collisions or fixed timestep, unlike Unity's 2D physics, which steps in
                // FixedUpdate and applies gravity by default.
                body.transform.position += (Vector3)body.velocity * FrameTime;
            }

            foreach (Coroutine coroutine in _coroutines.ToList())
            {
                if (!coroutine.stopped && coroutine.frame < FrameCount && Now >= coroutine.resumeAt - 1e-6)
                {
                    Step(coroutine);
                }
            }
            _coroutines.RemoveAll(c => c.stopped);

            Input.Clear();

            foreach (Object obj in _destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            _destroyQueue.Clear();

            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Loads a scene now: everything not kept is destroyed, the new scene is built, then its
        // behaviours get Awake and every behaviour gets OnLevelWasLoaded.
        public static void LoadScene(string name)
        {
            if (!_sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' is not in the build.");
                return;
            }
            foreach (GameObject root in Roots().Where(r => !r.keepOnLoad))
            {
                DestroyNow(root);
            }

            SceneName = name;
            int first = _behaviours.Count;
            _isBuilding = true;
            try
            {
                _sceneBuilders[name]();
            }
            finally
            {
                _isBuilding = false;
            }

            foreach (MonoBehaviour behaviour in _behaviours.Skip(first).ToList())
            {
                Awake(behaviour);
            }
            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (Runs(behaviour))
                {
                    Send(behaviour, "OnLevelWasLoaded", _sceneNames.IndexOf(name));
                }
            }
        }

        // Calls one of the behaviour's own message methods, found by name, if it has one.
        public static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, args));
            }
        }

        internal static void LoadLevel(string name)
        {
            _pendingScene = name;
        }

        internal static void NextFrame(Action action)
        {
            _nextFrame.Add(action);
        }

        internal static void Added(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                _behaviours.Add(behaviour);
                Awake(behaviour);
            }
        }

        internal static void Activated(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                Awake(behaviour);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because '" + owner.name + "' is inactive.");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(GameObject gameObject)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                coroutine.stopped |= IsUnder(coroutine.owner.gameObject, gameObject);
            }
        }

        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            bool wasBuilding = _isBuilding;
            _isBuilding = true;
            GameObject copy = Copy(source, null, copies);
            _isBuilding = wasBuilding;

            // References into the copied hierarchy point at the copies, as the engine does.
            foreach (Component component in copies.Values.OfType<Component>())
            {
                foreach (FieldInfo field in CopiedFields(component.GetType()))
                {
                    Object value = field.GetValue(component) as Object;
                    if (value != null && copies.ContainsKey(value))
                    {
                        field.SetValue(component, copies[value]);
                    }
                }
            }
            Activated(copy);
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component clone = copy.AddComponent(component.GetType());
                // Every instance field declared below MonoBehaviour or Component is copied,
                // private and non-serialized ones included, whereas Unity's Instantiate clones
                // only serialized fields and leaves the rest at their initial values.
                foreach (FieldInfo field in CopiedFields(component.GetType()))
                {
                    field.SetValue(clone, field.GetValue(component));
                }
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (; type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        private static bool IsUnder(GameObject gameObject, GameObject ancestor)
        {
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                if (t.gameObject == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void Awake(MonoBehaviour behaviour)
        {
            if (!_isBuilding && !behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        private static void Step(Coroutine coroutine)
        {
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutine.stopped = true;
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.frame = FrameCount;
            // Only WaitForSeconds delays the routine here; any other yielded value, a nested
            // IEnumerator or a Coroutine included, resumes it on the next frame, unlike Unity,
            // which waits for a yielded Coroutine to finish.
            coroutine.resumeAt = wait == null ? 0 : Now + wait.seconds;
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject == null)
            {
                Component component = (Component)obj;
                Gone(component);
                component.gameObject.components.Remove(component);
                return;
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component component in gameObject.components)
            {
                Gone(component);
            }
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null);
            objects.Remove(gameObject);
        }

        private static void Gone(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                _coroutines.ForEach(c => c.stopped |= c.owner == behaviour);
                _behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        // Runs game code as the engine does: an exception is logged and kept, and the caller goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(error);
                Debug.LogError(error.ToString());
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Frame count times 1/60, so it follows simulated frames only, where Unity's Time.time
        /// builds up from measured frame durations.
        /// </summary>
        public static float time { get { return (float)Engine.Now; } }
        /// <summary>
        /// Always the fixed 1/60 of a second, where Unity reports the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class Application
    {
        // Loads the scene at the end of the current frame.
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output, and LogError below adds an "ERROR: " prefix, whereas
            // Unity writes these to its Console window and player log.
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A plain field with no effect here, whereas in Unity setting it controls whether the
        /// device screen dims when idle.
        /// </summary>
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
