using System;
using System.Linq;
using Host;
using StoryCore.Component.UI.Layout;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class HostTests : IDisposable
{
    public HostTests() { TestGame.Fresh(online: true); }

    public void Dispose() { TestGame.End(); }

    [Fact]
    public void TheGameStartsFromTheSplashAndListsTheSampleStoryInTheHub()
    {
        GameScenes.Setup(Application.persistentDataPath, TestGame.Content.BaseUrl);
        GameScenes.LoadFirstScene();

        string[] titles = new string[0];
        for (int frame = 0; frame < 900 && titles.Length == 0; frame++)
        {
            Engine.Tick(1f / 30f);
            titles = SceneManager.GetActiveScene().GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<EntryInitializer>())
                .Select(entry => entry.transform.Find("title").GetComponent<Text>().text)
                .ToArray();
        }

        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
        Assert.Contains("THE NIGHT CAFÉ", titles);
    }
}
