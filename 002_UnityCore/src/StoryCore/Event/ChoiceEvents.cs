/*
 * Event payloads for the choice flow: one carries the populated ChoicesUpdater, one the list of
 * ink Choice objects reached, one the selected index with its group and premium flag, and one a
 * vote rating. Each type only stores the values given to its constructor.
 */
using UnityCore.Event;
using Ink.Runtime;
using System.Collections.Generic;
using StoryCore.Component.UI.Choices;

namespace StoryCore.Event
{
	// ------------------------------------------------------------------------
	/// Event thrown when choice is populated
	// ------------------------------------------------------------------------
	public class ChoicePopulatedEvent : IGameEvent
	{
		public ChoicesUpdater ChoicesUpdater { get; private set; }

		public ChoicePopulatedEvent(ChoicesUpdater choicesUpdater)
		{
			this.ChoicesUpdater = choicesUpdater;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when choice is reached
	// ------------------------------------------------------------------------
	public class ChoiceReachedEvent : IGameEvent
	{
		/// <summary>
		/// The list passed in is stored by reference.
		/// </summary>
		public List<Choice> Choices { get; private set; }

		public ChoiceReachedEvent(List<Choice> choices)
		{
			this.Choices = choices;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when a choice is selected
	// ------------------------------------------------------------------------
	public class ChoiceSelectedEvent : IGameEvent
	{
		/// <summary>
		/// Group ID given to selections made through the index-only constructor.
		/// </summary>
		const int TAP_CHOICE_GROUP_ID = -1;

		public int Index { get; private set; }
		public int ChoiceGroupID { get; private set; }
        public bool Premium { get; private set; }

        /// <summary>
        /// new ChoiceSelectedEvent(2) yields Index 2, ChoiceGroupID -1 and Premium false.
        /// </summary>
        public ChoiceSelectedEvent(int index) : this(index, TAP_CHOICE_GROUP_ID, false)
		{
		}

        public ChoiceSelectedEvent(int index, int choiceGroupID, bool premium)
		{
			this.Index = index;
			this.ChoiceGroupID = choiceGroupID;
            this.Premium = premium;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when story enqueue a vote
	// ------------------------------------------------------------------------
	public class EnqueueVoteEvent : IGameEvent
	{
		public string Rating { get; private set; }

		public EnqueueVoteEvent(string rating)
		{
			this.Rating = rating;
		}
	}

}
