/*
 * Exercises the game's backend client end to end. Each test builds a config from JSON, creates the
 * global state through TestGame with a chosen set of services, and steps frames until GlobalState
 * reports ready. It then acts through SCUser, the services and GS.Api, and checks the results both
 * on the client and in the files GameServer keeps in its folder. Writes to the user state need a
 * few frames to reach the server before a restart, which is expected to keep the client id and
 * saved state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using gs;
using gs.data;
using Server;
using StoryCore.Component;
using StoryCore.Event;
using StoryCore.State;
using UnityCore;
using UnityCore.Config;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Event;
using UnityCore.Service.Inbox;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's backend client through the game's own classes, against the game-server stand-in,
/// each test in a fresh persistent data folder.
/// </summary>
[Collection("Engine")]
public class BackendTests : System.IDisposable
{
    /// <summary>
    /// Default services when StartGame gets none; the inbox is named by its full type name, and
    /// StoreManager is only added by the store test.
    /// </summary>
    private static readonly string[] Services = { TestGame.Events, TestGame.Blockades, TestGame.Config, TestGame.Connection, TestGame.User,
        "UnityCore.Service.Inbox.InboxService" };

    /// <summary>
    /// Kept so the config test can check that the game's own config object stays as built while the
    /// service's merged config changes.
    /// </summary>
    private UnityCoreConfig config;

    public BackendTests() { TestGame.Fresh(); }

    public void Dispose() { TestGame.End(); }

    /// <summary>Creates the global state as the game does and runs frames until it is ready.</summary>
    private void StartGame(params string[] services)
    {
        config = ScriptableObject.CreateInstance<UnityCoreConfig>();
        // Only the fields named in the JSON are filled: a base content URL and one gems store with
        // a 10-gem SKU, which the server config must not erase.
        JsonUtility.FromJsonOverwrite(
            "{\"asset\":{\"contentDownloadURL\":\"http://base.example\"}," +
            "\"stores\":{\"entries\":[{\"storeName\":\"gems\",\"skus\":[{\"sku\":\"gems_10\",\"type\":\"gems\",\"quantity\":10}]}]}}",
            config);
        // An empty argument list falls back to Services, so Restart() with no arguments brings
        // back the same set.
        TestGame.Create(TestGame.Services(services.Length > 0 ? services : Services), config);
        Assert.False(GlobalState.Ready);
        TestGame.Frames(3);
        Assert.True(GlobalState.Ready);
    }

    /// <summary>The app closes and starts again on the same device.</summary>
    private void Restart(params string[] services)
    {
        TestGame.Restart();
        StartGame(services);
    }

    private static IDictionary<string, object> ServerVotes()
    {
        string file = Path.Combine(GameServer.Folder, "votes.json");
        // A missing votes.json means no vote has reached the server yet, so an empty dictionary is
        // returned; whole numbers are checked as long.
        return File.Exists(file) ? JSON.LaxParse<IDictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
    }

    [Fact]
    public void UserStateWrittenBySCUserComesBackAfterARestartWithTheSameTypes()
    {
        StartGame();
        string clientId = GS.Api.ClientId;
        Assert.NotNull(clientId);

        SCUser user = SCUser.Get();
        // Values of different kinds are written so the round trip can check their types: a long, a
        // bool, a nested count, and inputs mixing a long and a string.
        user.hasPaid = 1234;
        user.hasConnectedFacebook = true;
        user.statistics.chaptersCompleted = 3;
        ChapterData chapter = user.stories[7][1];
        chapter.AddUserInput(2L);
        chapter.AddUserInput("Ana");
        chapter.variables = new Dictionary<string, object> { { "name", "Ana" }, { "score", 5L } };
        chapter.complete = true;
        TestGame.Frames(3);

        Restart();

        Assert.Equal(clientId, GS.Api.ClientId);
        user = SCUser.Get();
        Assert.Equal(1234L, user.hasPaid);
        Assert.True(user.hasConnectedFacebook);
        Assert.Equal(3L, user.statistics.chaptersCompleted);
        chapter = user.stories[7][1];
        Assert.True(chapter.complete);
        Assert.Equal(new List<object> { 2L, "Ana" }, chapter.inputs);
        Assert.Equal(5L, chapter.variables["score"]);

        // After the round trip, numbers must come back as long, nested objects as
        // Dictionary<string, object> keyed by strings such as "7" and "1", and lists as
        // List<object>.
        IDictionary<string, object> state = GS.Api.State;
        Assert.IsType<long>(state["hasPaid"]);
        Assert.IsType<bool>(state["hasConnectedFacebook"]);
        var stories = Assert.IsType<Dictionary<string, object>>(state["stories"]);
        var chapterState = (IDictionary<string, object>)((IDictionary<string, object>)stories["7"])["1"];
        Assert.IsType<List<object>>(chapterState["inputs"]);
        Assert.IsType<Dictionary<string, object>>(chapterState["variables"]);
    }

    [Fact]
    public void ConfigRetrieverLaysTheServerConfigOverTheGameConfig()
    {
        Directory.CreateDirectory(GameServer.Folder);
        // Written before StartGame so the first config fetch finds it; it names only
        // contentDownloadURL, so everything else comes from the game's config.
        File.WriteAllText(Path.Combine(GameServer.Folder, "config.json"), "{\"asset\":{\"contentDownloadURL\":\"http://server.example\"}}");

        StartGame();

        IConfigService configService = GlobalState.Get<IConfigService>();
        Assert.Equal("http://server.example", configService.Config.asset.contentDownloadURL);
        Assert.Equal("gems_10", configService.Config.stores.entries[0].skus[0].sku);
        Assert.Equal("http://base.example", config.asset.contentDownloadURL);

        // A new config reaches the client with the answer to its next state update.
        bool changed = false;
        // Expected to fire once the user change below is sent and answered within two frames;
        // UpdateConfig then applies the new config to the service.
        GS.Api.OnConfigChange += (sender, args) => changed = true;
        File.WriteAllText(Path.Combine(GameServer.Folder, "config.json"), "{\"asset\":{\"contentDownloadURL\":\"http://next.example\"}}");
        SCUser.Get().hasConnectedFacebook = true;
        TestGame.Frames(2);
        Assert.True(changed);
        configService.UpdateConfig();
        Assert.Equal("http://next.example", configService.Config.asset.contentDownloadURL);
    }

    [Fact]
    public void VotesReachTheServerAndAFailedVoteStaysQueued()
    {
        StartGame();
        new GameObject("Ratings").AddComponent<RatingQueueProcessor>();
        TestGame.Frames(1);

        // One read of chapter 1 of story 7 must reach the server as 7_CH1_READ_COUNT next to the
        // explicit like.
        SCUser.Get().stories[7].IncrementReadCount(1);
        GlobalState.Get<IEventService>().Dispatch(new EnqueueVoteEvent("7_LIKE"));
        TestGame.Frames(2);

        IDictionary<string, object> votes = ServerVotes();
        Assert.Equal(1L, votes["7_CH1_READ_COUNT"]);
        Assert.Equal(1L, votes["7_LIKE"]);
        Assert.Equal(1L, SCUser.Get().stories[7].reads[1]);
        Assert.Empty(SCUser.Get().ratings.ratingsQueue);

        // Offline, the send fails: the vote must not reach the server and stays in ratingsQueue.
        GameServer.Instance.Online = false;
        GlobalState.Get<IEventService>().Dispatch(new EnqueueVoteEvent("8_LIKE"));
        TestGame.Frames(2);

        Assert.False(ServerVotes().ContainsKey("8_LIKE"));
        Assert.Equal(new List<object> { "8_LIKE" }, SCUser.Get().ratings.ratingsQueue);

        // Back online, the connection blockade ends and the queued vote goes out.
        GameServer.Instance.Online = true;
        TestGame.Frames(2);
        Assert.Equal(1L, ServerVotes()["8_LIKE"]);
        Assert.Empty(SCUser.Get().ratings.ratingsQueue);
    }

    [Fact]
    public void InboxServiceListsAndDeletesAMessageTheServerHolds()
    {
        StartGame();
        IInboxService inbox = GlobalState.Get<IInboxService>();
        bool sent = false;
        // The message goes to the player's own client id, so the list that follows returns it.
        inbox.SendMessage(GS.Api.ClientId, Message.Create("gift", "Hello", "gems"), ok => sent = ok);
        TestGame.Frames(1);
        Assert.True(sent);

        List<object> listed = null;
        inbox.GetMessages(results => listed = results);
        TestGame.Frames(1);

        Assert.Single(listed);
        // The single entry keeps the subject, the sender's id and the data type given to
        // Message.Create.
        Message message = Assert.Single(inbox.Messages).Value;
        Assert.Equal("Hello", message.subject);
        Assert.Equal(GS.Api.ClientId, message.fromId);
        Assert.Equal("gems", message.data.type);

        bool deleted = false;
        // Deleting by id is expected to clear both the local Messages and the server's copy, which
        // the second listing confirms as empty.
        inbox.DeleteMessage(message.id, ok => deleted = ok);
        TestGame.Frames(1);
        Assert.True(deleted);
        Assert.Empty(inbox.Messages);

        inbox.GetMessages(results => listed = results);
        TestGame.Frames(1);
        Assert.Empty(listed);
    }

    [Fact]
    public void StoreManagerStartsItsStoreOnGSInitialized()
    {
        StartGame();
        // Without StoreManager, subscribed is only a saved flag and survives the restart
        // unchanged.
        SCUser.Get().subscribed = true;
        TestGame.Frames(2);
        Restart();
        Assert.True(SCUser.Get().subscribed);

        // With the store started, the subscription is checked against the store, which holds none.
        Restart(Services.Append("UnityCore.Service.Store.StoreManager").ToArray());
        TestGame.Frames(2);

        Assert.False(SCUser.Get().subscribed);
    }
}
