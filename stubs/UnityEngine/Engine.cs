// Stand-in for the Unity engine: the frame loop that Unity's player runs, driven by the host through
// Engine.Tick, with virtual time (nothing sleeps). Also Time and the lifecycle calls (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause), found by reflection at any access level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host drives (stand-in only; Unity's player does this itself).</summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);

        internal static Scene SceneForNewObjects { get { return SceneManager.SceneForNewObjects; } }

        public static bool QuitRequested { get; internal set; }

        /// <summary>The folder Resources.Load reads.</summary>
        public static string ResourcesPath { get; set; }

        /// <summary>Every URL given to Application.OpenURL.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>Every AudioClip name an AudioSource was asked to play.</summary>
        public static List<string> PlayedSounds { get; } = new List<string>();

        /// <summary>Makes Input.GetKeyDown(key) true during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Makes Input.touchCount 1 during the next frame: the player touches the screen.</summary>
        public static void Touch() { Input.Touch(); }

        public static void RegisterScene(string name, Action build) { SceneManager.builders[name] = build; }

        /// <summary>
        /// Runs one frame: time advances by seconds, then Start, Update, coroutines, LateUpdate, end of frame,
        /// pending destroys and scene loads.
        /// </summary>
        public static void Tick(float seconds)
        {
            Time.Advance(seconds);
            Input.BeginFrame();
            RunStarts();
            ForEachBehaviour("Update");
            Coroutines.RunFrame();
            ForEachBehaviour("LateUpdate");
            Coroutines.RunEndOfFrame();
            RunDestroys();
            SceneManager.RunPendingLoads();
            Input.EndFrame();
        }

        /// <summary>Raises OnApplicationPause(paused) on the behaviours of active objects.</summary>
        public static void Pause(bool paused)
        {
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && c.awake && !c.destroyed) Lifecycle.Call(c, "OnApplicationPause", paused);
        }

        /// <summary>For tests: destroys every object and clears scenes, coroutines, time, the quit flag,
        /// PlayerPrefs' cache and the recorded URLs and sounds.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllGameObjects())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            pendingDestroys.Clear();
            startQueue.Clear();
            Coroutines.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            QuitRequested = false;
            OpenedURLs.Clear();
            PlayedSounds.Clear();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static GameObject[] AllGameObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

        internal static void QueueStart(MonoBehaviour mb) { startQueue.Add(mb); }

        internal static void QueueDestroy(Object obj, float t) { pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + t)); }

        private static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (MonoBehaviour mb in startQueue.ToArray())
                {
                    if (mb.destroyed || mb.started) { startQueue.Remove(mb); continue; }
                    if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    startQueue.Remove(mb);
                    ran = true;
                    object result = Lifecycle.Call(mb, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
            }
        }

        private static void ForEachBehaviour(string method)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                        Lifecycle.Call(mb, method);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> pending in pendingDestroys.ToArray())
            {
                if (pending.Value > Time.exactTime) continue;
                pendingDestroys.Remove(pending);
                if (pending.Key) DestroyNow(pending.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Lifecycle.Deactivate(go);
                DestroyTree(go);
                go.transform.DetachForDestroy();
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (component != null)
            {
                Behaviour b = component as Behaviour;
                if (b != null && b.enabled && component.awake && component.gameObject.activeInHierarchy)
                    Lifecycle.Call(component, "OnDisable");
                if (component is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)component);
                if (component.awake) Lifecycle.Call(component, "OnDestroy");
                component.gameObject.RemoveComponent(component);
                component.destroyed = true;
            }
            else
            {
                Lifecycle.Call(obj, "OnDisable");
                Lifecycle.Call(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
                if (c.awake) Lifecycle.Call(c, "OnDestroy");
            }
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }
    }

    public static class Time
    {
        /// <summary>Kept as a double so that many small steps add up exactly enough for waits to end on time.</summary>
        internal static double exactTime;

        public static float time { get { return (float)exactTime; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            exactTime += seconds;
        }

        internal static void Reset()
        {
            exactTime = 0d;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    /// <summary>Finds and calls the lifecycle methods the way Unity does: by name, at any access level.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        private static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod &&
                        m.GetParameters().Length == (name == "OnApplicationPause" ? 1 : 0));
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls the named method if the object has one; an exception is logged, as Unity does.</summary>
        public static object Call(Object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active in the hierarchy.</summary>
        public static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awake)
            {
                c.awake = true;
                if (c is MonoBehaviour) Engine.QueueStart((MonoBehaviour)c);
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        /// <summary>Wakes the components of an object that just became active in the hierarchy, and its children's.</summary>
        public static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        /// <summary>OnDisable for an object about to leave the hierarchy's active part; its coroutines stop, as in Unity.</summary>
        public static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
                Behaviour b = c as Behaviour;
                if (b != null && b.enabled && c.awake && !c.destroyed) Call(c, "OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }
    }
}
