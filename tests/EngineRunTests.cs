using System.Collections.Generic;
using UnityCore;
using UnityCore.Component;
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
    public EngineRunTests() { TestGame.Fresh(); }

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
        TestGame.Serialize(first, "dispatchOnStart", true);
        TestGame.Serialize(first, "delay", 2f);
        TestGame.Serialize(first, "events", firstEvents);
        TestGame.Serialize(second, "delay", 1f);
        TestGame.Serialize(second, "events", secondEvents);

        GameObject copy = Object.Instantiate(prefab, null, false);
        TestGame.Frames(5, 0.5f);
        Assert.Empty(fired);

        TestGame.Create(TestGame.Services(TestGame.Events, TestGame.Config), ScriptableObject.CreateInstance<UnityCoreConfig>());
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
