/*
 * Exercises UnityCore's event dispatch, blockade tracking, device-saved state, reward factory and
 * a reflection helper through the classes that use them. The constructor resets the engine and
 * starts a test set of event, blockade and reward services, which each test then fetches from
 * GlobalState. The event tests hook handlers onto StartBlockadeEvent and StopBlockadeEvent,
 * because adding and removing blockades is what raises those events. The device-state test instead
 * writes values, calls TestGame.Restart, and builds new objects to read the values back.
 */
using System.Collections.Generic;
using StoryCore.State;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Reward;
using UnityCore.State;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// UnityCore's events, state handlers and factories, through the game classes that use them.
/// </summary>
[Collection("Engine")]
public class UnityCoreTests
{
    public UnityCoreTests()
    {
        TestGame.Fresh();
        // The reward service is named by its type name string, unlike the other two services.
        TestGame.StartTest(TestGame.Services(TestGame.Events, TestGame.Blockades, "UnityCore.Service.Reward.RewardFactory"));
    }

    [Fact]
    public void BlockadesRaiseStartAndStopEventsOnlyWhenTheCombinedTypeChanges()
    {
        IEventService events = GlobalState.Get<IEventService>();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        List<string> seen = new List<string>();
        events.AddEventHandler<StartBlockadeEvent>(e => seen.Add("start " + e.Type));
        events.AddEventHandler<StopBlockadeEvent>(e => seen.Add("stop " + e.Type));
        BlockadeToken first = new BlockadeToken(this, BlockadeType.Input);
        BlockadeToken second = new BlockadeToken(this, BlockadeType.Input);
        BlockadeToken scene = new BlockadeToken(this, BlockadeType.SceneChange);

        // The two Input tokens raise a single start. Removing the first raises no stop, because
        // the second still holds Input. Stop Input follows only when the last Input token goes.
        blockades.Add(first);
        blockades.Add(second);
        blockades.Add(scene);
        blockades.Remove(first);
        blockades.Remove(second);
        blockades.Remove(scene);

        Assert.Equal(new[] { "start Input", "start SceneChange", "stop Input", "stop SceneChange" }, seen);
    }

    [Fact]
    public void ASceneLoadDropsSceneHandlersButKeepsPersistentOnesWhichTheServiceCanRemove()
    {
        Engine.RegisterScene("Hub", () => new GameObject("Hub Root"));
        IEventService events = GlobalState.Get<IEventService>();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        List<string> seen = new List<string>();
        System.Action persistent = () => seen.Add("persistent");
        // Registered on the Persistent side so it survives the scene load, while the plain handler
        // below is tied to the current scene and is dropped.
        events.Persistent.AddEventHandler<StartBlockadeEvent>(persistent);
        events.AddEventHandler<StartBlockadeEvent>(() => seen.Add("scene"));

        SceneManager.LoadScene("Hub");
        Engine.Tick(0.1f);
        blockades.Add(new BlockadeToken(this, BlockadeType.Input));
        // Removing through the main service also reaches the persistent handler, so the Loading
        // blockade after it notifies no handler at all.
        events.RemoveEventHandler<StartBlockadeEvent>(persistent);
        blockades.Add(new BlockadeToken(this, BlockadeType.Loading));

        Assert.Equal(new[] { "persistent" }, seen);
    }

    [Fact]
    public void HandlersChangedDuringADispatchDoNotBreakIt()
    {
        IEventService events = GlobalState.Get<IEventService>();
        List<string> seen = new List<string>();
        System.Action second = () => seen.Add("second");
        System.Action added = () => seen.Add("added");
        events.AddEventHandler<StartBlockadeEvent>(() =>
        {
            seen.Add("first");
            // Removing the second handler before it is called skips it in this dispatch. The
            // handler added here is not called in this dispatch, and the third handler still runs.
            events.RemoveEventHandler<StartBlockadeEvent>(second);
            events.AddEventHandler<StartBlockadeEvent>(added);
        });
        events.AddEventHandler<StartBlockadeEvent>(second);
        events.AddEventHandler<StartBlockadeEvent>(() => seen.Add("third"));

        GlobalState.Get<IBlockadeService>().Add(new BlockadeToken(this, BlockadeType.Input));

        Assert.Equal(new[] { "first", "third" }, seen);
    }

    [Fact]
    public void DeviceStateKeepsItsValuesAndTheirTypesAcrossARestart()
    {
        BasePurchasables purchasables = new BasePurchasables();
        purchasables.Setup(new Dictionary<string, object>());
        purchasables.coins.quantity = 250;
        purchasables.hearts.quantity = 3;
        Ratings ratings = new Ratings();
        ratings.Setup(new Dictionary<string, object>());
        ratings.Add("12_like");
        BaseSettings settings = new BaseSettings();
        settings.Setup(new Dictionary<string, object>());
        settings.musicOn = false;
        BaseSessions sessions = new BaseSessions();
        sessions.Setup(new Dictionary<string, object>());
        Assert.True(sessions.FirstSession);
        // Kept so the test can show that the install date is loaded back rather than reset on
        // restart.
        long installDate = sessions.installDate;

        // A restart: PlayerPrefs are read again from the device.
        TestGame.Restart();
        purchasables = new BasePurchasables();
        purchasables.Setup(new Dictionary<string, object>());
        ratings = new Ratings();
        ratings.Setup(new Dictionary<string, object>());
        settings = new BaseSettings();
        settings.Setup(new Dictionary<string, object>());
        sessions = new BaseSessions();
        sessions.Setup(new Dictionary<string, object>());

        // Quantities come back as longs, so 250 is compared as 250L.
        Assert.Equal(250L, purchasables.coins.quantity);
        Assert.Equal(3L, purchasables.hearts.quantity);
        Assert.Equal(new List<object> { "12_like" }, ratings.ratingsQueue);
        Assert.False(settings.musicOn);
        // sfxOn was never changed, so it still reads as true after the restart.
        Assert.True(settings.sfxOn);
        // The session before the restart and the one after it give a count of 2, and FirstSession
        // is now false.
        Assert.Equal(2L, sessions.sessionCount);
        Assert.False(sessions.FirstSession);
        Assert.Equal(installDate, sessions.installDate);
    }

    [Fact]
    public void RewardFactoryBuildsTheRewardNamedByItsAttribute()
    {
        IRewardService rewards = GlobalState.Get<IRewardService>();

        Assert.IsType<GemReward>(rewards.Create("Gems"));
        Assert.IsType<TicketsReward>(rewards.Create("Tickets"));
        // A name with no matching reward gives null rather than an exception.
        Assert.Null(rewards.Create("Hearts"));
    }

    private sealed class Names
    {
        public const int First = 1, Second = 2;
    }

    [Fact]
    public void AStaticFieldIsNamedByItsValueOrNotAtAll()
    {
        // The field whose value equals 2 is named. No field holds 3, so that lookup gives null.
        Assert.Equal("Second", UnityCore.Utilities.Reflection.GetStaticFieldName<Names, int>(2));
        Assert.Null(UnityCore.Utilities.Reflection.GetStaticFieldName<Names, int>(3));
    }
}
