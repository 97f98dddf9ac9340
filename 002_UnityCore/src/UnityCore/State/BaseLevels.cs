/*
 * Hands out per-level state handlers on demand. The first lookup of a level builds a BaseLevelData
 * whose key is the level number as text. The handler is set up over this handler's state and
 * cached, so later lookups return the same object. A change in any level handler is passed on to
 * this handler's listeners.
 */
using System.Collections.Generic;
using UnityCore.Model;

namespace UnityCore.State {
	public class BaseLevels : StateHandler {

		private readonly Dictionary<int, BaseLevelData> levelDataMap = new Dictionary<int, BaseLevelData>();

		public BaseLevels() {
		}

		public override string Key {
			get { return "levels"; }
		}

		public BaseLevelData this[int level]
		{
			get
			{
				if (!levelDataMap.ContainsKey(level))
					levelDataMap[level] = BuildLevelDataStateHandler(level, state);
				return levelDataMap[level];
			}
		}

		private BaseLevelData BuildLevelDataStateHandler(int level, IDictionary<string, object> topLevelState)
		{
			var levelDataStateHandler = new BaseLevelData();
			levelDataStateHandler.Key = level.ToString();
			// Setup must follow the Key assignment, because the child handler locates its data by
			// that key.
			levelDataStateHandler.Setup(topLevelState);
			levelDataStateHandler.AddListener(NotifyListenersCallback);
			return levelDataStateHandler;
		}
	}
}
