/*
 * Starts the game from the Splash scene on an online device and ticks at 30 frames per second
 * until the Hub lists story entries. It checks a sample title and a row banner's default color,
 * ticks two more seconds, and reads the app_init events the game server recorded.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Server;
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
        // 900 frames at 1/30 s bound the wait to 30 seconds of game time. The loop stops as soon
        // as any entry title is found.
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
        // The layout's rows set no colors of their own, so their banners take the default dark blue.
        RowInitializer row = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<RowInitializer>()).First();
        Assert.Equal(new Color(26 / 255f, 70 / 255f, 94 / 255f), row.transform.Find("bannerImage").GetComponent<Image>().color);

        // The cover fades out once the hub has loaded, which ends app init for the game server.
        for (int frame = 0; frame < 60; frame++)
        {
            Engine.Tick(1f / 30f);
        }
        // Only app_init ids are kept, so other analytics events may come around them, but start
        // must come before end.
        Assert.Equal(new[] { "app_init_start", "app_init_end" }, File.ReadAllLines(Path.Combine(GameServer.Folder, "analytics.jsonl"))
            .Select(line => (string)JObject.Parse(line)["event"]["id"]).Where(id => id.StartsWith("app_init")));
    }
}
