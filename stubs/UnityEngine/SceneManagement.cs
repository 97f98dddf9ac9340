// Stand-in for the Unity engine: UnityEngine.SceneManagement. A scene is a name; loading one drops the old
// scene's objects (except DontDestroyOnLoad ones), runs the builder the host registered for that name
// (Engine.RegisterScene) and raises sceneLoaded. Loads happen at the end of the frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;
        private readonly int sceneHandle;

        internal Scene(string name, int handle)
        {
            sceneName = name;
            sceneHandle = handle;
        }

        public string name { get { return sceneName; } }
        public int handle { get { return sceneHandle; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(this); } }

        public GameObject[] GetRootGameObjects()
        {
            int h = sceneHandle;
            return Engine.AllGameObjects().Where(go => go.transform.parent == null && go.scene.handle == h).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.sceneHandle == b.sceneHandle; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneHandle != b.sceneHandle; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return sceneHandle; }
    }

    public class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Scene> loaded = new List<Scene>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<KeyValuePair<AsyncOperation, int>> pendingAsync = new List<KeyValuePair<AsyncOperation, int>>();
        private static readonly Dictionary<AsyncOperation, KeyValuePair<string, LoadSceneMode>> asyncTargets =
            new Dictionary<AsyncOperation, KeyValuePair<string, LoadSceneMode>>();
        private static int nextHandle = 1;
        private static Scene active = NewScene("");
        private static Scene? building;

        /// <summary>
        /// This is a public field, not an event as in Unity, so assigning with = replaces every
        /// earlier handler, and code outside can invoke it.
        /// </summary>
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene SceneForNewObjects { get { return building ?? active; } }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return;
            pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        /// <summary>The load happens at the end of the next frame (later still while allowSceneActivation is false).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return null;
            AsyncOperation operation = new AsyncOperation();
            asyncTargets[operation] = new KeyValuePair<string, LoadSceneMode>(sceneName, mode);
            pendingAsync.Add(new KeyValuePair<AsyncOperation, int>(operation, Time.frameCount));
            return operation;
        }

        private static bool CanLoad(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        internal static bool IsLoaded(Scene scene) { return loaded.Contains(scene) || scene == Engine.DontDestroyScene; }

        private static Scene NewScene(string name)
        {
            Scene scene = new Scene(name, nextHandle++);
            loaded.Add(scene);
            return scene;
        }

        internal static void RunPendingLoads()
        {
            foreach (KeyValuePair<AsyncOperation, int> entry in pendingAsync.ToArray())
            {
                AsyncOperation operation = entry.Key;
                if (Time.frameCount <= entry.Value) continue;
                if (!operation.allowSceneActivation)
                {
                    // Progress jumps straight to 0.9 here, while in Unity it rises toward 0.9 as
                    // the load proceeds and then waits there until activation is allowed.
                    operation.progress = 0.9f;
                    continue;
                }
                pendingAsync.Remove(entry);
                KeyValuePair<string, LoadSceneMode> target = asyncTargets[operation];
                asyncTargets.Remove(operation);
                Load(target.Key, target.Value);
                operation.Complete();
            }
            foreach (KeyValuePair<string, LoadSceneMode> load in pending.ToArray())
            {
                pending.Remove(load);
                Load(load.Key, load.Value);
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in loaded.ToArray())
                {
                    foreach (GameObject go in old.GetRootGameObjects()) Engine.DestroyNow(go);
                    loaded.Remove(old);
                }
            }
            Scene scene = NewScene(sceneName);
            if (mode == LoadSceneMode.Single) active = scene;
            building = scene;
            try
            {
                builders[sceneName]();
            }
            finally
            {
                building = null;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
            pending.Clear();
            pendingAsync.Clear();
            asyncTargets.Clear();
            active = NewScene("");
            building = null;
            sceneLoaded = null;
        }
    }
}
