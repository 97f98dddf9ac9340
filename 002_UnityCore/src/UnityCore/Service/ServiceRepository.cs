/*
 * Builds the shared services from a JSON list and looks them up by interface. RegisterFromJson
 * deserializes each service as the concrete type named in the JSON and registers it under every
 * ISharedService-derived interface it implements. It calls Initialize on each service only after
 * all are registered, so services can look each other up while initializing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityCore.Utilities;

namespace UnityCore.Service {
public sealed class ServiceRepository {
    private class ServiceList {
        public ISharedService[] services;
    }

    private readonly Dictionary<Type, ISharedService> instances = new Dictionary<Type, ISharedService>();

    public T Get<T>() where T : ISharedService {
        // Throws KeyNotFoundException when no service is registered for T.
        return (T)instances[typeof(T)];
    }

    public void RegisterFromJson(string json) {
        var allServices = CreateAllServices(json);
        foreach(var service in allServices) {
            service.Initialize();
        }
    }

    private ISharedService[] CreateAllServices(string json) {
        var interfaceTypes = Reflection.GetDerivedInterfaces<ISharedService>().ToArray();

        var serializer = new JsonSerializer {
            TypeNameHandling = TypeNameHandling.Objects
        };

        ISharedService[] list;

        using(var reader = new JsonTextReader(new StringReader(json))) {
            list = serializer.Deserialize<ServiceList>(reader).services;
        }

        foreach(var service in list) {
            var serviceType = service.GetType();
            foreach(var type in interfaceTypes.Where(type => type.IsAssignableFrom(serviceType))) {
                // Add throws if two services implement the same interface.
                instances.Add(type, service);
            }
        }

        return list;
    }
}
}
