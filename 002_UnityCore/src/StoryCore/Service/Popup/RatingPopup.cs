/*
 * Rating-request popup. Opening it stamps the user's last rate-request time. The positive and
 * negative choices each queue a follow-up popup through this popup's affirmative or close actions.
 * The store link records the current app version as rated, then opens the URL.
 */
using System;
using System.Collections.Generic;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using UnityCore.Utilities;

namespace StoryCore.Service.Popup
{
    public class RatingPopup : BasicPopup
    {
        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            UnityCore.GlobalState.Get<UnityCore.Service.IUserStateService>().sessions.lastRateRequestDate = UnityCore.Utilities.DateTime.GetUnixTime();
        }

        public void GoPositive()
        {
            // The action lists may be null in the config, so one is created if needed. Appending
            // keeps any actions the caller already supplied.
            Config.affirmativeActions = Config.affirmativeActions ?? new List<Action>();
            Config.affirmativeActions.Add(() =>
            {
                UnityCore.GlobalState.Get<IPopupService>().Enqueue(new PopupConfig { Type = PopupType.RATING_POSITIVE });
            });
            Affirmative();
        }

        public void GoNegative()
        {
            Config.closeActions = Config.closeActions ?? new List<Action>();
            // Attached as a close action so the negative follow-up is queued only when this popup
            // closes.
            Config.closeActions.Add(() =>
            {
                UnityCore.GlobalState.Get<IPopupService>().Enqueue(new PopupConfig { Type = PopupType.RATING_NEGATIVE });
            });
            Close();
        }

        public void RelayToAppStore(string url)
        {
            UnityCore.GlobalState.Get<UnityCore.Service.IUserStateService>().sessions.lastRatedVersion = UnityEngine.Application.version;
            UnityEngine.Application.OpenURL(url);
        }
    }
}
