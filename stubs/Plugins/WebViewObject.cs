// Stand-in for the unity-webview plug-in's WebViewObject: keeps its visibility and last URL (no fetch).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public bool visibility;
	public string url;

	public void Init(Action<string> cb) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { visibility = v; }
	public void LoadURL(string url) { this.url = url; }
}
