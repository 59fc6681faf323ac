/*
 * Connects the Noah SDK once the game server's settings are ready, shows its banner, and keeps one
 * instance alive across scene loads. Init waits for ServerManager, reads keys and banner layout
 * from Server.GetBind, and then NoahConnectRoutine runs Connect, then SetGUID, then the banner
 * request, each only after the previous one succeeded. Each tracked request goes through SetRetry,
 * and the Noah callbacks below end the wait by calling OK or Retry. The retryFunc, retryCnt,
 * isWait and isSuccess fields therefore describe one pending request at a time. AdManager reaches
 * this class through the static instance field to show or hide the banner.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;
using VelriNex;
using System;

public class AD_NoahManager : MonoBehaviour, NoahHandlerInterface
{
	public string debug_app_name = string.Empty;
	public string debug_consumer_key = string.Empty;
	public string debug_secret_key = string.Empty;
	public string debug_action_id = string.Empty;
	public bool noahDebug = false;
	public bool isBannerTop = false;
	public bool isBannerTopToDown = false;
	/// <summary>
	/// Set false at the start of each connect run, and set true only after both Connect and SetGUID
	/// have succeeded; it stays false if either step gives up.
	/// </summary>
	public static bool isConnected = false;

	/// <summary>
	/// Set by the first copy to get past the server wait in Init; later copies destroy themselves,
	/// and OnApplicationPause and OnDestroy act only for this one.
	/// </summary>
	public static AD_NoahManager instance = null;

	/// <summary>
	/// The request most recently passed to SetRetry, which Retry calls again; only one is stored,
	/// so a later SetRetry replaces it.
	/// </summary>
	private Action retryFunc;
	private string retryFuncName;
	/// <summary>
	/// Offset added to the bottom banner's y; int.TryParse leaves it 0 when the server value is
	/// missing or not a number.
	/// </summary>
	public int noah_banner_adjust = 0;

	#region runtime info
	/// <summary>
	/// consumer_key, secret_key and action_id are filled from the server in Init and passed to
	/// Noah.Instance.Connect.
	/// </summary>
	public static string app_name = string.Empty;
	public static string consumer_key = string.Empty;
	public static string secret_key = string.Empty;
	public static string action_id = string.Empty;
	#endregion

	private int retryCnt = 0;

	/// <summary>
	/// isWait stays true while a request awaits its callback; once it drops, isSuccess tells the
	/// waiting coroutine how the request ended.
	/// </summary>
	private bool isWait = false;
	private bool isSuccess = false;

	private ServerManager SM = null;

	public void CloseBanner()
	{
		Noah.Instance.CloseBanner();
	}
	public bool IsOpenWallCheck()
	{
		return Noah.Instance.GetOfferFlag();
	}

	public void OpenWall()
	{
		// Opens the offer wall in portrait and identifies the user by the device's unique
		// identifier, the same value SetGUID sends.
		Noah.Instance.Offer(SystemInfo.deviceUniqueIdentifier, NoahUnity.Noah.Orientation.Portrait);
	}

	public void ShowBanner()
	{
		// Goes through _ShowBanner so the banner request gets the same retry handling as the
		// connect steps.
		this.StartCoroutine(_ShowBanner());
	}
	public void HideBanner()
	{
		Noah.Instance.CloseBanner();
	}

	public void Start()
	{
		StartCoroutine(Init());
	}


	private IEnumerator Init()
	{
		SM = ServerManager.Instance;

		// Polls every 0.1 seconds until the server manager is ready, since every key below comes
		// from Server.GetBind.
		while (!SM.isServerInited)
			yield return new WaitForSeconds(0.1f);

		// The singleton check comes after the wait, so a duplicate also waits for the server
		// before it removes itself.
		if (instance != null)
		{
			Destroy(this.gameObject);
			yield break;
		}

		instance = this;
		DontDestroyOnLoad(this.gameObject);
		Screen.sleepTimeout = 0;

		consumer_key = Server.GetBind("noah_appkey");
		secret_key = Server.GetBind("noah_seckey");
		action_id = Server.GetBind("noah_offerkey");
		// These flags are on only for the exact string "1"; any other value, including a missing
		// one, means off.
		noahDebug = Server.GetBind("is_noah_debug") == "1";
		isBannerTop = Server.GetBind("is_noah_banner_top") == "1";
		isBannerTopToDown = Server.GetBind("is_noah_banner_top_to_down") == "1";

		int.TryParse(Server.GetBind("noah_banner_adjust"), out noah_banner_adjust);

		// Copies the runtime values into the public debug fields so they show on the component.
		debug_app_name = app_name;
		debug_consumer_key = consumer_key;
		debug_secret_key = secret_key;
		debug_action_id = action_id;

		Noah.Instance.SetDebugMode(noahDebug);
		yield return StartCoroutine(NoahConnectRoutine());
	}

	/// <summary>
	/// Starts a tracked request: it clears the counter, marks the request pending and calls the
	/// callback at once, so the first attempt happens inside this call.
	/// </summary>
	private void SetRetry(Action callback, string callbackName = "")
	{
		retryFuncName = callbackName;
		retryCnt = 0;
		isSuccess = false;
		isWait = true;
		retryFunc = callback;
		retryFunc();
	}

	/// <summary>
	/// Called by the callbacks on an Unconnected or Failure result. The first three failures raise
	/// the counter to 1, 2 and 3 and each reissues the request; the fourth raises it to 4 and gives
	/// up. That makes four attempts in all, after which the waiting coroutine sees isWait false and
	/// isSuccess false.
	/// </summary>
	private void Retry()
	{
		// Guards against a callback arriving before any request was started through SetRetry.
		if (retryFunc == null)
		{
			Debug.LogError("Noah Not Set retryFunc");
			return;
		}

		retryCnt++;

		if (retryCnt > 3)
		{
			Debug.Log("Noah Failed " + retryFuncName);
			isWait = false;
			isSuccess = false;
			return;
		}
		Debug.Log("Noah " + retryFuncName + "/retry cnt:" + retryCnt);
		isWait = true;
		retryFunc();
	}
	/// <summary>
	/// Ends the pending request as a success and resets the counter for the next one.
	/// </summary>
	private void OK()
	{
		retryCnt = 0;
		isSuccess = true;
		isWait = false;
	}


	/// <summary>
	/// Each step waits one frame at a time until its callback clears isWait, and stops the whole
	/// run if the step gave up, so SetGUID only follows a successful Connect.
	/// </summary>
	private IEnumerator NoahConnectRoutine()
	{
		isConnected = false;

		SetRetry(() =>
		{
			Noah.Instance.Connect(consumer_key, secret_key, action_id);
		}, "Connect_Commit");

		while (isWait) { yield return null; }

		if (!isSuccess) { yield break; }

		SetRetry(() =>
		{
			Noah.Instance.SetGUID(SystemInfo.deviceUniqueIdentifier);
		}, "SetGUID");
		while (isWait) { yield return null; }

		if (!isSuccess) { yield break; }

		// The banner coroutine is started without waiting, so isConnected becomes true even if the
		// banner request later fails.
		StartCoroutine(_ShowBanner());

		isConnected = true;
	}
	/// <summary>
	/// Places the banner at x 0, either at the top (y 0) or at the bottom. For example,
	/// Screen.height 1920, bannerSize.y 100 and noah_banner_adjust 10 give y = 1920 - 100 + 10 =
	/// 1830.
	/// </summary>
	private IEnumerator _ShowBanner()
	{

		Noah.BannerSize bs;

		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			bs = Noah.BannerSize.SizeStandardFillParentWidth;
		}
		else
		{
			bs = Noah.BannerSize.SizeStandard;
		}

		var bannerSize = Noah.Instance.GetBannerSize(bs);

		float y = 0;

		if (!isBannerTop)
			y = Screen.height - bannerSize.y + noah_banner_adjust;

		if (isBannerTopToDown)
			Noah.Instance.SetBannerEffect(Noah.BannerEffect.EffectDown);
		else
			Noah.Instance.SetBannerEffect(Noah.BannerEffect.EffectUp);

		SetRetry(() =>
		{
			Noah.Instance.ShowBannerView(bs, 0, y);
		}, "SetBanner");

		while (isWait) { yield return null; }

		if (!isSuccess) { yield break; }

	}

	/// <summary>
	/// Unity runs this message as a coroutine. Resuming repeats the full Connect and SetGUID
	/// sequence, unless Init has not loaded the keys yet or a request is still waiting.
	/// </summary>
	public IEnumerator OnApplicationPause(bool flag)
	{
		if (flag)
		{
			Noah.Instance.Suspend();
		}
		else
		{
			Noah.Instance.Resume();
			if (instance != this || isWait) yield break;
			yield return StartCoroutine(NoahConnectRoutine());
		}
	}

	/// <summary>
	/// Noah.Instance is shared, so a duplicate removed in Init leaves it alone.
	/// </summary>
	public void OnDestroy()
	{
		if (instance != this) return;
		Noah.Instance.Suspend();
		Noah.Instance.Close();
	}

	#region callback
	public void On15minutes() { }

	/// <summary>
	/// Unlike the other handlers, Failure and CommitOver end the wait as done instead of retrying;
	/// only Unconnected retries.
	/// </summary>
	public void OnCommit(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		string action_id = resultJson["action_id"].ToString();
		var statusMessage = "Noah OnCommit\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + action_id;

		Debug.Log(statusMessage);


		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Debug.Log("Noah 未接続");
				Retry();
				break;
			case Noah.ResultState.Failure:
				Debug.Log("Noah インストールアクション元はなし");
				OK();
				break;
			case Noah.ResultState.Success:
				Debug.Log("Noah Commit Inited");
				OK();
				break;
			case Noah.ResultState.CommitOver:
				Debug.Log("Noah すでにcommit成功済み");
				OK();
				break;
		}
	}
	/// <summary>
	/// Unconnected and Failure both retry, and Success ends the wait. Any other result state leaves
	/// isWait as it is, so a coroutine waiting on it keeps waiting; the handlers below follow the
	/// same pattern.
	/// </summary>
	public void OnConnect(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		Debug.Log(arg);

		string result = resultJson["result"].ToString();
		var statusMessage = "Noah OnConnect\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Debug.Log("Noah.ResultState.Unconnected");
				Retry();
				break;
			case Noah.ResultState.Failure:
				Debug.Log("Noah.ResultState.Failure");
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					Debug.Log("Noah Inited");
					OK();
					break;
				}
		}
	}
	public void OnDelete(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnDelete\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
		}
	}

	public void OnGetPoint(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		string point = resultJson["point"].ToString();
		var statusMessage = "OnGetPoint\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + point;

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
		}
	}

	/// <summary>
	/// Same rules as OnConnect: Unconnected and Failure retry, and Success ends the wait.
	/// </summary>
	public void OnGUID(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnGUID\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
		}
	}

	/// <summary>
	/// goods_count gives how many goods_idN entries follow, numbered from 0; a count of 2 appends
	/// goods_id0 and goods_id1 to the message.
	/// </summary>
	public void OnPurchased(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;

		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		string goodsCount = resultJson["goods_count"].ToString();
		var statusMessage = "OnPurchased\n" + Noah.ConvertResultState(int.Parse(result));

		if (int.Parse(goodsCount) > 0)
		{
			for (int i = 0; i < int.Parse(goodsCount); i++)
			{
				statusMessage += "\n" + resultJson["goods_id" + i].ToString();
			}
		}

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
		}
	}

	/// <summary>
	/// Mismatching and LackOfPoint are treated as final answers, so they end the wait instead of
	/// retrying.
	/// </summary>
	public void OnUsedPoint(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		string point = resultJson["point"].ToString();
		var statusMessage = "OnUsedPoint\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + point;

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
			case Noah.ResultState.Mismatching:
				OK();
				break;

			case Noah.ResultState.LackOfPoint:
				OK();
				break;
		}
	}

	/// <summary>
	/// Besides Success, the Ok, Close and Change states also end the wait, so any of them settles a
	/// pending banner request.
	/// </summary>
	public void OnBannerView(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnBannerView\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
			case Noah.ResultState.Ok:
			case Noah.ResultState.Close:
			case Noah.ResultState.Change:
				OK();
				break;

		}
	}
	/// <summary>
	/// Ok and Close end the wait just as Success does.
	/// </summary>
	public void OnReview(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnReview\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
			case Noah.ResultState.Ok:
			case Noah.ResultState.Close:
				OK();
				break;
		}
	}

	public void OnRewardView(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnRewardView\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnected:
				Retry();
				break;
			case Noah.ResultState.Failure:
				Retry();
				break;
			case Noah.ResultState.Success:
				{
					OK();
					break;
				}
		}
	}

	/// <summary>
	/// Only logs the result and leaves the retry state alone, which matches OpenWall, since
	/// OpenWall calls Offer directly instead of going through SetRetry.
	/// </summary>
	public void OnOffer(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnOffer\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Success:
			case Noah.ResultState.Close:
				break;
		}
	}


	/// <summary>
	/// Logs only, without touching the retry state.
	/// </summary>
	public void OnShop(string arg)
	{
		var json = NewJSON.JsonDecode(arg);

		var resultJson = json as Hashtable;
		if (resultJson == null)
		{
			return;
		}

		string result = resultJson["result"].ToString();
		var statusMessage = "OnShop\n" + Noah.ConvertResultState(int.Parse(result));

		Debug.Log(statusMessage);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Success:
			case Noah.ResultState.Close:
				break;
		}
	}


	public void NoahBannerWallViewControllerDidFnish(string arg)
	{
	}

	public void NoahOfferViewControllerDidDisappear(string arg)
	{
	}

	#endregion



}
