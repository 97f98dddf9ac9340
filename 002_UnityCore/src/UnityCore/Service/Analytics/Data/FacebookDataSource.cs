/*
 * Supplies social and login keys. network_id is always "FB", facebook_id is read from the Facebook
 * profile service at call time, and name, birthday, gender and email come from a LoginEvent's Data
 * dictionary.
 */
using System;
using System.Collections.Generic;

using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Facebook;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class FacebookDataSource : AnalyticsDataSource
    {
        private const string NETWORK_ID = "network_id";
        private const string FACEBOOK_ID = "facebook_id";
        private const string USER_NAME = "user_name";
        private const string USER_BIRTH_DATE = "user_birth_date";
        private const string USER_GENDER = "user_gender";
        private const string USER_EMAIL = "user_email";
        private const string USER_LAST_INVITE_REQUEST_ID = "last_invite_request_id";

        [DataProvider(NETWORK_ID)]
        private object NetworkID (ISocialReferrerEvent gameEvent)
        {
            return "FB";
        }

        [DataProvider(FACEBOOK_ID)]
        private object FacebookID (ISocialReferrerEvent gameEvent)
        {
            var profileService = GlobalState.Get<IFacebookProfileService>();
            return profileService.ID;
        }

        [DataProvider(USER_NAME)]
        private object UserName (LoginEvent gameEvent)
        {
            return this.GetData<string>("name", gameEvent.Data);
        }

        [DataProvider(USER_BIRTH_DATE)]
        private object UserBirthDate (LoginEvent gameEvent)
        {
            return this.GetData<string>("birthday", gameEvent.Data);
        }

        [DataProvider(USER_GENDER)]
        private object UserGender (LoginEvent gameEvent)
        {
            var gender = this.GetData<string>("gender", gameEvent.Data);
            if (! string.IsNullOrEmpty(gender))
            {
                // Only the first letter is kept, upper-cased, so "male" becomes "M"; a null or
                // empty value is returned unchanged.
                gender = gender[0].ToString().ToUpper();
            }
            return gender;
        }

        [DataProvider(USER_EMAIL)]
        private object UserEmail (LoginEvent gameEvent)
        {
            return this.GetData<string>("email", gameEvent.Data);
        }

        /// <summary>
        /// Yields null when data is null or lacks the key, which only a reference or nullable T can
        /// take; a stored value of a type other than T throws InvalidCastException.
        /// </summary>
        private T GetData<T> (string key, IDictionary<string, object> data)
        {
            object value = null;
            if (data != null)
            {
                data.TryGetValue(key, out value);
            }
            
            return (T) value;
        }
    }
}
