/*
 * Declares what the core asks of the runtime: app and device details, persistent storage paths,
 * time, screen size, random values, logging, delayed execution, lifecycle and deeplink events, and
 * string-keyed event dispatch.
 */
using System;
using System.Collections.Generic;

using gs.profiler;

namespace gs.system {

	
	public interface SystemServices {
		
		string AppVersion { get; }

		string OSVersion { get; }

		string DeviceModel { get; }
		
		string DeviceIdentifier { get; }

		string IPAddress { get; }

		string MACAddress { get; }

		string Locale { get; }

		string Timezone { get; }

		string Country { get; }

		string Store  { get; }

		string VendorIdentifier { get; }

		string AdvertisingIdentifier { get; }

		Platform Platform   { get; }

		Profiler Profiler { get; }

		string PersistentDataPath { get; }

        IList<string> AlternativePersistentDataPaths { get; }


		long GetFileInfoLength( string filename  );

		bool isMobilePlatform();

		string BundleId { get; }

		long EpochMilliseconds { get; }

		int ScreenWidth { get; }

		int ScreenHeight { get; }

		int randomInt( int start, int end );

		string randomString( int length );

		/// <summary>
		/// Exposed here as a property, while SystemAdapter exposes the same check as a method.
		/// </summary>
		bool CanStoreFiles { get; }

		bool IsMainThread { get; }

        Action DelayedExecution(int delay, Action action);

		void LogInfo( string msg );

		void LogWarning( string msg );

		void LogError( string msg );

		void LogException( Exception exception );

		/// <summary>
		/// The lifecycle events are plain Actions with no arguments, while OnDeeplink passes a
		/// string.
		/// </summary>
		event Action OnForeground;

		event Action OnBackground;

		event Action OnUpdate;

		event Action<string> OnDeeplink;

		/// <summary>
		/// Pairs with NotifyEvent through the same string eventId.
		/// </summary>
		void registerGSEventHandler( string eventId, EventHandler callback );

		void NotifyEvent( string eventId );

        bool AppInstalled( string scheme );

	}

}
