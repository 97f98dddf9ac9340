// The host example: plays Unity's part for the game at the console. It starts the content server (the game
// server is built by the game itself, from its environment data), sets up the scenes (GameScenes) and runs
// frames, printing what the screen shows and taking the player's taps:
//   a number picks a story or a choice, a button name presses it on the open popup, "tap" goes on,
//   "hub" asks to return home, a button's name presses it on the screen (gems, tickets, inbox), "quit" ends;
//   any other text is typed into the popup's input field.
// --auto plays by itself and ends back at the hub after a chapter; --fresh starts a new save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using StoryCore.Component;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Choices;
using StoryCore.Component.UI.Layout;
using StoryCore.Component.UI.Popup;
using StoryCore.Component.UI.TextUpdater;
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Popups;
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
				new PlayerScreen(auto).Run();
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
		readonly Queue<string> lines = new Queue<string>();
		string scene, balances, hub, choices, speaker, popupText;
		IPopup popup;
		bool listening, pickedStory;

		public PlayerScreen(bool auto)
		{
			this.auto = auto;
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
				if (quiet >= QUIET_FRAMES && Waiting())
				{
					// The hub and the open popup are listed once they have settled.
					quiet = 0;
					if (Changed(ref hub, HubText()) || ShowPopup())
					{
						continue;
					}
					if (!(auto ? Play() : Ask()))
					{
						return;
					}
				}
			}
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
		}

		string HubText()
		{
			List<string> rows = new List<string>();
			int number = 0;
			foreach (LayoutElementInitializer element in Find<LayoutElementInitializer>())
			{
				Text label = element.transform.Find("bannerText")?.GetComponent<Text>();
				IEnumerable<string> stories = element.GetComponentsInChildren<EntryInitializer>()
					.Select(entry => "    " + ++number + ". " + entry.transform.Find("title").GetComponent<Text>().text);
				rows.Add("  " + (label != null ? label.text : "FEATURED BANNER") + "\n" + string.Join("\n", stories));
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

		static string PopupText(IPopup popup)
		{
			IEnumerable<string> texts = popup.GameObject.GetComponentsInChildren<Text>()
				.Where(text => !string.IsNullOrEmpty(text.text))
				.Select(text => "  | " + text.name + ": " + text.text);
			return "  +-- " + popup.GetType().Name + " --\n" + string.Join("\n", texts) + "\n  | buttons: " + string.Join(", ", Buttons(popup).Select(b => b.name));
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
			IPopup open = OpenPopup();
			int number;
			if (open != null)
			{
				Button button = Buttons(open).FirstOrDefault(b => b.name == input).button;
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
			else if (int.TryParse(input, out number))
			{
				Button[] targets = ChoiceButtons().Length > 0
					? ChoiceButtons().Select(b => b.GetComponent<Button>()).ToArray()
					: Find<EntryInitializer>().Select(e => e.GetComponent<Button>()).ToArray();
				if (number >= 1 && number <= targets.Length)
				{
					targets[number - 1].onClick.Invoke();
				}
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

		/// <summary>The popup's buttons by the name the player types; a name that several share is numbered.</summary>
		static (string name, Button button)[] Buttons(IPopup popup)
		{
			Button[] buttons = popup.GameObject.GetComponentsInChildren<Button>();
			return buttons.Select(b => {
				Button[] same = buttons.Where(other => other.name == b.name).ToArray();
				return (same.Length > 1 ? b.name + " " + (Array.IndexOf(same, b) + 1) : b.name, b);
			}).ToArray();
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
