/*
 * Shows the configured URL in a web view fitted to a UI container. The view becomes visible once a
 * page has loaded, and spaces in the URL are sent as %20.
 */
using System;
using UnityCore.Service.Popup.Config;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Service.Popup.Popups {
[RequireComponent(typeof(WebViewObject))]
public class WebViewPopup : AbstractPopup<WebViewPopupConfig> {
	[SerializeField]
	private WebViewObject webViewObject;
	[SerializeField]
	private RectTransform container;

	public override void Setup(PopupConfig genericConfig) {
		base.Setup(genericConfig);

		webViewObject.Init(
		    msg => Debug.Log($"CallFromJS[{msg}]"),
		    false,
		    string.Empty,
		    msg => Debug.Log($"CallOnError[{msg}]"),
		    msg => {
			    Debug.Log($"CallOnLoaded[{msg}]");
			    webViewObject.SetVisibility(true);
		    },
		    true
		);

		SetMargins();
		
		webViewObject.LoadURL(Config.URL.Replace(" ", "%20"));
	}
	
	private void SetMargins() {
		CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
		// For example, a 1080-wide reference resolution on a 2160-pixel screen gives 0.5 units per
		// pixel, so a 100-unit left offset becomes a 200-pixel margin; offsetMax is negated
		// because right and top insets are negative.
		var unitsPerPixel = new Vector2(scaler.referenceResolution.x / Screen.width, scaler.referenceResolution.y / Screen.height);

		int left = (int)(container.offsetMin.x / unitsPerPixel.x);
		int bottom = (int)(container.offsetMin.y / unitsPerPixel.y);
		int right = (int)(-container.offsetMax.x / unitsPerPixel.x);
		int top = (int)(-container.offsetMax.y / unitsPerPixel.y);

		webViewObject.SetMargins(left, top, right, bottom);
	}
}
}
