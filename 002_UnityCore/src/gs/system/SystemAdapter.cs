/*
 * Defines the platform enum and the per-platform adapter that supplies device and network
 * identifiers, drive sizes, a profiler, and deeplink and identifier setup.
 */
using System;
using System.Collections.Generic;

using gs.services;
using gs.profiler;

namespace gs.system {

	public enum Platform {
		/// <summary>
		/// Undefined comes first, so it is the enum's default value of zero.
		/// </summary>
		Undefined,
		iOS,
		Android,
		Web,
		StandaloneWindows,
		StandaloneOSX,
		StandaloneLinux
	}

	public interface SystemAdapter {

		/// <summary>
		/// Takes an untyped object, so callers pass whatever component the implementation expects.
		/// </summary>
		void InitDeeplinks( object untypedComponent ) ;

		void InitIdentifiers( Information info, Environment env );

		string GetBundleId();
		
		string GetMACAddress();

		string GetIPAddress();

		string GetVendorIdentifier();

		string GetAdvertisingIdentifier();

		Platform GetPlatform();

		string GetUserId();
		
		Profiler GetProfiler();

		long GetDriveTotalSize();

		long GetDriveAvailableFreeSpace();

		bool IsMobilePlatform();

		bool CanStoreFiles();

        IList<string> AlternativePersistentDataPaths { get; }


        bool AppInstalled(string scheme);
	}
}
