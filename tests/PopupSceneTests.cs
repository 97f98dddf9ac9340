using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StoryCore.Service;
using UnityCore;
using UnityCore.Config;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Popup.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class PopupSceneTests
{
    private const string EventsAndBlockades =
        "{\"$type\":\"UnityCore.Service.Event.EventService, Assembly-CSharp\"}," +
        "{\"$type\":\"UnityCore.Service.Blockade.BlockadeService, Assembly-CSharp\"}," +
        "{\"$type\":\"StoryCore.Service.SCSceneHandler, Assembly-CSharp\"}";

    public PopupSceneTests()
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
    }

    private static void Start(string services)
    {
        EnvironmentData environment = ScriptableObject.CreateInstance<EnvironmentData>();
        environment.gameId = "test";
        GlobalState.Create("{\"services\":[" + services + "]}", null, null, environment);
    }

    /// <summary>Sets a serialized field the way Unity's loading of a scene or asset would.</summary>
    private static void Serialize(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>The popup container of a scene, with one definition whose prefab is a BasicPopup.</summary>
    private static void BuildPopupContainer(int type)
    {
        GameObject prefab = new GameObject("Popup");
        prefab.AddComponent<BasicPopup>();
        prefab.SetActive(false);

        PopupDefinition definition = ScriptableObject.CreateInstance<PopupDefinition>();
        Serialize(definition, "type", type);
        Serialize(definition, "prefab", prefab);
        PopupFactory factory = ScriptableObject.CreateInstance<PopupFactory>();
        Serialize(factory, "definitions", new List<PopupDefinition> { definition });

        GameObject overlay = new GameObject("Overlay");
        overlay.AddComponent<Image>();
        PopupContainer container = new GameObject("Popups").AddComponent<PopupContainer>();
        Serialize(container, "popupFactory", factory);
        Serialize(container, "popupOverlay", overlay);
    }

    [Fact]
    public void PopupManagerShowsQueuedConfigsByPriorityAndAdvancesOnClose()
    {
        BuildPopupContainer(7);
        Start(EventsAndBlockades + ",{\"$type\":\"UnityCore.Service.Popup.PopupManager, Assembly-CSharp\"}");
        IPopupService popups = GlobalState.Get<IPopupService>();
        List<string> shown = new List<string>();
        GlobalState.Get<IEventService>().AddEventHandler<PopupDisplayedEvent>(e => shown.Add(e.PopupConfig.title));
        List<string> ran = new List<string>();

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

        for (int i = 0; i < 3; i++)
        {
            IPopup current = popups.CurrentPopup;
            if (current.PopupConfig.title == "high") current.Affirmative(); else current.Close();
            Engine.Tick(0.1f);
            Assert.True(current.GameObject == null);
        }
        Assert.Equal(new[] { "first", "high", "normal", "low" }, shown);
        Assert.Equal(new[] { "high affirmative" }, ran);

        popups.CurrentPopup.Close();
        Engine.Tick(0.1f);
        Assert.Null(popups.CurrentPopup);
        Assert.False(popups.Showing);
    }

    [Fact]
    public void SceneTransitionWaitsForBlockadesAndAllowanceAndRaisesItsCallbacks()
    {
        Engine.RegisterScene("Hub", () => new GameObject("Hub Root"));
        Start(EventsAndBlockades);
        SCSceneHandler scenes = SCSceneHandler.Get();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        string startScene = SceneManager.GetActiveScene().name;
        List<string> calls = new List<string>();
        scenes.OnStartLoading += () => calls.Add("start");
        scenes.OnSceneReady += () => calls.Add("ready");
        scenes.OnFinishedLoading += () => calls.Add("finished " + SceneManager.GetActiveScene().name);
        scenes.RunAtLoad(LoadStep(calls));

        // A fade or the like holds scene changes: the transition waits for it.
        BlockadeToken fade = new BlockadeToken(this, BlockadeType.SceneChange);
        blockades.Add(fade);
        scenes.TransitionToScene("Hub", false);
        Engine.Tick(0.1f);
        Assert.Empty(calls);

        blockades.Remove(fade);
        for (int i = 0; i < 6; i++) Engine.Tick(0.1f);
        Assert.Equal(new[] { "start", "load step", "ready" }, calls);
        Assert.True(blockades.IsBlocked(BlockadeType.SceneChange));
        Assert.Equal(startScene, SceneManager.GetActiveScene().name);

        scenes.AllowTransition();
        for (int i = 0; i < 3; i++) Engine.Tick(0.1f);
        Assert.Equal(new[] { "start", "load step", "ready", "finished Hub" }, calls);
        Assert.False(blockades.IsBlocked(BlockadeType.SceneChange));
        Assert.Equal(1f, scenes.Progress);
        Assert.Equal(startScene, scenes.PreviousScene);
        Assert.Equal("Hub", scenes.ReturnScene);
    }

    private static IEnumerator LoadStep(List<string> calls)
    {
        yield return null;
        calls.Add("load step");
    }
}
