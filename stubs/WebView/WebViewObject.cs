// Stand-in for the web view plug-in's WebViewObject (global namespace, as in the plug-in). A web view is
// a renderer, so it shows and loads nothing: it keeps what it is given, readable by tests and the host.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> callFromJS { get; private set; }
	public Action<string> onError { get; private set; }
	public Action<string> onLoaded { get; private set; }
	public bool transparent { get; private set; }
	public string userAgent { get; private set; }
	public bool enableWKWebView { get; private set; }
	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
	{
		callFromJS = cb;
		this.transparent = transparent;
		userAgent = ua;
		onError = err;
		onLoaded = ld;
		this.enableWKWebView = enableWKWebView;
	}

	/// <summary>Only notes the URL: nothing is fetched, so no load callback follows.</summary>
	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}
}
