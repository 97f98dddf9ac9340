using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using gs;
using UnityCore.Config;
using UnityCore.Event;
using UnityCore.Service.Event;

namespace UnityCore
{
    /// <summary>
    /// Builds the backend client from the classes the environment data's di list names, sets
    /// GS.Api and connects. Once connected it runs ActionsOnInitialize, turns Initialized true and
    /// dispatches a GSInitializedEvent, so handlers registered by those actions receive it.
    /// </summary>
    public class GSDescriptor
    {
        private static readonly gs.log.Logger logger = LoggerFactory.GetLogger<GSDescriptor>();

        private readonly List<EnvironmentData.DependencyObject> dependencies;
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public bool Initialized { get; private set; }

        public List<Action> ActionsOnInitialize { get; private set; }

        public GSDescriptor(PlatformData platformData, EnvironmentData environmentData)
        {
            ActionsOnInitialize = new List<Action>();
            dependencies = environmentData.di;

            var client = (GSClient)Resolve(typeof(Client));
            GS.Api = client;
            // The backend answers on a later frame, after the caller has added its actions.
            client.Connect(OnConnected, error => logger.Error("Connection failed: {0}", error));
        }

        private void OnConnected()
        {
            foreach (Action action in ActionsOnInitialize)
            {
                action();
            }

            Initialized = true;
            GlobalState.Get<IEventService>().Dispatch(new GSInitializedEvent(this));
        }

        /// <summary>
        /// One instance per interface: the class the di list names for it ("gsInterface" is the
        /// interface's full name, "gsClass" a type name, assembly-qualified outside this assembly),
        /// built with its constructor's parameters resolved the same way.
        /// </summary>
        private object Resolve(Type type)
        {
            object instance;
            if (!instances.TryGetValue(type, out instance))
            {
                string className = dependencies.First(dependency => dependency.gsInterface == type.FullName).gsClass;
                ConstructorInfo constructor = Type.GetType(className, true).GetConstructors()[0];
                object[] arguments = constructor.GetParameters().Select(parameter => Resolve(parameter.ParameterType)).ToArray();
                instance = constructor.Invoke(arguments);
                instances[type] = instance;
            }
            return instance;
        }
    }
}
