using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Components.UI;
using StoryCore.Component;
using StoryCore.Component.UI.Choices;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Model;
using StoryCore.State;
using UnityCore;
using UnityCore.Config;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Director reading a compiled story (Stories/StageTest.ink) on a Stage built as the Stage
/// scene holds it: VeltaTor's stage manager, scenes, actors and dialogue handler.
/// </summary>
[Collection("Engine")]
public class StageTests
{
    private const string Services =
        "{\"$type\":\"UnityCore.Service.Event.EventService, Assembly-CSharp\"}," +
        "{\"$type\":\"UnityCore.Service.Blockade.BlockadeService, Assembly-CSharp\"}," +
        "{\"$type\":\"UnityCore.Service.Asset.AssetLoader, Assembly-CSharp\"}," +
        "{\"$type\":\"UnityCore.Config.ConfigRetriever, Assembly-CSharp\"}," +
        "{\"$type\":\"UnityCore.Service.Update.UpdateDispatcher, Assembly-CSharp\"}," +
        "{\"$type\":\"StoryCore.Service.SCSceneHandler, Assembly-CSharp\"}," +
        "{\"$type\":\"StoryCore.State.SCUser, Assembly-CSharp\"}";

    private Director director;
    private Transform bubbles;
    private ChoicesUpdater choices;

    public StageTests()
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "stage-tests-" + System.Guid.NewGuid().ToString("N"));
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.ResourcesPath = Path.Combine(Application.persistentDataPath, "Resources");
        Directory.CreateDirectory(Engine.ResourcesPath);
        File.Copy(StoryFile(), Path.Combine(Engine.ResourcesPath, "StageTest.json"));

        SCGameConfig config = ScriptableObject.CreateInstance<SCGameConfig>();
        JsonUtility.FromJsonOverwrite("{\"stage\":{\"forceDeleteSavedData\":false,\"choices\":{}}}", config);
        EnvironmentData environment = ScriptableObject.CreateInstance<EnvironmentData>();
        environment.gameId = "veltator";
        environment.di = new List<EnvironmentData.DependencyObject>
        {
            new EnvironmentData.DependencyObject { gsInterface = "gs.Client", gsClass = "gs.GSClient" },
            new EnvironmentData.DependencyObject { gsInterface = "gs.backend.Backend", gsClass = "Server.GameServer, Server" }
        };
        GlobalState.Create("{\"services\":[" + Services + "]}", config, ScriptableObject.CreateInstance<PlatformData>(), environment);
        Frames(3);
        Assert.True(GlobalState.Ready);
    }

    private static string StoryFile([CallerFilePath] string testFile = null)
    {
        return Path.Combine(Path.GetDirectoryName(testFile), "Stories", "StageTest.json");
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Tick(0.1f);
    }

    /// <summary>Sets a serialized field the way Unity's loading of a scene or prefab would.</summary>
    private static void Serialize(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    private static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>A dialogue bubble prefab: a row that aligns the bubble, its text and the layout finalizer.</summary>
    private static GameObject BubblePrefab(GameObject prefabs, string name)
    {
        GameObject bubble = Child(prefabs, name, typeof(RectTransform));
        HorizontalLayoutGroup row = bubble.AddComponent<HorizontalLayoutGroup>();
        bubble.AddComponent<Image>();
        bubble.AddComponent<LayoutElement>().enabled = false;
        GameObject text = Child(bubble, "Text", typeof(RectTransform));
        BubbleText bubbleText = text.AddComponent<BubbleText>();
        Serialize(bubbleText, "textToFill", text.AddComponent<Text>());
        Serialize(bubbleText, "layoutGroup", row);
        FinalizeDialogueLayout finalizer = bubble.AddComponent<FinalizeDialogueLayout>();
        Serialize(finalizer, "componentsToDestroy", new List<Component> { bubbleText });
        Serialize(finalizer, "finalEvents", new UnityEvent());
        return bubble;
    }

    /// <summary>The Stage scene's objects; prefabs sit under an inactive holder, as assets do.</summary>
    private void BuildStage(Story story)
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject actor = Child(prefabs, "Actor");
        Serialize(actor.AddComponent<TJInkActor>(), "avatar", actor.AddComponent<Image>());
        GameObject background = Child(prefabs, "Background");
        background.AddComponent<Image>();
        GameObject scene = Child(prefabs, "Scene");
        TJInkScene inkScene = scene.AddComponent<TJInkScene>();
        Serialize(inkScene, "actorPrefab", actor);
        Serialize(inkScene, "backgroundPrefab", background);

        GameObject button = Child(prefabs, "Choice");
        ChoiceButton choiceButton = button.AddComponent<ChoiceButton>();
        Serialize(choiceButton, "displayText", Child(button, "Label").AddComponent<Text>());
        Serialize(choiceButton, "background", button.AddComponent<Image>());
        GameObject premium = Child(button, "Premium");
        Serialize(choiceButton, "premiumContainer", premium);
        Serialize(choiceButton, "premiumPrice", premium.AddComponent<Text>());

        GameObject stage = new GameObject("Stage");
        GameObject dialogue = Child(stage, "Dialogue");
        TJDialogueHandler dialogueHandler = dialogue.AddComponent<TJDialogueHandler>();
        bubbles = Child(dialogue, "Bubbles").transform;
        Serialize(dialogueHandler, "bubbleContainer", bubbles);
        Serialize(dialogueHandler, "speechBubblePrefab", BubblePrefab(prefabs, "Speech"));
        Serialize(dialogueHandler, "thoughtBubblePrefab", BubblePrefab(prefabs, "Thought"));
        Serialize(dialogueHandler, "narrationBubblePrefab", BubblePrefab(prefabs, "Narration"));

        TJStageManager stageManager = stage.AddComponent<TJStageManager>();
        Serialize(stageManager, "transitionOverlay", Child(stage, "Overlay").AddComponent<Image>());
        Serialize(stageManager, "dialogueHandler", dialogueHandler);
        Serialize(stageManager, "scenePrefab", scene);

        choices = Child(stage, "Choices").AddComponent<ChoicesUpdater>();
        Serialize(choices, "choiceButtonPrefab", button);

        director = stage.AddComponent<Director>();
        Serialize(director, "defaultStoryData", story);
    }

    private GameObject Bubble(int index)
    {
        return bubbles.GetChild(index).gameObject;
    }

    private static string TextOf(GameObject bubble)
    {
        return bubble.GetComponentInChildren<Text>().text;
    }

    private static TextAnchor SideOf(GameObject bubble)
    {
        return bubble.GetComponent<HorizontalLayoutGroup>().childAlignment;
    }

    [Fact]
    public void DirectorPlaysTheStoryThroughTheActorsBubblesAPauseAndTheChoices()
    {
        Story story = new Story
        {
            id = 40,
            chapters = new List<Chapter> { new Chapter { variants = new[] { new Chapter.Variant { inkJSONAsset = "StageTest" } } } }
        };
        BuildStage(story);
        Frames(5);

        // MAIN and its child scene CAFE, with one actor per name and one background per name.
        Transform main = director.transform.Find("MAIN");
        Assert.True(main.gameObject.activeSelf);
        Assert.False(director.transform.Find("CAFE").gameObject.activeSelf);
        Assert.NotNull(main.Find("BOB").GetComponent<TJInkActor>());
        Assert.NotNull(main.Find("ANN").GetComponent<TJInkActor>());
        Assert.True(main.Find("street").gameObject.activeSelf);
        Assert.False(main.Find("night").gameObject.activeSelf);

        // The speaker line makes BOB the speaker, and his line reaches his bubble on the left.
        Assert.Equal(1, bubbles.childCount);
        Assert.Equal("Hello there.", TextOf(Bubble(0)));
        Assert.Equal(TextAnchor.UpperLeft, SideOf(Bubble(0)));
        Assert.Equal(new Color(0, 0, 0, 1), Bubble(0).GetComponentInChildren<Text>().color);

        // A tap goes on; ANN's speaker line holds the story for its 2 second pause.
        director.Click();
        Frames(10);
        Assert.Equal(1, bubbles.childCount);
        Frames(15);
        Assert.Equal(2, bubbles.childCount);
        GameObject annBubble = Bubble(1);
        Assert.Equal(TextAnchor.UpperRight, SideOf(annBubble));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), annBubble.GetComponent<Image>().color);

        // Her line types itself out; a tap while it types fills it at once.
        Assert.NotEqual("We should go in.", TextOf(annBubble));
        director.Click();
        Assert.Equal("We should go in.", TextOf(annBubble));

        // The next tap sets ANN_DISPLAY_ON_RIGHT to false, which moves her bubble to the left,
        // and BOB's question brings the choices to the ChoicesUpdater.
        director.Click();
        Frames(5);
        Assert.Equal(TextAnchor.UpperLeft, SideOf(annBubble));
        Assert.Equal("Coffee or tea?", TextOf(Bubble(2)));
        Assert.True(choices.gameObject.activeSelf);
        ChoiceButton[] buttons = choices.GetComponentsInChildren<ChoiceButton>();
        Assert.Equal(new[] { "Coffee", "Tea" }, buttons.Select(b => b.GetComponentInChildren<Text>().text).ToArray());
    }
}
