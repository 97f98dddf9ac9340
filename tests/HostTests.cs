using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Host;
using Server;
using StoryCore.Component.UI.Layout;
using UnityCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class HostTests
{
    public HostTests()
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
    }

    [Fact]
    public void TheGameStartsFromTheSplashAndListsTheSampleStoryInTheHub()
    {
        string data = Path.Combine(Path.GetTempPath(), "veltator-host-test-" + Guid.NewGuid().ToString("N"));
        using (ContentServer content = new ContentServer())
        {
            // The connectivity probe reaches the content server, as the host arranges it.
            Environment.SetEnvironmentVariable("HTTP_PROXY", content.BaseUrl);
            HttpClient.DefaultProxy = new WebProxy(content.BaseUrl);
            GameScenes.Setup(data, content.BaseUrl);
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
        GlobalState.Destroy();
        Engine.Reset();
        Directory.Delete(data, true);
    }
}
