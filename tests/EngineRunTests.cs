using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityCore;
using UnityCore.Component;
using UnityCore.Config;
using UnityCore.Model;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Game components run through the engine stand-in's frames: Start, a wait for the global state,
/// delays in virtual time, and a prefab copied by Instantiate.
/// </summary>
[Collection("Engine")]
public class EngineRunTests
{
    public EngineRunTests()
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "engine-tests-" + System.Guid.NewGuid().ToString("N"));
        Application.internetReachability = NetworkReachability.NotReachable;
    }

    private static void Serialize(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    private static void StartGame()
    {
        EnvironmentData environment = ScriptableObject.CreateInstance<EnvironmentData>();
        environment.gameId = "veltator";
        environment.di = new List<EnvironmentData.DependencyObject>
        {
            new EnvironmentData.DependencyObject { gsInterface = "gs.Client", gsClass = "gs.GSClient" },
            new EnvironmentData.DependencyObject { gsInterface = "gs.backend.Backend", gsClass = "Server.GameServer, Server" }
        };
        GlobalState.Create(
            "{\"services\":[{\"$type\":\"UnityCore.Service.Event.EventService, Assembly-CSharp\"}," +
            "{\"$type\":\"UnityCore.Config.ConfigRetriever, Assembly-CSharp\"}]}",
            ScriptableObject.CreateInstance<UnityCoreConfig>(), ScriptableObject.CreateInstance<PlatformData>(), environment);
    }

    [Fact]
    public void AnInstantiatedDispatcherWaitsForTheGlobalStateAndItsDelaysAndCallsIntoItsOwnCopy()
    {
        // The prefab stays out of play under an inactive holder. Its first dispatcher's event calls
        // the second dispatcher of the same prefab, whose event records the time.
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        GameObject prefab = new GameObject("Dispatchers");
        prefab.transform.SetParent(holder.transform);
        DispatchAfterDelay first = prefab.AddComponent<DispatchAfterDelay>();
        DispatchAfterDelay second = new GameObject("Second").AddComponent<DispatchAfterDelay>();
        second.transform.SetParent(prefab.transform);
        List<float> fired = new List<float>();
        UnityEvent firstEvents = new UnityEvent();
        firstEvents.AddListener(second.Dispatch);
        UnityEvent secondEvents = new UnityEvent();
        secondEvents.AddListener(() => fired.Add(Time.time));
        Serialize(first, "dispatchOnStart", true);
        Serialize(first, "delay", 2f);
        Serialize(first, "events", firstEvents);
        Serialize(second, "delay", 1f);
        Serialize(second, "events", secondEvents);

        GameObject copy = Object.Instantiate(prefab, null, false);
        for (int i = 0; i < 5; i++) Engine.Tick(0.5f);
        Assert.Empty(fired);

        StartGame();
        float ready = -1f;
        for (int i = 0; i < 20; i++)
        {
            Engine.Tick(0.5f);
            if (ready < 0f && GlobalState.Ready) ready = Time.time;
        }

        Assert.True(ready > 0f);
        Assert.Single(fired);
        Assert.InRange(fired[0], ready + 3f, ready + 4f);
        Assert.NotSame(second, copy.transform.Find("Second").GetComponent<DispatchAfterDelay>());
    }
}
