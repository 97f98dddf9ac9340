/*
 * Sends the user's queued ratings to the server one at a time. Each new vote is added to the
 * stored queue and triggers processing, and so does the end of a connection blockade or startup
 * while connected. Each success removes the sent entry and sends the next one. A failure leaves
 * the entry queued for a later retry.
 */
using System.Collections.Generic;
using gs;
using StoryCore.Event;
using StoryCore.State;
using UnityCore;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component {
    public class RatingQueueProcessor : UnityCoreBehaviour {

        /// <summary>
        /// Key of the vote in flight; empty means no request is pending, which keeps requests from
        /// overlapping.
        /// </summary>
        private string pendingKey = string.Empty;

        private void Start() {
            WhenGlobalStateIsReady(Initialize);
        }

        private void Initialize() {
            EventRegistry persistentEventRegistry = GlobalState.Get<IEventService>().Persistent;
            persistentEventRegistry.AddEventHandler<UnityCore.Service.Blockade.StopBlockadeEvent>(OnStopBlockadeEvent);
            persistentEventRegistry.AddEventHandler<EnqueueVoteEvent>(OnVotedEvent);

            if (GlobalState.Get<IConnectionService>().Connected) {
                ProcessRatingsQueue();
            }
        }

        private void OnStopBlockadeEvent(UnityCore.Service.Blockade.BlockadeEvent gameEvent) {
            if (gameEvent.Type == UnityCore.Service.Blockade.BlockadeType.Connection) {
                ProcessRatingsQueue();
            }
        }

        private void OnVotedEvent(EnqueueVoteEvent gameEvent) {
            SCUser.Get().ratings.Add(gameEvent.Rating);

            ProcessRatingsQueue();
        }

        private void ProcessRatingsQueue() {
            List<object> queue = SCUser.Get().ratings.ratingsQueue;

            // No need to bother if we currently have a pending response
            if (pendingKey == string.Empty && queue.Count > 0) {
                pendingKey = queue[0].ToString();
                GS.Api.Rating.Vote(new LikeRatingVote(pendingKey), OnVoteSuccess, OnVoteFailed);
            }
        }
    
        private void OnVoteSuccess() {
            // The entry is removed only after the server accepts it.
            SCUser.Get().ratings.Remove(pendingKey);
            pendingKey = string.Empty;

            ProcessRatingsQueue();
        }
    
        private void OnVoteFailed(string error) {
            // The entry stays first in the queue, so the next trigger resends it.
            pendingKey = string.Empty;
        }
    }
}
