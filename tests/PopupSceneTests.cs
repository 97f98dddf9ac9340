/*
 * Drives the popup manager and the scene handler through the engine's tick and frame loop, and
 * checks what they show, run and block. Each test resets the game with TestGame and registers
 * popup prefabs or scenes before the services start. It then enqueues configs or requests a
 * transition, and advances time with Engine.Tick or TestGame.Frames before asserting.
 * PopupDisplayedEvent handlers record the order in which titles appear. HeldPing takes the place
 * of the connection service, so a test decides when a ping is answered and a popup can wait for
 * connectivity while other work happens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StoryCore.Service;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Popup.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The xUnit collection keeps these tests from running in parallel with other classes in the Engine
/// collection, since they all share one engine and its global state.
/// </summary>
[Collection("Engine")]
public class PopupSceneTests
{
    /// <summary>
    /// The services every test starts; the popup tests append the PopupManager entry, and the ping
    /// test also appends HeldPing.
    /// </summary>
    private static readonly string[] EventsAndBlockades = { TestGame.Events, TestGame.Blockades, TestGame.SceneHandler };

    /// <summary>
    /// xUnit builds a new instance for each test, so each test begins from a fresh game.
    /// </summary>
    public PopupSceneTests() { TestGame.Fresh(); }

    [Fact]
    public void PopupManagerShowsQueuedConfigsByPriorityAndAdvancesOnClose()
    {
        // Registers popup type 7 with a BasicPopup prefab, before StartTest starts the services.
        TestGame.Popups(false, (7, TestGame.Build<BasicPopup>(true)));
        TestGame.StartTest(TestGame.Services(EventsAndBlockades.Append("UnityCore.Service.Popup.PopupManager").ToArray()));
        IPopupService popups = GlobalState.Get<IPopupService>();
        List<string> shown = new List<string>();
        GlobalState.Get<IEventService>().AddEventHandler<PopupDisplayedEvent>(e => shown.Add(e.PopupConfig.title));
        List<string> ran = new List<string>();

        // Nothing is showing yet, so this config is displayed at once; the next three only wait in
        // the queue, as the assertion on shown proves.
        popups.Enqueue(new PopupConfig { Type = 7, title = "first" });
        popups.Enqueue(new PopupConfig { Type = 7, title = "low", Priority = PopupPriority.Low });
        popups.Enqueue(new PopupConfig
        {
            Type = 7, title = "high", Priority = PopupPriority.High,
            affirmativeActions = new List<System.Action> { () => ran.Add("high affirmative") },
            closeActions = new List<System.Action> { () => ran.Add("high close") }
        });
        popups.Enqueue(new PopupConfig { Type = 7, title = "normal" });
        Assert.Equal(new[] { "first" }, shown);
        Assert.True(popups.Showing);
        Assert.True(GlobalState.Get<IBlockadeService>().IsBlocked(BlockadeType.Input));

        // Three rounds: closing "first" brings "high", affirming "high" brings "normal", and
        // closing "normal" brings "low", which is still current after the loop.
        for (int i = 0; i < 3; i++)
        {
            IPopup current = popups.CurrentPopup;
            // Only "high" is affirmed, so the test can tell which of its two action lists runs.
            if (current.PopupConfig.title == "high") current.Affirmative(); else current.Close();
            // The tick lets the manager destroy the closed popup; Unity's overloaded == then
            // reports the destroyed GameObject as null.
            Engine.Tick(0.1f);
            Assert.True(current.GameObject == null);
        }
        Assert.Equal(new[] { "first", "high", "normal", "low" }, shown);
        // "high close" is absent, so affirming runs the affirmative actions without the close
        // actions.
        Assert.Equal(new[] { "high affirmative" }, ran);

        // Closing the last queued popup leaves no current popup and Showing false.
        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);
        Assert.Null(popups.CurrentPopup);
        Assert.False(popups.Showing);
    }

    [Fact]
    public void SceneTransitionWaitsForBlockadesAndAllowanceAndRaisesItsCallbacks()
    {
        Engine.RegisterScene("Hub", () => new GameObject("Hub Root"));
        TestGame.StartTest(TestGame.Services(EventsAndBlockades));
        SCSceneHandler scenes = SCSceneHandler.Get();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        string startScene = SceneManager.GetActiveScene().name;
        List<string> calls = new List<string>();
        scenes.OnStartLoading += () => calls.Add("start");
        scenes.OnSceneReady += () => calls.Add("ready");
        scenes.OnFinishedLoading += () => calls.Add("finished " + SceneManager.GetActiveScene().name);
        // LoadStep yields one frame before recording, so "load step" lands between "start" and
        // "ready".
        scenes.RunAtLoad(LoadStep(calls));

        // A fade or the like holds scene changes: the transition waits for it.
        BlockadeToken fade = new BlockadeToken(this, BlockadeType.SceneChange);
        blockades.Add(fade);
        scenes.TransitionToScene("Hub", false);
        Engine.Tick(0.1f);
        Assert.Empty(calls);

        // Once the fade's token is removed the transition proceeds, and six frames take it through
        // to OnSceneReady.
        blockades.Remove(fade);
        TestGame.Frames(6);
        Assert.Equal(new[] { "start", "load step", "ready" }, calls);
        // The SceneChange blockade is still on and the active scene is unchanged: the transition
        // halts after OnSceneReady until AllowTransition is called.
        Assert.True(blockades.IsBlocked(BlockadeType.SceneChange));
        Assert.Equal(startScene, SceneManager.GetActiveScene().name);

        // Allowing finishes the switch: OnFinishedLoading sees Hub as active, the blockade clears,
        // Progress reaches 1, the start scene becomes PreviousScene and Hub becomes ReturnScene.
        scenes.AllowTransition();
        TestGame.Frames(3);
        Assert.Equal(new[] { "start", "load step", "ready", "finished Hub" }, calls);
        Assert.False(blockades.IsBlocked(BlockadeType.SceneChange));
        Assert.Equal(1f, scenes.Progress);
        Assert.Equal(startScene, scenes.PreviousScene);
        Assert.Equal("Hub", scenes.ReturnScene);
    }

    [Fact]
    public void APopupWaitingForItsPingGivesWayToOneQueuedAheadAndToASceneChange()
    {
        Engine.RegisterScene("Hub", () => new GameObject("Hub Root"));
        TestGame.Popups(true, (PopupType.GENERIC, TestGame.Build<BasicPopup>(true)), (PopupType.DEFAULT_STORE, TestGame.Build<BasicPopup>(true)));
        // The service list names HeldPing in the game's assembly; the replace points that entry at
        // the Tests assembly, where HeldPing is declared, so the cast below succeeds.
        TestGame.StartTest(TestGame.Services(EventsAndBlockades.Append("UnityCore.Service.Popup.PopupManager").Append("HeldPing").ToArray())
            .Replace("HeldPing, Assembly-CSharp", "HeldPing, Tests"));
        IPopupService popups = GlobalState.Get<IPopupService>();
        HeldPing ping = (HeldPing)GlobalState.Get<UnityCore.Service.Connection.IConnectionService>();
        List<string> shown = new List<string>();
        // Registered through Persistent; the recorder is still read after the scene change below.
        GlobalState.Get<IEventService>().Persistent.AddEventHandler<PopupDisplayedEvent>(e => shown.Add(e.PopupConfig.title));

        // The store waits for its ping; a popup queued in front meanwhile shows first, then the store pings again.
        popups.Enqueue(new PopupConfig { Type = PopupType.DEFAULT_STORE, title = "store" });
        // Queued in front while the store config is still waiting for its ping.
        popups.EnqueueInFront(new PopupConfig { Type = PopupType.GENERIC, title = "front" });
        // Answering the pending ping shows the front popup, not the store.
        ping.Answer(true);
        Assert.Equal(new[] { "front" }, shown);
        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);
        // After front closes, the store pings again, and this second answer is what shows it.
        ping.Answer(true);
        Assert.Equal(new[] { "front", "store" }, shown);
        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);

        // A scene change while a ping is pending empties the queue; the late answer shows nothing.
        popups.Enqueue(new PopupConfig { Type = PopupType.DEFAULT_STORE, title = "late" });
        // The transition runs while "late" waits on its ping; three frames let it empty the queue
        // before the answer arrives.
        SCSceneHandler.Get().TransitionToScene("Hub", false);
        TestGame.Frames(3);
        ping.Answer(true);
        Assert.Equal(new[] { "front", "store" }, shown);
        Assert.Null(popups.CurrentPopup);
    }

    [Fact]
    public void TheOverlayStaysUnderANewPopupWhateverFadesAreRunningAndNeedsNoImage()
    {
        // A fadeTime of 0.5 is five of the 0.1-second ticks, so the overlay fades are still
        // running when the next popup is queued.
        PopupContainer container = TestGame.Popups(false, (7, TestGame.Build<BasicPopup>(true)));
        TestGame.Serialize(container, "fadeTime", 0.5f);
        TestGame.StartTest(TestGame.Services(EventsAndBlockades.Append("UnityCore.Service.Popup.PopupManager").ToArray()));
        IPopupService popups = GlobalState.Get<IPopupService>();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();

        // The queue is found empty twice, each time fading the overlay out; a popup shown during the fades keeps it.
        popups.Enqueue(new PopupConfig { Type = 7 });
        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);
        // Adding and removing a Popups blockade makes the manager find the queue empty a second
        // time and start a second fade-out.
        BlockadeToken hold = new BlockadeToken(this, BlockadeType.Popups);
        blockades.Add(hold);
        blockades.Remove(hold);
        popups.Enqueue(new PopupConfig { Type = 7 });
        // Ten frames outlast both fades; the overlay must still be active, with input blocked, for
        // the popup queued meanwhile.
        TestGame.Frames(10);
        Assert.True(container.IsActive && blockades.IsBlocked(BlockadeType.Input));

        // An overlay without an Image hides at once and shows again.
        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);
        // DestroyImmediate removes the Image now rather than at the end of the frame, so the next
        // Enqueue meets an overlay without one.
        Object.DestroyImmediate(container.transform.Find("Overlay").GetComponent<UnityEngine.UI.Image>());
        popups.Enqueue(new PopupConfig { Type = 7 });
        // No frame is advanced, so the container is active as soon as Enqueue returns.
        Assert.True(container.IsActive && popups.Showing);
    }

    /// <summary>
    /// Yields once, so its record is made a frame after the load starts.
    /// </summary>
    private static IEnumerator LoadStep(List<string> calls)
    {
        yield return null;
        calls.Add("load step");
    }
}

/// <summary>A connection service whose ping waits for the test's answer, as a ping over the network does.</summary>
public class HeldPing : UnityCore.Service.Connection.IConnectionService
{
    /// <summary>
    /// The callback of the latest Ping, held until Answer; a newer Ping replaces an older one.
    /// </summary>
    private System.Action<bool> pending;

    public bool Connected { get; private set; } = true;

    public void Initialize() { }

    /// <summary>
    /// Stores the callback without calling it, so the popup that pinged stays waiting.
    /// </summary>
    public void Ping(System.Action<bool> statusCallback) { pending = statusCallback; }

    public void Answer(bool connected)
    {
        // The callback is taken and the field cleared before invoking, so a callback that pings
        // again leaves its new request pending instead of having it wiped. Call Answer only after
        // a Ping: with none pending, the callback is null.
        System.Action<bool> callback = pending;
        pending = null;
        Connected = connected;
        callback(connected);
    }
}
