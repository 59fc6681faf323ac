/*
 * Shows one dialog at a time. Show fills the title and message and stores the callback; a select
 * dialog shows yes and no, and a submit dialog shows close alone. OnYes, OnNo and OnClose hide the
 * dialog and pass true, false and true to the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ表示. The answer goes to the callback once.
/// </summary>
public class DialogManager : SMonoBehaviour<DialogManager>
{
	public GameObject dialog;
	public Text title, message, yes, no, close;

	/// <summary>
	/// Only the latest callback is kept: showing a second dialog before the first is answered
	/// replaces the first callback, which then never runs.
	/// </summary>
	Action<bool> callback;

	public void SetLabel(string yes, string no, string close)
	{
		this.yes.text = yes;
		this.no.text = no;
		this.close.text = close;
	}

	public void ShowSubmitDialog(string title, string message, Action<bool> callback)
	{
		Show(title, message, false, callback);
	}

	public void ShowSubmitDialog(string message, Action<bool> callback)
	{
		Show(string.Empty, message, false, callback);
	}

	public void ShowSelectDialog(string message, Action<bool> callback)
	{
		Show(string.Empty, message, true, callback);
	}

	void Show(string title, string message, bool isSelect, Action<bool> callback)
	{
		Debug.Log("Dialog: " + title + " / " + message);
		this.title.text = title;
		this.message.text = message;
		yes.gameObject.SetActive(isSelect);
		no.gameObject.SetActive(isSelect);
		close.gameObject.SetActive(!isSelect);
		this.callback = callback;
		dialog.SetActive(true);
	}

	public void OnYes() { Answer(true); }

	public void OnNo() { Answer(false); }

	/// <summary>
	/// Close answers true, the same as yes, so a submit dialog's callback gets true.
	/// </summary>
	public void OnClose() { Answer(true); }

	/// <summary>
	/// The callback is cleared first, so it may open the next dialog.
	/// </summary>
	void Answer(bool res)
	{
		dialog.SetActive(false);
		Action<bool> cb = callback;
		callback = null;
		if (cb != null) cb(res);
	}
}
