/*
 * Builds single scene components as a scene would hold them, on the game started from its shipped
 * data. Each component is then driven by frames, game events, pointer data or Unity messages sent
 * by reflection, and the test checks what it does. TestGame's Build creates the component's object
 * and runs the given setup, in which Serialize sets the private serialized fields the component
 * reads. Each test begins with Fresh(online: true) and Begin, and ends with End.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StoryCore.Component.Debuggers;
using StoryCore.Component.UI;
using StoryCore.Component.UI.Popup;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using StoryCore.Model;
using StoryCore.State;
using UnityCore;
using UnityCore.Component;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Placement;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Scene;
using UnityCore.Service.Scene.Loading;
using UnityCore.Service.Transform;
using UnityCore.UI;
using UnityCore.UI.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Host;
using static Host.GameScenes;
using static TestGame;
using RelayScrollEvents = UnityCore.UI.ScrollRect.RelayScrollEvents;

/// <summary>The scene components of issue 11 item 12, built as a scene holds them, on the game started from its data.</summary>
[Collection("Engine")]
public class ComponentTests : System.IDisposable
{
    public ComponentTests() { Fresh(online: true); Begin(); }

    public void Dispose() { End(); }

    /// <summary>The game started from its data, with the popup container its first scene holds.</summary>
    private static void Begin()
    {
        // A GenericPopup is registered for PopupType.GENERIC before the game starts; the HUD
        // test's enqueued popups are of that type.
        Popups(false, (PopupType.GENERIC, Build<GenericPopup>(true)));
        StartShipped();
    }

    private static UnityEvent Record(List<string> log, string entry)
    {
        // Each call gives a fresh event that appends the entry to the shared log every time it is
        // invoked, so the log records the order across components.
        UnityEvent e = new UnityEvent();
        e.AddListener(() => log.Add(entry));
        return e;
    }

    /// <summary>A Unity message the stand-in engine never sends (physics, layout), sent as Unity would.</summary>
    private static void Message(Component target, string name, params object[] args)
    {
        // Only non-public instance methods are found; a public or missing name gives null from
        // GetMethod and the call throws.
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
    }

    /// <summary>
    /// Only the pointer delta is set; the tests use it to give a drag's direction.
    /// </summary>
    private static PointerEventData Drag(float x, float y) { return new PointerEventData(null) { delta = new Vector2(x, y) }; }

    [Fact]
    public void SettingUpComponentsApplyTheirSerializedValuesAndFireTheirOwnTriggers()
    {
        List<string> log = new List<string>();
        // Two Exit triggers are registered, so both are expected to fire, in order, on one exit
        // message.
        TriggerDispatcher trigger = Build<TriggerDispatcher>("Trigger", null, t => Serialize(t, "triggers", new[] {
            new TriggerDispatcher.Trigger { type = TriggerDispatcher.TriggerType.Enter, events = Record(log, "enter") },
            new TriggerDispatcher.Trigger { type = TriggerDispatcher.TriggerType.Exit, events = Record(log, "exit a") },
            new TriggerDispatcher.Trigger { type = TriggerDispatcher.TriggerType.Exit, events = Record(log, "exit b") } }));
        MeshRenderer mesh = Build<SortOrderSetter>("Sorted", null, s => {
            s.gameObject.AddComponent<MeshRenderer>();
            Serialize(s, "SortingOrder", 5);
            Serialize(s, "SortingLayerName", "Front");
        }).GetComponent<MeshRenderer>();
        RectTransform same = Build<WorldSpaceCanvasSizer>("Same", null, c => { Serialize(c, "referenceWidth", 1080); Serialize(c, "referenceHeight", 1920); }).transform as RectTransform;
        RectTransform wider = Build<WorldSpaceCanvasSizer>("Wider", null, c => { Serialize(c, "referenceWidth", 1536); Serialize(c, "referenceHeight", 2048); }).transform as RectTransform;
        Color[] colors = { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1) };
        Image colored = Build<RandomColorizer>("Colorizer", null, r => Serialize(r, "colors", colors.ToList())).GetComponentInChildren<Image>();
        Text version = Build<SetContentVersionText>("Version", null, v => Serialize(v, "prefix", "v")).GetComponentInChildren<Text>();
        ToggleOnStateChange toggle = Build<ToggleOnStateChange>("Toggle", null, t => { Serialize(t, "onEnable", Record(log, "on")); Serialize(t, "onDisable", Record(log, "off")); });
        Frames(1);

        // Stay has no trigger registered, so only enter and the two exits are logged.
        Message(trigger, "OnTriggerEnter2D", (Collider2D)null);
        Message(trigger, "OnTriggerExit2D", (Collider2D)null);
        Message(trigger, "OnTriggerStay2D", (Collider2D)null);
        // Trace: the first false logs nothing, the first true logs on, the repeated true nothing,
        // ProcessStateChange(true) logs on again although the state is unchanged, and the final
        // false logs off.
        toggle.ProcessNewStateChange(false);
        toggle.ProcessNewStateChange(true);
        toggle.ProcessNewStateChange(true);
        toggle.ProcessStateChange(true);
        toggle.ProcessNewStateChange(false);

        Assert.Equal(new[] { "enter", "exit a", "exit b", "on", "on", "off" }, log);
        Assert.Equal(("Front", 5), (mesh.sortingLayerName, mesh.sortingOrder));
        // The stand-in's screen is 1080x1920: the same aspect keeps the size, a 4:3 reference is narrowed to it.
        Assert.Equal(0f, same.sizeDelta.x);
        // For the 1536x2048 reference: 2048 × 1080 / 1920 = 1152.
        Assert.Equal(1152f, wider.sizeDelta.x, 3);
        // The colour is chosen at random, so only membership in the list is checked.
        Assert.Contains(colored.color, colors);
        // The text is the serialized prefix followed by the content version from the shipped game
        // config.
        Assert.Equal("v" + SCGameConfig.Get().content.version, version.text);
    }

    [Fact]
    public void GridCellsFillTheConstrainedAxisOnResize()
    {
        GridLayoutGroup grid = null;
        GridLayoutCellSizer sizer = Build<GridLayoutCellSizer>("Grid", null, s => {
            grid = s.gameObject.AddComponent<GridLayoutGroup>();
            Serialize(s, "gridLayoutGroup", grid);
            Serialize(s, "rectTransform", s.transform as RectTransform);
        });
        RectTransform rect = (RectTransform)sizer.transform;
        rect.sizeDelta = new Vector2(500, 300);
        grid.padding = new RectOffset { left = 10, right = 10, top = 5, bottom = 5 };
        grid.spacing = new Vector2(10, 20);
        grid.constraintCount = 3;

        // With the default Flexible constraint no axis is constrained, and the cell size is
        // expected at 100 by 100.
        Message(sizer, "OnRectTransformDimensionsChange");
        Assert.Equal(new Vector2(100, 100), grid.cellSize);
        // Three fixed columns share the width left after padding and two gaps: (500 - 10 - 10 - 2
        // × 10) / 3 = 153.333.
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        Message(sizer, "OnRectTransformDimensionsChange");
        Assert.Equal(153.333f, grid.cellSize.x, 3);
        // Three fixed rows share the height the same way, (300 - 5 - 5 - 2 × 20) / 3 = 83.333,
        // while the width keeps its last value.
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        Message(sizer, "OnRectTransformDimensionsChange");
        Assert.Equal(new Vector2(153.333f, 83.333f).ToString(), grid.cellSize.ToString());
    }

    [Fact]
    public void TheLoadingTipShowsTheNextTipWithItsImageEachTimeItIsShown()
    {
        Sprite art = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        CyclingLoadingTipDisplay tips = Build<CyclingLoadingTipDisplay>("Tips", null, t => {
            t.gameObject.AddComponent<Animator>();
            Serialize(t, "tips", new[] { new LoadingTipDisplay.LoadingScreenTip { text = "art", image = art }, new LoadingTipDisplay.LoadingScreenTip { text = "plain" } });
        });
        Text text = tips.GetComponentInChildren<Text>(true);
        Image image = tips.GetComponentInChildren<Image>(true);
        List<string> shown = new List<string>();
        // Each showing starts at a random tip; the animation's events then call NextTip, as sent here.
        for (int i = 0; i < 3; i++)
        {
            if (i > 0) Message(tips, "NextTip");
            shown.Add(text.text + (image.gameObject.activeSelf && image.sprite == art ? "+image" : ""));
        }

        Assert.Contains(shown[0], new[] { "art+image", "plain" });
        // Whichever tip comes first, the two alternate, and the image shows only with the tip that
        // has one.
        Assert.Equal(shown[0] == "plain" ? new[] { "plain", "art+image", "plain" } : new[] { "art+image", "plain", "art+image" }, shown);
        // Each showing, the first one and the two NextTip calls, sets the Show trigger.
        Assert.Equal(new[] { "Show", "Show", "Show" }, tips.GetComponent<Animator>().setTriggers);
    }

    [Fact]
    public void TextUpdatersFormatTheirTargetUITextAtOnceTextMeshOnlyOnChange()
    {
        // The user's gems start at 10 in the shipped game state, as the first check shows.
        Gems gems = GlobalState.Get<ISCUserStateService>().purchasables.gems;
        System.Action<TextUpdater> format = u => { Serialize(u, "format", "{0} gems"); Serialize(u, "fields", new[] { "quantity" }); };
        UITextUpdater ui = Build<UITextUpdater>("UI", null, format);
        TextMeshUpdater mesh = Build<TextMeshUpdater>("Mesh", null, format);
        ui.Target = gems;
        mesh.Target = gems;
        Frames(1);
        // After one frame the UI text is already formatted while the TextMesh stays empty; both
        // then follow a change to quantity with no frame between.
        Assert.Equal(("10 gems", ""), (ui.GetComponent<Text>().text, mesh.GetComponent<TextMesh>().text));

        gems.quantity = 7;
        Assert.Equal(("7 gems", "7 gems"), (ui.GetComponent<Text>().text, mesh.GetComponent<TextMesh>().text));
    }

    [Fact]
    public void HudPiecesFollowChoicesDialogueAndPopups()
    {
        IEventService events = GlobalState.Get<IEventService>();
        IPopupService popups = GlobalState.Get<IPopupService>();
        GameObject hud = Build<DisplayTopHUD>("TopHUD", null, h => Serialize(h, "displayWithPopups", new[] { PopupType.GENERIC })).gameObject;
        GameObject dialogue = Build<DisplayOnDialogueEvent>("Dialogue", null).gameObject;
        System.Func<string, int, bool, Button> button = (name, type, all) => Build<DisableOnPopupEnqueued>(name, null, d => { Serialize(d, "popupType", type); Serialize(d, "onAll", all); }).GetComponent<Button>();
        Button tracking = button("Tracking", PopupType.GENERIC, false), other = button("Other", PopupType.WEB_VIEW, false), all = button("All", 0, true);
        System.Func<string> buttons = () => string.Join(" ", new[] { tracking, other, all }.Select(b => b.interactable ? 1 : 0));
        Frames(1);
        Assert.False(hud.activeSelf || dialogue.activeSelf);

        // Only the list holding the ~Kiss choice shows the top HUD; selecting choice 1 hides it
        // again.
        events.Dispatch(new ChoiceReachedEvent(new List<Ink.Runtime.Choice> { new Ink.Runtime.Choice { text = "Wait" } }));
        bool plain = hud.activeSelf;
        events.Dispatch(new ChoiceReachedEvent(new List<Ink.Runtime.Choice> { new Ink.Runtime.Choice { text = "Wait" }, new Ink.Runtime.Choice { text = "~Kiss" } }));
        bool premium = hud.activeSelf;
        events.Dispatch(new ChoiceSelectedEvent(1));
        Assert.Equal((false, true, false), (plain, premium, hud.activeSelf));
        // Dialogue shows the object; after a frame the component is gone while the object stays
        // active.
        events.Dispatch(new DialogueEvent("Hello"));
        events.Dispatch(new DialogueEvent("Again"));
        Frames(1);
        Assert.True(dialogue.activeSelf);
        Assert.Null(dialogue.GetComponent<DisplayOnDialogueEvent>());

        // The HUD stays up because GENERIC is in displayWithPopups. The GENERIC button is off only
        // while the first popup is shown, the WEB_VIEW one never, and the onAll one until the last
        // popup closes.
        popups.Enqueue(new GenericPopupConfig { title = "A" });
        popups.Enqueue(new GenericPopupConfig { title = "B" });
        Frames(2);
        Assert.True(hud.activeSelf);
        Assert.Equal("0 1 0", buttons());
        popups.CurrentPopup.Close();
        Frames(2);
        Assert.Equal("1 1 0", buttons());
        popups.CurrentPopup.Close();
        Frames(2);
        Assert.False(hud.activeSelf);
        Assert.Equal("1 1 1", buttons());
    }

    [Fact]
    public void TheIntroOverlayHoldsLoadingThenInputWhileItFadesAndBlockableButtonsDropClicksMeanwhile()
    {
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        List<string> log = new List<string>();
        GlobalState.Get<IEventService>().AddEventHandler<AppInitEndEvent>(() => log.Add("init end"));
        IntroOverlay intro = Build<IntroOverlay>("Intro", null, o => Serialize(o, "duration", 1f));
        BlockableButton button = Build<BlockableButton>("Button", null, b => { Serialize(b, "throttleInput", true); Serialize(b, "throttleDelay", 1f); });
        // Read before the first frame, so logged times count from here; at a tenth of a second per
        // frame, 1 + 12 frames give 1.3 and 11 more give 2.4.
        float start = Time.time;
        button.onClick.AddListener(() => log.Add("click at " + (Time.time - start).ToString("0.0")));
        System.Action click = () => button.OnPointerClick(new PointerEventData(null));
        Frames(1);
        Assert.True(blockades.IsBlocked(BlockadeType.Loading));

        // FadeOut lifts the Loading blockade but holds SceneChange and Input, so the click right
        // after it is dropped.
        intro.FadeOut();
        Assert.Equal((false, true, true), (blockades.IsBlocked(BlockadeType.Loading), blockades.IsBlocked(BlockadeType.SceneChange), blockades.IsBlocked(BlockadeType.Input)));
        click();
        Frames(12);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(intro == null);
        Assert.False(blockades.IsBlocked(BlockadeType.SceneChange | BlockadeType.Input));
        // The second click falls within the one-second throttleDelay of the accepted one and is
        // dropped; the next, 1.1 seconds on, goes through.
        click();
        click();
        Frames(11);
        click();
        Assert.Equal(new[] { "init end", "click at 1.3", "click at 2.4" }, log);
    }

    [Fact]
    public void TheCarouselScrollsOnByItselfSnapsOneItemPerSwipeAndResizesAfterTheStoryBlockadeEnds()
    {
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        RectTransform content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        LayoutElement[] entries = Enumerable.Range(0, 3).Select(i => new GameObject("Entry" + i, typeof(LayoutElement)).GetComponent<LayoutElement>()).ToArray();
        foreach (LayoutElement entry in entries) entry.transform.SetParent(content, false);
        TJAutoScrollCarousel carousel = Build<TJAutoScrollCarousel>("Carousel", null, c => {
            c.GetComponent<ScrollRect>().content = content;
            Serialize(c, "autoScrollInterval", 2f);
            Serialize(c, "autoScrollDuration", 1f);
            Serialize(c, "autoSnapDuration", 0.5f);
        });
        ScrollRect scroll = carousel.GetComponent<ScrollRect>();
        List<string> positions = new List<string>();
        // Each sample is the normalized position, marked b while input is blocked.
        for (int i = 0; i < 100; i++) { Frames(1); positions.Add(scroll.horizontalNormalizedPosition + (blockades.IsBlocked(BlockadeType.Input) ? "b" : "")); }
        // Two seconds' wait, a second's scroll to the middle item with input blocked, then on to the last and back to the first.
        Assert.Equal(new[] { "0", "0.5", "1", "0" }, positions.Where((p, i) => !p.EndsWith("b") && (i == 0 || positions[i - 1] != p)));
        // With a 2-second wait and a 1-second scroll at a tenth of a second per frame, by sample
        // 31 the scroll to the middle item is over and input is free again.
        Assert.Equal("0.5", positions[31]);
        // All 33 blocked samples fall within the three scrolls; the waits between them leave input
        // free.
        Assert.Equal(33, positions.Count(p => p.EndsWith("b")));

        // A drag takes over: the input block is lifted and the swipe snaps one item on.
        Frames(21);
        carousel.OnBeginDrag(Drag(0, 0));
        bool blockedWhileDragging = blockades.IsBlocked(BlockadeType.Input);
        carousel.OnEndDrag(Drag(-30, 2));
        Frames(8);
        // Dragging left by 30 ends on the middle item, 0.5, eight frames later.
        Assert.Equal((false, 0.5f), (blockedWhileDragging, scroll.horizontalNormalizedPosition));

        // Left on the hub it goes on scrolling, each scroll ending an input blockade: twenty more take moments.
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        int scrolls = 0;
        // Each round of 31 frames is expected to complete a scroll; the stopwatch caps the loop at
        // five seconds of real time, so a slowdown shows as fewer than 20 rounds.
        while (scrolls < 20 && clock.ElapsedMilliseconds < 5000) { Frames(31); scrolls++; }
        Assert.Equal(20, scrolls);

        RectTransform rect = (RectTransform)carousel.transform;
        rect.offsetMax = new Vector2(600, 0);
        // The size element is the one LayoutElement under the carousel that is not an entry.
        LayoutElement size = carousel.GetComponentsInChildren<LayoutElement>().First(e => !entries.Contains(e));
        size.minWidth = 400;
        size.minHeight = 300;
        // Adding and removing a StoryCore blockade ends it, which triggers the resize: 400 by 300
        // is scaled to the 600 width, 300 × 600 / 400 = 450, and copied to every entry.
        BlockadeToken story = new BlockadeToken(this, BlockadeType.StoryCore);
        blockades.Add(story);
        blockades.Remove(story);
        Frames(1);
        Assert.Equal((600f, 450f), (size.minWidth, size.minHeight));
        Assert.All(entries, e => Assert.Equal((600f, 450f), (e.minWidth, e.minHeight)));
    }

    [Fact]
    public void ScrollEventsAreRelayedWhenTheDragRunsAcrossTheRectsAxis()
    {
        List<string> log = new List<string>();
        Target target = new GameObject("Inner").AddComponent<Target>();
        target.log = log;
        RelayScrollEvents relay = Build<RelayScrollEvents>("Outer", null, r => {
            // The outer rect scrolls vertically only, so a mostly vertical drag (1, 5) stays with
            // it and a mostly horizontal one (5, 1) is relayed.
            r.GetComponent<ScrollRect>().horizontal = false;
            Serialize(r, "relayTargets", new List<ScrollRect> { target });
        });
        ScrollRect outer = relay.GetComponent<ScrollRect>();
        Frames(1);

        relay.OnBeginDrag(Drag(1, 5));
        relay.OnDrag(Drag(1, 5));
        relay.OnEndDrag(Drag(1, 5));
        relay.OnBeginDrag(Drag(5, 1));
        relay.OnDrag(Drag(5, 1));
        // During a relayed drag the outer rect has both axes off; the end of the drag restores
        // vertical only.
        bool frozen = !outer.vertical && !outer.horizontal;
        relay.OnEndDrag(Drag(5, 1));

        Assert.Equal(new[] { "begin", "drag", "end" }, log);
        Assert.Equal((true, true, false), (frozen, outer.vertical, outer.horizontal));
    }

    /// <summary>
    /// Logs the drag calls it receives, without the base ScrollRect handling.
    /// </summary>
    private class Target : ScrollRect
    {
        public List<string> log;
        public override void OnBeginDrag(PointerEventData e) { log.Add("begin"); }
        public override void OnDrag(PointerEventData e) { log.Add("drag"); }
        public override void OnEndDrag(PointerEventData e) { log.Add("end"); }
    }

    /// <summary>
    /// Available only for id 7, so the placement for 8 fails; Show does nothing.
    /// </summary>
    private class Slot : IPlacement
    {
        public bool IsAvailable(int id) { return id == 7; }
        public void Show(int id) { }
    }

    [Fact]
    public void SceneServiceComponentsRegisterRequestAndLoadThroughTheirServices()
    {
        List<string> log = new List<string>();
        ITransformService transforms = GlobalState.Get<ITransformService>();
        // Both register under usage 3; the first keeps the slot while the second is destroyed, and
        // the slot clears only when the first goes.
        RegisteredTransform first = Build<RegisteredTransform>("First", null, r => Serialize(r, "usage", 3));
        RegisteredTransform second = Build<RegisteredTransform>("Second", null, r => Serialize(r, "usage", 3));
        GlobalState.Get<IPlacementService>().Add(new Slot());
        foreach (int id in new[] { 7, 8 })
            Build<RequestPlacement>("Placement" + id, null, p => {
                Serialize(p, "id", id);
                Serialize(p, "onSuccess", Record(log, id + " shown"));
                Serialize(p, "onFailure", Record(log, id + " failed"));
            }).Request();
        // Building Stage logs, so the log shows when the scene is built relative to the loader's
        // events.
        Engine.RegisterScene("Stage", () => log.Add("Stage built"));
        AsyncSceneTransition allow = Build<AsyncSceneTransition>("Allow", null);
        SceneLoader loader = Build<SceneLoader>("Loader", null, l => {
            Serialize(l, "sceneName", "Stage");
            foreach (string e in new[] { "onStartLoading", "onReady", "onComplete" }) Serialize(l, e, Record(log, e));
        });
        // Kept across the scene load, so the loader is still there to invoke onComplete after
        // Stage is active.
        Object.DontDestroyOnLoad(loader.gameObject);
        Frames(5);
        Assert.Equal(first.transform, transforms.Get(3));
        Object.Destroy(second.gameObject);
        Frames(1);
        Assert.Equal(first.transform, transforms.Get(3));
        Object.Destroy(first.gameObject);
        Frames(1);
        Assert.Null(transforms.Get(3));
        Assert.Equal(new[] { "7 shown", "8 failed" }, log);

        // Skip(2) leaves out the two placement entries; onReady is expected before Stage is built
        // and onComplete after.
        loader.Load();
        Frames(5);
        allow.TriggerSceneTransition();
        Frames(3);
        Assert.Equal(new[] { "onStartLoading", "onReady", "Stage built", "onComplete" }, log.Skip(2));
        Assert.Equal("Stage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLogHelperReportsEachDistinctWarningOrErrorOnceWithSceneAndBlockades()
    {
        List<string> reports = new List<string>();
        // Only messages from the log helper, which start with [LOG_HELPER], are kept.
        Application.LogCallback listen = (text, trace, type) => { if (text.StartsWith("[LOG_HELPER]")) reports.Add(text); };
        // Removed again in finally, so the listener does not outlive the test even when a step
        // throws.
        Application.logMessageReceived += listen;
        try
        {
            Build<LogHelper>("LogHelper", null);
            GlobalState.Get<IBlockadeService>().Add(new BlockadeToken(this, BlockadeType.Popups));
            // The same warning twice gives one report and the plain Debug.Log none; the exception
            // gives the second report.
            for (int i = 0; i < 2; i++) Debug.LogWarning("low memory");
            Debug.Log("just saying");
            Debug.LogException(new System.InvalidOperationException("broken"));
        }
        finally { Application.logMessageReceived -= listen; }
        Assert.Equal(2, reports.Count);
        Assert.StartsWith("[LOG_HELPER] low memory", reports[0]);
        // \r is dropped so the check holds for either line ending; Scene is empty and the Popups
        // token is listed by its type name.
        Assert.EndsWith("AdditionalInfo:\nScene:\nBlockadeList:\n\tUnityCore.Service.Blockade.BlockadeToken\n", reports[0].Replace("\r", ""));
        Assert.StartsWith("[LOG_HELPER] InvalidOperationException: broken", reports[1]);
    }
}
