// Stand-in for the unity-webview plug-in's WebViewObject: keeps its callback, margins, visibility and last URL (no fetch).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> callback;
	public int left, top, right, bottom;
	public bool visibility;
	public string url;

	public void Init(Action<string> cb) { callback = cb; }
	public void SetMargins(int left, int top, int right, int bottom) { this.left = left; this.top = top; this.right = right; this.bottom = bottom; }
	public void SetVisibility(bool v) { visibility = v; }
	public void LoadURL(string url) { this.url = url; }
}
