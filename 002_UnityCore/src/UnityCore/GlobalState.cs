using System.Collections;
using UnityCore.Component;
using UnityCore.Config;
using UnityCore.Event;
using UnityCore.Model;
using UnityCore.Service;
using UnityEngine;

namespace UnityCore
{
    /// <summary>
    /// Class responsible to manage the SimpleServices and ComplexServices.
    /// Provides a common place to retrieve and interact with all SharedServices registered on the application.
    /// </summary>
    public sealed class GlobalState
    {
        /// <summary>
        /// The single shared instance. Create throws while it is set, and Destroy clears it so
        /// Create can run again.
        /// </summary>
        private static GlobalState instance;

        private GSDescriptor gsDescriptor;

        private readonly ServiceRepository services = new ServiceRepository();

        /// <summary>
        /// Retrieve the current instance of the GlobalState.
        /// </summary>
        public static GlobalState Instance
        {
            get { return instance; }
        }

        public GlobalStateProxy Proxy { get; private set; }

        public ServiceRepository Services
        {
            get { return services; }
        }

        /// <summary>
        /// This Flag will turn True when the Global State is fully loaded.
        /// </summary>
        public static bool Ready
        {
            get
            {
                // Ready stays false in test mode because no descriptor is built there. Otherwise
                // it waits for the descriptor to report Initialized, not just for Create to
                // return.
                return Instance != null &&
                    Instance.gsDescriptor != null &&
                    Instance.gsDescriptor.Initialized;
            }
        }

        /// <summary>
        /// Constructors are essentially 'static', meaning don't call them directly and have them assigned 1:1 with a scene entry point.
        /// </summary>
        private GlobalState(bool runningTests)
        {
            // The proxy hosts coroutines for RunCoroutine. Outside tests it survives scene loads.
            // In tests it goes away with the scene.
            Proxy = new GameObject("UnityCore Proxy").AddComponent<GlobalStateProxy>();
            if (!runningTests)
                Object.DontDestroyOnLoad(Proxy.gameObject);
        }

        /// <summary>
        /// Create a new GlobalState instance.
        /// </summary>
        public static void Create(
            string servicesJSON,
            UnityCoreConfig config,
            PlatformData platformData,
            EnvironmentData environmentData
            )
        {
            if (instance != null) throw new System.Exception("GlobalState has already been initialized");

            // A gameId of "test" selects test mode. That mode skips the runtime settings and the
            // descriptor, and it registers services at once.
            bool runningTests = environmentData.gameId == "test";
            instance = new GlobalState(runningTests);

            // If this is a test we only register the services to avoid any possible states created with the initialization routine.
            if (runningTests)
            {
                instance.Services.RegisterFromJson(servicesJSON);
            }
            // If this is part of the actual game we use the normal way to create a new state.
            else
            {
                // In the normal path, services are not registered when Create returns. They are
                // registered only when the descriptor runs its initialize actions.
                instance.Initialize(servicesJSON, config, platformData, environmentData);
            }
        }

        /// <summary>
        /// Destroys a <see cref="GlobalState"/> and all its assets.
        /// </summary>
        public static void Destroy()
        {
            if (instance == null) throw new System.Exception("GlobalState has not been initialized yet");

            // DestroyImmediate removes the proxy at once, which also stops every coroutine started
            // through RunCoroutine.
            Object.DestroyImmediate(instance.Proxy.gameObject);
            instance = null;
        }

        /// <summary>
        /// Retrieve a SharedService by Type
        /// </summary>
        /// <returns>SharedService</returns>
        public static T Get<T>() where T : ISharedService
        {
            // Throws NullReferenceException if Create has not run or Destroy has cleared the
            // instance.
            return Instance.services.Get<T>();
        }

        /// <summary>
        /// Retrieve a logger instance by a Type identifier
        /// </summary>
        /// <param name="type">Typeof() this Name of the Type is used as name</param>
        /// <returns>Logger</returns>
        public static gs.log.Logger GetLogger(System.Type type)
        {
            return gs.LoggerFactory.GetLogger(type);
        }

        /// <summary>
        /// Retrieve a logger instance by a Name
        /// </summary>
        /// <param name="name">Name of the Logger</param>
        /// <returns>Logger</returns>
        public static gs.log.Logger GetLogger(string name)
        {
            return gs.LoggerFactory.GetLogger(name);
        }

        /// <summary>
        /// Run a IEnumerator within Monobehavior.
        /// </summary>
        /// <param name="enumerator"></param>
        /// <returns>The Coroutine object</returns>
        public static Coroutine RunCoroutine(IEnumerator enumerator)
        {
            // The coroutine lives on the proxy and stops when Destroy removes it. Throws if there
            // is no instance.
            return Instance.Proxy.StartCoroutine(enumerator);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize(string servicesJSON, UnityCoreConfig config, PlatformData platformData, EnvironmentData environmentData)
        {
            // These runtime settings are applied only outside test mode.
            Application.targetFrameRate = 60;
            Screen.fullScreen = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Input.multiTouchEnabled = false;

            gsDescriptor = new GSDescriptor(platformData, environmentData);
            gsDescriptor.ActionsOnInitialize.Add(
                () =>
                {
                    // Services must be registered before the config service is fetched. The base
                    // config must be registered before UpdateConfig runs.
                    Services.RegisterFromJson(servicesJSON);

                    Get<IConfigService>().RegisterBaseConfig(config);
                    Get<IConfigService>().UpdateConfig();
                }
            );
        }
    }
}
