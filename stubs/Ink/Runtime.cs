// Stand-in for the ink runtime (Ink.Runtime, inkle's C# runtime for Unity): a thin adapter that hands every
// call on to the real ink runtime, the npm package inkjs 2.4.0 (its dist/ink.js, embedded in this assembly as
// the resource "ink.js"; the build runs `npm ci` in this folder), run in .NET by Jint. Only the members the
// game calls. Ink numbers reach .NET as int when whole, else float (JavaScript keeps no difference).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ink.Runtime {
	public class Story {
		public delegate void VariableObserver(string variableName, object newValue);
		public delegate object ExternalFunction(object[] args);

		static readonly Prepared<Acornima.Ast.Script> inkScript = Engine.PrepareScript(ReadInkJs(), "ink.js");

		// Reaches two parts of ink that dist/ink.js does not export, through the runtime's own objects:
		// the globals in ink's save format (all of them, as the C# jsonToken gives them), and the loader
		// that turns such a saved token back into an ink value (VariablesState.SetJsonToken).
		const string AdapterScript = @"
var adapter = {
	variablesJson: function (story) {
		Object.getPrototypeOf(story.state.variablesState).constructor.dontSaveDefaultValues = false;
		return JSON.stringify(JSON.parse(story.state.ToJson()).variablesState);
	},
	setVariables: function (story, json) {
		story.state.variablesState.SetJsonToken(JSON.parse(json));
	},
	assign: function (story, name, isNewDeclaration, json) {
		var variablesState = story.state.variablesState;
		var loader = Object.create(Object.getPrototypeOf(variablesState));
		loader._globalVariables = new Map();
		loader._defaultGlobalVariables = new Map([['value', null]]);
		loader.SetJsonToken({ value: JSON.parse(json) });
		variablesState.Assign({ variableName: name, isNewDeclaration: isNewDeclaration, isGlobal: false },
			loader._globalVariables.get('value'));
	}
};";

		readonly Engine engine = new Engine();
		readonly JsValue adapter;
		readonly JsValue story;

		public Story(string jsonString) {
			engine.Execute(inkScript);
			engine.Execute(AdapterScript);
			adapter = engine.GetValue("adapter");
			story = engine.Construct(engine.GetValue("inkjs").Get("Story"), jsonString);
			state = new StoryState { variablesState = new VariablesState(this) };
		}

		public StoryState state { get; private set; }

		public VariablesState variablesState {
			get { return state.variablesState; }
		}

		public bool canContinue {
			get { return story.Get("canContinue").AsBoolean(); }
		}

		public List<string> currentTags {
			get { return Strings(story.Get("currentTags")); }
		}

		public List<Choice> currentChoices {
			get {
				return story.Get("currentChoices").AsArray()
					.Select(choice => new Choice { text = choice.Get("text").AsString() }).ToList();
			}
		}

		public string Continue() {
			return Call(story, "Continue").AsString();
		}

		public void ChooseChoiceIndex(int choiceIdx) {
			Call(story, "ChooseChoiceIndex", choiceIdx);
		}

		/// <summary>
		/// The tags at the start of the knot or stitch at path, or null when it has none.
		/// </summary>
		public List<string> TagsForContentAtPath(string path) {
			return Strings(Call(story, "TagsForContentAtPath", path));
		}

		public void ObserveVariable(string variableName, VariableObserver observer) {
			Call(story, "ObserveVariable", variableName, new ClrFunction(engine, variableName, (self, args) => {
				observer(args[0].AsString(), FromJs(args[1]));
				return JsValue.Undefined;
			}));
		}

		/// <summary>
		/// The story calls func with the ink arguments and gets back its result; null returns nothing.
		/// </summary>
		public void BindExternalFunctionGeneral(string funcName, ExternalFunction func) {
			Call(story, "BindExternalFunctionGeneral", funcName, new ClrFunction(engine, funcName, (self, args) =>
				ToJs(func(args[0].AsArray().Select(FromJs).ToArray()))));
		}

		internal JsValue VariablesStateJs {
			get { return story.Get("state").Get("variablesState"); }
		}

		internal JsValue Call(JsValue target, string method, params object[] args) {
			return engine.Invoke(target.Get(method), target, args);
		}

		internal JsValue CallAdapter(string function, params object[] args) {
			return Call(adapter, function, new object[] { story }.Concat(args).ToArray());
		}

		internal object FromJs(JsValue value) {
			if (value.IsNumber()) {
				double number = value.AsNumber();
				return number == System.Math.Floor(number) && System.Math.Abs(number) <= int.MaxValue ? (object)(int)number : (float)number;
			}
			return value.ToObject();
		}

		internal JsValue ToJs(object value) {
			return JsValue.FromObject(engine, value);
		}

		static List<string> Strings(JsValue array) {
			return array.IsNull() || array.IsUndefined() ? null : array.AsArray().Select(tag => tag.AsString()).ToList();
		}

		static string ReadInkJs() {
			using (var reader = new StreamReader(typeof(Story).Assembly.GetManifestResourceStream("ink.js"))) {
				return reader.ReadToEnd();
			}
		}
	}

	public class Choice {
		public string text { get; set; }
	}

	public class StoryState {
		public VariablesState variablesState { get; internal set; }
	}

	public class VariablesState {
		readonly Story story;

		internal VariablesState(Story story) {
			this.story = story;
		}

		/// <summary>
		/// A global variable's value; setting one that the story does not declare throws.
		/// </summary>
		public object this[string variableName] {
			get { return story.FromJs(story.Call(story.VariablesStateJs, "$", variableName)); }
			set { story.Call(story.VariablesStateJs, "$", variableName, story.ToJs(value)); }
		}

		public bool Contains(string variableName) {
			return story.Call(story.VariablesStateJs, "GlobalVariableExistsWithName", variableName).AsBoolean();
		}

		/// <summary>
		/// Every global variable in ink's save format (ints as long, floats as double, strings as "^text",
		/// bools; lists and divert targets as dictionaries), so it survives a JSON round-trip. Setting it
		/// loads those values back; globals missing from it take their initial values.
		/// </summary>
		public Dictionary<string, object> jsonToken {
			get { return (Dictionary<string, object>)Plain(JToken.Parse(story.CallAdapter("variablesJson").AsString())); }
			set { story.CallAdapter("setVariables", JsonConvert.SerializeObject(value)); }
		}

		public void Assign(VariableAssignment varAss, Object value) {
			story.CallAdapter("assign", varAss.variableName, varAss.isNewDeclaration, value.json);
		}

		static object Plain(JToken token) {
			switch (token) {
				case JObject jsonObject:
					return jsonObject.Properties().ToDictionary(property => property.Name, property => Plain(property.Value));
				case JArray array:
					return array.Select(Plain).ToList();
				default:
					return ((JValue)token).Value;
			}
		}
	}

	public class VariableAssignment {
		public VariableAssignment(string variableName, bool isNewDeclaration) {
			this.variableName = variableName;
			this.isNewDeclaration = isNewDeclaration;
		}

		internal string variableName;
		internal bool isNewDeclaration;
	}

	/// <summary>
	/// An ink value made from a saved token; it stays that token's JSON until a story assigns it.
	/// </summary>
	public class Object {
		internal string json;
	}

	public static class Json {
		public static Object JTokenToRuntimeObject(object token) {
			return new Object { json = JsonConvert.SerializeObject(token) };
		}
	}
}
