/*
 * Declares queries and actions over quests keyed by a string identifier, separate check passes for
 * unlock, completion, expiry and revert, and an event raised when a quest's state changes.
 */
using System;
using System.Collections.Generic;

namespace gs.quest {

	public interface QuestManager {
		event EventHandler OnQuestStateChanged;

		IDictionary<string, object> GetQuestConfig(string identifier);

		IDictionary<string, object> GetQuestState(string identifier);

		/// <summary>
		/// Unlike the other lookups, this one filters by an integer state rather than by quest
		/// identifier.
		/// </summary>
		IDictionary<string, object> GetQuestStates(int state);

		IDictionary<string, object> GetReward(string identifier);

		IDictionary<string, object> GetProgress(string identifier);

		bool IsCompleted(string identifier);

		void ResetQuest(string identifier);

        bool ActivateQuest(string id);

        bool CompleteManualQuest(string identifier);

        bool ForceComplete( string id );
        void RunChecks();

        void RunUnlockRequirementsCheck();
        void RunCompletionRequirementsCheck();
        void RunExpireRequirementsCheck();

        void RunRevertCompletionCheck();

        long GetTimeToExpiration(string id);
	}
}
