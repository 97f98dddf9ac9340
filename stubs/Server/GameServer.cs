// Stand-in for the game's server: the gs.backend.Backend that the game's client (gs.GSClient) talks to,
// named in the environment data's di list ("gs.backend.Backend" -> "Server.GameServer, Server"). It runs in
// the host's process and answers each request on the next frame, as a network would, from files under
// Folder, with no game logic:
//   client-id                   the id given to this device, kept across restarts
//   clients/<id>/state.json     the client's state, as last sent
//   clients/<id>/profile.json   its social id and identifiers
//   config.json                 the config overlay sent to clients (absent: {})
//   inbox/<id>.json             messages to the client, oldest first
//   votes.json                  vote counts by key
//   analytics.jsonl             tracked events, one per line
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using gs.backend;
using gs.data;
using UnityEngine;

namespace Server
{
    public class GameServer : Backend
    {
        private readonly List<Request> requests = new List<Request>();
        private Action pendingConnect;
        private bool connected;
        private bool online = true;

        /// <summary>The last server built, for the host and tests.</summary>
        public static GameServer Instance { get; private set; }

        public static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "GameServer"); }
        }

        public GameServer()
        {
            Instance = this;
            var pump = new GameObject("GameServer");
            UnityEngine.Object.DontDestroyOnLoad(pump);
            pump.AddComponent<GameServerPump>().server = this;
        }

        public string ClientId { get; private set; }

        public BackendDelegate Delegate { get; set; }

        public event EventHandler OnClientIdChange;

        public event EventHandler OnConnectionStatusChange;

        /// <summary>While false, connecting and every request fail with "offline".</summary>
        public bool Online
        {
            get { return online; }
            set
            {
                online = value;
                if (OnConnectionStatusChange != null) OnConnectionStatusChange(this, EventArgs.Empty);
            }
        }

        public bool isConnected()
        {
            return connected && online;
        }

        public void connect(Action success, Action<string> error)
        {
            pendingConnect = () =>
            {
                if (!online)
                {
                    error("offline");
                    return;
                }
                string idFile = Path.Combine(Folder, "client-id");
                if (!File.Exists(idFile)) Write(idFile, Guid.NewGuid().ToString("N"));
                connected = true;
                ClientId = File.ReadAllText(idFile);
                if (OnClientIdChange != null) OnClientIdChange(this, EventArgs.Empty);
                success();
            };
        }

        public void sendRequest(Request request)
        {
            requests.Add(request);
        }

        public void cancelRequest(uint requestId)
        {
            requests.RemoveAll(r => r.Id == requestId);
        }

        /// <summary>Answers what arrived before this frame; what the answers cause waits for the next.</summary>
        internal void Process()
        {
            if (pendingConnect != null)
            {
                Action connecting = pendingConnect;
                pendingConnect = null;
                connecting();
            }
            Request[] arrived = requests.ToArray();
            requests.Clear();
            foreach (Request request in arrived)
            {
                IDictionary<string, object> answer = online && connected
                    ? Answer(request.Operation, request.Parameters)
                    : Data.Obj("error", "offline");
                Delegate.onResponse(request.Id, answer);
            }
        }

        private IDictionary<string, object> Answer(string operation, IDictionary<string, object> p)
        {
            string client = Path.Combine(Folder, "clients", ClientId);
            switch (operation)
            {
                case "login":
                    var profile = ReadObject(Path.Combine(client, "profile.json"));
                    object socialId;
                    profile.TryGetValue("socialId", out socialId);
                    return Data.Obj("state", Read(Path.Combine(client, "state.json"), "{}"), "socialId", socialId, "config", Config());
                case "update":
                    Write(Path.Combine(client, "state.json"), (string)p["state"]);
                    Write(Path.Combine(client, "profile.json"), JSON.Stringify(Data.Obj("socialId", p["socialId"], "identifiers", p["identifiers"])));
                    return Data.Obj("config", Config());
                case "vote":
                    string votesFile = Path.Combine(Folder, "votes.json");
                    var votes = ReadObject(votesFile);
                    string key = (string)p["key"];
                    object count;
                    votes[key] = (votes.TryGetValue(key, out count) ? (long)count : 0) + 1;
                    Write(votesFile, JSON.Stringify(votes));
                    return Data.Obj();
                case "track":
                    Directory.CreateDirectory(Folder);
                    File.AppendAllLines(Path.Combine(Folder, "analytics.jsonl"),
                        ((List<object>)p["events"]).Select(e => JSON.Stringify(Data.Obj("clientId", ClientId, "event", e))));
                    return Data.Obj();
                case "inboxSend":
                    foreach (string to in (List<object>)p["ids"])
                    {
                        List<object> inbox = Inbox(to);
                        inbox.Add(Data.Obj("id", Guid.NewGuid().ToString("N"), "type", p["type"], "fromId", ClientId,
                            "subject", p["subject"], "timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds(), "data", p["data"]));
                        Write(InboxFile(to), JSON.Stringify(inbox));
                    }
                    return Data.Obj();
                case "inboxList":
                    IEnumerable<object> messages = Inbox(ClientId);
                    if ((bool)p["newestFirst"]) messages = messages.Reverse();
                    messages = messages.Skip((int)p["offset"]);
                    if ((int)p["limit"] > 0) messages = messages.Take((int)p["limit"]);
                    return Data.Obj("messages", messages.ToList());
                case "inboxDel":
                    var ids = (List<object>)p["ids"];
                    List<object> kept = Inbox(ClientId).Where(m => !ids.Contains(((IDictionary<string, object>)m)["id"])).ToList();
                    Write(InboxFile(ClientId), JSON.Stringify(kept));
                    return Data.Obj();
                default:
                    return Data.Obj("error", "unknown operation " + operation);
            }
        }

        private static string Config()
        {
            return Read(Path.Combine(Folder, "config.json"), "{}");
        }

        private static string InboxFile(string clientId)
        {
            return Path.Combine(Folder, "inbox", clientId + ".json");
        }

        private static List<object> Inbox(string clientId)
        {
            return JSON.LaxParse<List<object>>(Read(InboxFile(clientId), "[]"));
        }

        private static IDictionary<string, object> ReadObject(string path)
        {
            return JSON.LaxParse<IDictionary<string, object>>(Read(path, "{}"));
        }

        private static string Read(string path, string absent)
        {
            return File.Exists(path) ? File.ReadAllText(path) : absent;
        }

        private static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    /// <summary>Runs the server once a frame.</summary>
    internal class GameServerPump : MonoBehaviour
    {
        internal GameServer server;

        private void Update()
        {
            server.Process();
        }
    }
}
