/*
 * Tracks session count, install date and rating prompts. The first read of sessionCount or
 * installDate on an instance runs ProcessSession. ProcessSession adds one to the stored count and,
 * when the stored count was 0, records the current Unix time as the install date. The
 * hasUpdatedSession flag stops later reads on the same instance from counting again.
 */
using System;
using UnityCore.Model;
using UnityCore.Utilities;

namespace UnityCore.State {
	public class BaseSessions : PersistableStateHandler {

		private const string LAST_APP_VERSION = "lastAppVersion";
		private const string LAST_RATED_VERSION = "lastRatedVersion";
		private const string LAST_RATE_REQUEST_DATE = "lastRateRequestDate";
		private const string SESSION_COUNT = "sessionCount";
		private const string INSTALL_DATE = "localInstallDate";

		private bool hasUpdatedSession = false;

		public BaseSessions() {
		}

		public bool FirstSession {
			// True when this instance's increment took a stored count of 0 to 1. For example, on
			// the second launch 1 becomes 2, so this is false.
			get { return sessionCount == 1; }
		}

		public bool HasRated {
			// A rated version of "1.2" with last app version "1.2" gives true. An empty rated
			// version gives false, even when lastAppVersion is also empty.
			get { return !string.IsNullOrEmpty(lastRatedVersion) && lastRatedVersion == lastAppVersion; }
		}

		public string lastAppVersion {
			get { return GetValue<string>(LAST_APP_VERSION, string.Empty); }
			set { SetValue<string>(LAST_APP_VERSION, value); }
		}

		public string lastRatedVersion {
			get { return GetValue<string>(LAST_RATED_VERSION, string.Empty); }
			set { SetValue<string>(LAST_RATED_VERSION, value); }
		}

		public long lastRateRequestDate {
			get { return GetValue<long>(LAST_RATE_REQUEST_DATE, 0); }
			set { SetValue<long>(LAST_RATE_REQUEST_DATE, value); }
		}

		public long sessionCount {
			get {
				ProcessSession ();
				return GetValue<long>(SESSION_COUNT, 0);
			}
		}

		public long installDate {
			get {
				ProcessSession ();
				return GetValue<long> (INSTALL_DATE, 0);
			}
		}

		private void ProcessSession()
		{
			if (!hasUpdatedSession) {
				long sessionCount = GetValue<long>(SESSION_COUNT, 0);
				if (sessionCount == 0) {
					SetValue<long>(INSTALL_DATE, UnityCore.Utilities.DateTime.GetUnixTime());
				}
				sessionCount++;
				SetValue<long>(SESSION_COUNT, sessionCount);
				hasUpdatedSession = true;
			}
		}
	}
}
