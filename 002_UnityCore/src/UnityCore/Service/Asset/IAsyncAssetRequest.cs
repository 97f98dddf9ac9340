/*
 * Tracks one asynchronous asset load: its path, its Type, the loaded asset and the callback to
 * invoke.
 */
using System;
using UnityEngine;

namespace UnityCore.Service.Asset
{
	public interface IAsyncAssetRequest
	{
		UnityEngine.Object Asset { get; set; }
		string AssetPath { get; }
		Type AssetType { get; }
		void InvokeCallback();
	}
}
