using UnityEngine;
using System;

namespace UnityCore.Service.Asset
{
	/// <summary>
	/// Has the same members as IAsyncAssetRequest; IAssetService returns the I-prefixed type.
	/// </summary>
	public interface AsyncAssetRequest
	{
		UnityEngine.Object Asset { get; set; }
		string AssetPath { get; }
		Type AssetType { get; }
		void InvokeCallback();
	}
}
