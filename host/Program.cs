// The host example: plays Unity's part for the game at the console. It starts the content server (the game
// server is built by the game itself, from its environment data), sets up the scenes (GameScenes) and runs
// frames, printing what the screen shows and what the device was asked to do, and taking the player's taps:
//   a number or the text an entry shows picks it (a story, a category link, a choice, a popup's entry), a
//   button name presses it on the open popup, "tap" goes on, "hub" asks to return home, a button's name
//   presses it on the screen (gems, tickets, inbox, settings...), "back" presses the back key, "wait N" lets
//   N seconds pass, "offline"/"online" turn the network off and on, "quit" leaves; any other text is typed
//   into the popup's input field.
// --auto plays by itself and ends back at the hub after a chapter; --fresh starts a new save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using StoryCore.Component;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Choices;
using StoryCore.Component.UI.Inbox;
using StoryCore.Component.UI.Layout;
using StoryCore.Component.UI.Popup;
using StoryCore.Component.UI.TextUpdater;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using StoryCore.State;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			bool auto = args.Contains("--auto");
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "VeltaTor");
			if (args.Contains("--fresh") && Directory.Exists(data))
			{
				Directory.Delete(data, true);
			}

			using (ContentServer content = new ContentServer())
			{
				// The connectivity probe's fixed address reaches the content server as a proxy request.
				Environment.SetEnvironmentVariable("HTTP_PROXY", content.BaseUrl);
				GameScenes.Setup(data, content.BaseUrl);
				GameScenes.LoadFirstScene();
				new PlayerScreen(auto, content).Run();
			}
		}
	}

	/// <summary>What the player sees and does: prints changes on screen and taps when the game waits.</summary>
	sealed class PlayerScreen
	{
		const float FRAME = 1f / 30f;
		const int QUIET_FRAMES = 15;
		static readonly string[] AutoButtons = { "pay", "read", "continue", "ok", "yes", "close" };

		readonly bool auto;
		readonly ContentServer content;
		readonly Queue<string> lines = new Queue<string>();
		string scene, balances, hub, choices, speaker, popupText, webPage;
		string likes = Likes(0);
		IPopup popup;
		bool listening, pickedStory;
		int waitFrames, bridgeCalls, sounds, urls;

		public PlayerScreen(bool auto, ContentServer content)
		{
			this.auto = auto;
			this.content = content;
		}

		public void Run()
		{
			int quiet = 0;
			for (int frame = 0; !auto || frame < 60 * 60 * 30; frame++)
			{
				Engine.Tick(FRAME);
				if (Engine.QuitRequested)
				{
					return;
				}
				quiet = Show() ? 0 : quiet + 1;
				if (waitFrames > 0)
				{
					waitFrames--;
				}
				else if (quiet >= QUIET_FRAMES && Waiting())
				{
					// The hub and the open popup are listed once they have settled.
					quiet = 0;
					if (Changed(ref hub, HubText()) || ShowPopup())
					{
						continue;
					}
					if (!(auto ? Play() : Ask()))
					{
						break;
					}
				}
			}
			// The player leaves: Android pauses the app first.
			Engine.Pause(true);
			ShowDevice();
		}

		// -- Showing ----

		bool Show()
		{
			bool shown = false;
			string active = SceneManager.GetActiveScene().name;
			if (active != scene)
			{
				scene = active;
				hub = choices = null;
				shown = Print("\n=== " + scene + " ===");
			}
			if (!GlobalState.Ready)
			{
				return shown;
			}
			Listen();
			while (lines.Count > 0)
			{
				shown = Print(lines.Dequeue());
			}
			shown |= ShowDevice() | Changed(ref likes, Likes(SCUser.Get().ratings.ratingsQueue.Count));

			string gems = Find<GemsTextUpdater>().Select(t => t.GetComponent<Text>().text).FirstOrDefault();
			string tickets = Find<TicketsTextUpdater>().Select(t => t.GetComponent<Text>().text).FirstOrDefault();
			string hud = string.Join(", ", Find<Button>().Where(b => b.transform.parent != null && b.transform.parent.name == "TopHUD").Select(b => b.name));
			shown |= Changed(ref balances, string.IsNullOrEmpty(gems) ? null : "[gems " + gems + " | tickets " + tickets + "]  buttons: " + hud);

			return Changed(ref choices, ChoicesText()) || shown;
		}

		/// <summary>Prints the open popup when it opens and again when what it shows changes.</summary>
		bool ShowPopup()
		{
			IPopup open = OpenPopup();
			string text = open == null ? null : PopupText(open);
			if (open == popup && text == popupText)
			{
				return false;
			}
			popup = open;
			popupText = text;
			return text != null && Print(text);
		}

		/// <summary>The dialogue as it reaches the stage: who speaks, then each line.</summary>
		void Listen()
		{
			if (listening)
			{
				return;
			}
			listening = true;
			IEventService events = GlobalState.Get<IEventService>();
			events.Persistent.AddEventHandler<SpeakerChangeEvent>(gameEvent => {
				InkActor actor = Find<InkActor>().FirstOrDefault(a => a.name == gameEvent.ActorName);
				speaker = actor != null ? Convert.ToString(actor.Data[InkActorMetaTagTypes.ACTOR_NAME]) : gameEvent.ActorName;
			});
			events.Persistent.AddEventHandler<DialogueEvent>(gameEvent => lines.Enqueue("  " + speaker + ": " + gameEvent.Text));
			events.Persistent.AddEventHandler<IdlePromptActivateEvent>(() => lines.Enqueue("  (idle hint: tap to go on)"));
		}

		/// <summary>What the device stand-ins were asked to do since the last look, a line each.</summary>
		bool ShowDevice()
		{
			bool shown = false;
			for (; bridgeCalls < AndroidJavaObject.calls.Count; bridgeCalls++)
			{
				AndroidJavaObject.Record call = AndroidJavaObject.calls[bridgeCalls];
				if (call.methodName == "SetNotification")
				{
					shown = Print("  [device] notification in " + TimeSpan.FromMilliseconds(Convert.ToDouble(call.args[1])) + ": " + call.args[2] + " - " + call.args[3]);
				}
			}
			for (; sounds < Engine.PlayedSounds.Count; sounds++)
			{
				shown = Print("  [device] sound: " + Engine.PlayedSounds[sounds]);
			}
			for (; urls < Engine.OpenedURLs.Count; urls++)
			{
				shown = Print("  [device] opens URL: " + Engine.OpenedURLs[urls]);
			}
			WebViewObject view = GlobalState.Ready ? OpenPopup()?.GameObject.GetComponent<WebViewObject>() : null;
			return Changed(ref webPage, view?.url == null ? null : "  [device] web view loads: " + view.url) || shown;
		}

		static string Likes(int queued)
		{
			return "  (likes waiting for the server: " + queued + ")";
		}

		string HubText()
		{
			List<string> rows = new List<string>();
			int number = 0;
			foreach (LayoutElementInitializer element in Find<LayoutElementInitializer>())
			{
				Text label = element.transform.Find("bannerText")?.GetComponent<Text>();
				IEnumerable<string> entries = HubEntries(element).Select(entry => "    " + ++number + ". " + string.Join(" ", Texts(entry)));
				rows.Add("  " + (label != null ? label.text : "FEATURED BANNER") + "\n" + string.Join("\n", entries));
			}
			return rows.Count == 0 ? null : "Stories:\n" + string.Join("\n", rows);
		}

		string ChoicesText()
		{
			ChoiceButton[] buttons = ChoiceButtons();
			return buttons.Length == 0 ? null : "  Choices:\n" + string.Join("\n", buttons.Select((button, i) => {
				Transform premium = button.transform.Find("premiumContainer");
				string cost = premium.gameObject.activeSelf ? " (" + button.transform.Find("premiumPrice").GetComponent<Text>().text + " gems)" : "";
				return "    " + (i + 1) + ". " + button.transform.Find("displayText").GetComponent<Text>().text + cost;
			}));
		}

		/// <summary>The popup's texts, then its entries numbered, then its buttons.</summary>
		static string PopupText(IPopup popup)
		{
			Component[] entries = Listed(popup.GameObject);
			HashSet<Text> inEntries = new HashSet<Text>(entries.SelectMany(entry => entry.GetComponentsInChildren<Text>()));
			IEnumerable<string> texts = popup.GameObject.GetComponentsInChildren<Text>()
				.Where(text => !string.IsNullOrEmpty(text.text) && !inEntries.Contains(text))
				.Select(text => "  | " + text.name + ": " + text.text)
				.Concat(entries.Select((entry, i) => "  | " + (i + 1) + ". " + string.Join(" · ", Texts(entry))));
			return "  +-- " + popup.GetType().Name + " (" + popup.PopupConfig.Type + ") --\n" + string.Join("\n", texts) + "\n  | buttons: " + string.Join(", ", Buttons(popup).Select(b => b.name));
		}

		// -- Acting ----

		bool Waiting()
		{
			if (!GlobalState.Ready || Blocked(BlockadeType.SceneChange | BlockadeType.Loading))
			{
				return false;
			}
			return OpenPopup() != null || !Blocked(BlockadeType.Input);
		}

		bool Play()
		{
			IPopup open = OpenPopup();
			if (open != null)
			{
				InputField field = open.GameObject.GetComponentInChildren<InputField>();
				if (field != null)
				{
					TypeInto("Ada", field);
				}
				// It pays tickets only when the balance covers the cost shown.
				Text cost = open.GameObject.GetComponentsInChildren<Text>().FirstOrDefault(t => t.name.StartsWith("ticketCost"));
				long tickets;
				bool canPay = cost == null || long.TryParse(Balance<TicketsTextUpdater>(), out tickets) && long.Parse(cost.text) <= tickets;
				string label = open is EndOfStoryPopup ? "close" : AutoButtons.First(name => Buttons(open).Any(b => b.name == name) && (canPay || name != "read" && name != "pay"));
				return Press(label);
			}
			ChoiceButton[] buttons = ChoiceButtons();
			if (buttons.Length > 0)
			{
				// A premium choice it can pay for, else the first free one.
				long gems = long.Parse(Balance<GemsTextUpdater>());
				Func<ChoiceButton, bool> premium = b => b.transform.Find("premiumContainer").gameObject.activeSelf;
				ChoiceButton pick = buttons.FirstOrDefault(b => premium(b) && long.Parse(b.transform.Find("premiumPrice").GetComponent<Text>().text) <= gems)
					?? buttons.FirstOrDefault(b => !premium(b)) ?? buttons[0];
				return Press((Array.IndexOf(buttons, pick) + 1).ToString());
			}
			if (scene == "Hub")
			{
				// One story per run: back at the hub, it stops.
				return !pickedStory && (pickedStory = Press("1"));
			}
			return Press("tap");
		}

		bool Ask()
		{
			Console.Write("> ");
			string input = Console.ReadLine();
			return input != null && input.Trim() != "quit" && Press(input.Trim());
		}

		/// <summary>Taps what the input names; always goes on.</summary>
		bool Press(string input)
		{
			if (auto)
			{
				Console.WriteLine("> " + input);
			}
			string[] words = input.Split(' ');
			int seconds;
			if (input == "back")
			{
				Engine.PressKey(KeyCode.Escape);
				return true;
			}
			if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out seconds))
			{
				waitFrames = (int)(seconds / FRAME);
				return true;
			}
			if (input == "offline" || input == "online")
			{
				Network(input == "online");
				return true;
			}

			Engine.Touch();
			IPopup open = OpenPopup();
			Button entry = Entry(input);
			if (open != null)
			{
				Button button = Buttons(open).FirstOrDefault(b => b.name == input).button ?? entry;
				InputField field = open.GameObject.GetComponentInChildren<InputField>();
				if (button != null)
				{
					button.onClick.Invoke();
				}
				else if (field != null)
				{
					TypeInto(input, field);
				}
			}
			else if (entry != null)
			{
				entry.onClick.Invoke();
			}
			else if (input == "tap")
			{
				Find<Director>().FirstOrDefault()?.GetComponent<Button>().onClick.Invoke();
			}
			else if (input == "hub")
			{
				Find<TransitionToHub>().FirstOrDefault()?.GetComponent<Button>().onClick.Invoke();
			}
			else
			{
				Find<Button>().FirstOrDefault(b => b.name == input)?.onClick.Invoke();
			}
			return true;
		}

		/// <summary>Turns the device's network off or on: what the device reports, and both servers' reach.</summary>
		void Network(bool on)
		{
			Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			content.Online = on;
			GameServer.Instance.Online = on;
			Print(on ? "  (network on)" : "  (network off)");
		}

		static void TypeInto(string text, InputField field)
		{
			field.text = text;
			Console.WriteLine("  (typed \"" + text + "\")");
		}

		// -- Looking at the screen ----

		static string Balance<T>() where T : Component
		{
			return Find<T>().First().GetComponent<Text>().text;
		}

		static IPopup OpenPopup()
		{
			IPopup open = GlobalState.Get<IPopupService>().CurrentPopup;
			return open != null && open.GameObject && open.GameObject.activeInHierarchy && !open.Hiding ? open : null;
		}

		/// <summary>The popup's buttons outside its entries, by the name the player types; a name that several share is numbered.</summary>
		static (string name, Button button)[] Buttons(IPopup popup)
		{
			Button[] buttons = popup.GameObject.GetComponentsInChildren<Button>()
				.Except(Listed(popup.GameObject).SelectMany(entry => entry.GetComponentsInChildren<Button>())).ToArray();
			return buttons.Select(b => {
				Button[] same = buttons.Where(other => other.name == b.name).ToArray();
				return (same.Length > 1 ? b.name + " " + (Array.IndexOf(same, b) + 1) : b.name, b);
			}).ToArray();
		}

		/// <summary>The listed entry that the input names by its number or by a text it shows.</summary>
		static Button Entry(string input)
		{
			Component[] entries = OpenPopup() != null ? Listed(OpenPopup().GameObject)
				: ChoiceButtons().Length > 0 ? ChoiceButtons()
				: Find<LayoutElementInitializer>().SelectMany(HubEntries).ToArray();
			int number;
			Component entry = int.TryParse(input, out number)
				? entries.ElementAtOrDefault(number - 1)
				: entries.FirstOrDefault(e => Texts(e).Contains(input, StringComparer.OrdinalIgnoreCase));
			return entry == null ? null : entry.GetComponent<Button>() ?? entry.GetComponentInChildren<Button>();
		}

		/// <summary>What a popup lists: stories, categories, inbox messages, store items, avatars.</summary>
		static Component[] Listed(GameObject popup)
		{
			return popup.GetComponentsInChildren<Component>()
				.Where(c => c is EntryInitializer || c is CategoryButtonInitializer || c is InboxMessage || c is StoreItemEntry || c is SelectableAvatar)
				.ToArray();
		}

		/// <summary>A hub row's stories, then its category link.</summary>
		static IEnumerable<Component> HubEntries(LayoutElementInitializer row)
		{
			return row.GetComponentsInChildren<Component>().Where(c => c is EntryInitializer || c is LaunchCategory);
		}

		/// <summary>What an entry shows: its texts, else the names of its pictures, else its own name.</summary>
		static string[] Texts(Component entry)
		{
			string[] texts = entry.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
			if (texts.Length == 0)
			{
				texts = entry.GetComponentsInChildren<Image>().Where(image => image.sprite != null).Select(image => image.sprite.name).ToArray();
			}
			return texts.Length > 0 ? texts : new[] { entry.name.Replace("(Clone)", "") };
		}

		static ChoiceButton[] ChoiceButtons()
		{
			return Find<ChoiceButton>().ToArray();
		}

		/// <summary>The active components of type T in the active scene.</summary>
		static IEnumerable<T> Find<T>()
		{
			return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<T>());
		}

		static bool Blocked(BlockadeType type)
		{
			return GlobalState.Get<IBlockadeService>().IsBlocked(type);
		}

		static bool Changed(ref string shown, string now)
		{
			if (now == null || now == shown)
			{
				return false;
			}
			shown = now;
			return Print(now);
		}

		static bool Print(string text)
		{
			Console.WriteLine(text);
			return true;
		}
	}
}
