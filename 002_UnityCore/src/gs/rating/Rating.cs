/*
 * Declares casting a vote and fetching votes for story ids, with outcomes reported through success
 * or string-error callbacks.
 */
using System;
using System.Collections.Generic;

namespace gs.rating {

	
	public interface Rating {

		void Vote( RatingVote vote, Action successCallback, Action<string> failureCallback );

		void GetVotes( List<string> storyIds, Action<List<object>> successCallback, Action<string> failureCallback );
	}
}
