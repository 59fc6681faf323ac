/*
 * Opens Android share flows from a single persistent MonoBehaviour and grants a reward for
 * sharing. The public Post and Share methods either build an ACTION_SEND intent shown in a
 * chooser, optionally limited to one app package, or open a LINE URI with Application.OpenURL.
 * Each path then reports "OK" to the matching OnPost callback without waiting for the target app.
 * On "OK", the callback asks ServerManager.limitCallShare whether the share still counts. If it
 * does and App.isPostBoost is set, LateShare adds the shareChip value to User.chip and syncs with
 * the server, and every callback outcome ends by clearing App.isPostBoost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using VelriNex;

public class SNSManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake, and later copies destroy themselves, so the callbacks that
	/// ActionSend makes through instance reach this object.
	/// </summary>
	public static SNSManager instance = null;

	/// <summary>
	/// Both are filled lazily in ActionSend, so UnityPlayer.currentActivity is looked up once and
	/// then reused.
	/// </summary>
	private static AndroidJavaObject clazz = null;
	private static AndroidJavaObject activity = null;

	public void Share(string text, string url, string imagePath = "")
	{
		share(text, url, imagePath);
	}

	public void PostToFacebook(string text, string url, string imagePath = "")
	{
		onPostToFacebook(text, url, imagePath);
	}

	public void PostToTwitter(string text, string url, string imagePath = "")
	{
		onPostToTwitter(text, url, imagePath);
	}

	public void PostToLINE(string text, string url, string imagePath = "")
	{
		// Any bind value other than "1", including a missing one, drops the image so LINE receives
		// only the text and URL.
		if (Server.GetBind("is_line_using_image") == "1")
		{
			onPostToLINE(text, url, imagePath);
		}
		else
		{
			onPostToLINE(text, url, string.Empty);
		}
	}

	/// <summary>
	/// Grants the reward directly, skipping the limitCallShare check that the OnPost callbacks
	/// make.
	/// </summary>
	public void OnNonLimitShare()
	{
		ShareProcess();
		ShareDataInit();
	}

	// success or failure
	public void OnPostFacebook(string status)
	{
		Debug.Log("OnPostFacebook " + status);
		if (status == "OK")
		{
			// ShareDataInit runs after ShareProcess, so isPostBoost is still true when
			// ShareProcess reads it. The flag is cleared whether or not the server limit allows
			// the reward.
			StartCoroutine(ServerManager.instance.limitCallShare((bool resLimitCallShare) =>
			{
				if (resLimitCallShare == true)
				{
					ShareProcess();
				}
				ShareDataInit();
			}));
		}
		else if (status == "Cancel")
		{
			Debug.Log("OnPostFacebook Cancel");
			ShareDataInit();
		}
		else
		{
			Debug.Log("OnPostFacebook NotFound");
			ShareDataInit();
		}
	}

	// success or failure
	public void OnPostTwitter(string status)
	{
		Debug.Log("OnPostTwitter " + status);
		if (status == "OK")
		{
			StartCoroutine(ServerManager.instance.limitCallShare((bool resLimitCallShare) =>
			{
				if (resLimitCallShare == true)
				{
					ShareProcess();
				}
				ShareDataInit();
			}));
		}
		else if (status == "Cancel")
		{
			Debug.Log("OnPostTwitter Cancel");
			ShareDataInit();
		}
		else
		{
			Debug.Log("OnPostTwitter NotFound");
			ShareDataInit();
		}
	}

	// success or failure
	public void OnPostLINE(string status)
	{
		Debug.Log("OnPostLINE " + status);
		if (status == "OK")
		{
			StartCoroutine(ServerManager.instance.limitCallShare((bool resLimitCallShare) =>
			{
				if (resLimitCallShare == true)
				{
					ShareProcess();
				}
				ShareDataInit();
			}));
		}
		else if (status == "Cancel")
		{
			Debug.Log("OnPostLINE Cancel");
			ShareDataInit();
		}
		else
		{
			Debug.Log("OnPostLINE NotFound");
			ShareDataInit();
		}
	}

	void ShareDataInit()
	{
		App.isPostBoost = false;
	}

	void ShareProcess()
	{
		if (App.isPostBoost)
		{
			StartCoroutine(LateShare());
		}
	}

	IEnumerator LateShare()
	{
		yield return new WaitForSeconds(1.0f);

		// A missing or non-numeric shareChip leaves chip at 0, so the sync still runs but adds
		// nothing.
		int chip = 0;
		int.TryParse(Server.GetBind("shareChip"), out chip);
		User.chip += chip;
		// Each sync is awaited with yield return, so ServerToLocal starts only after LocalToServer
		// has finished.
		yield return StartCoroutine(ServerManager.instance.LocalToServer(null));
		yield return StartCoroutine(ServerManager.instance.ServerToLocal(true, true));
	}

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// No package is set, so the user picks any app from the chooser; success is reported through
	/// the Facebook callback.
	/// </summary>
	void share(string text, string url, string imagePath)
	{
		ActionSend(text, url, imagePath, null);
		OnPostFacebook("OK");
	}

	void onPostToFacebook(string text, string url, string imagePath)
	{
		ActionSend(text, url, string.Empty, "com.facebook.katana");
	}

	void onPostToTwitter(string text, string url, string imagePath)
	{
		ActionSend(text, url, imagePath, "com.twitter.android");
	}

	void onPostToLINE(string text, string url, string imagePath)
	{
		// Text and URL go into the URI path, so characters such as & or / are percent-encoded as
		// UTF-8.
		text = WWW.EscapeURL(text, Encoding.UTF8);
		url = WWW.EscapeURL(url, Encoding.UTF8);

		if (string.IsNullOrEmpty(imagePath))
		{
			// メッセージのみ送信
			string type = "text";
			string message = text;
			if (string.IsNullOrEmpty(url) == false)
			{
				message += " - " + url;
			}

			string uri = string.Format("line://msg/{0}/{1}", type, message);
			Debug.Log("Open LINE A");
			Application.OpenURL(uri);
		}
		else
		{
			// 画像のみ送信
			string type = "image";
			string message = imagePath;

			// Unlike the text branch, the image path follows the type directly with no separator
			// and is not escaped.
			string uri = string.Format("line://msg/{0}{1}", type, message);
			Debug.Log("Open LINE B");
			Application.OpenURL(uri);
		}
		// OpenURL returns no result, so success is reported as soon as LINE has been opened.
		OnPostLINE("OK");
	}

	void ActionSend(string text, string url, string imagePath, string packageName)
	{
		using (var intent = new AndroidJavaObject("android.content.Intent"))
		{
			intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject>("setType", string.IsNullOrEmpty(imagePath) ? "text/plain" : "image/png");

			if (string.IsNullOrEmpty(packageName) == false)
			{
				intent.Call<AndroidJavaObject>("setPackage", packageName);
			}

			if (string.IsNullOrEmpty(url) == false)
			{
				// The URL is joined with a tab, so an empty text and a non-empty url still yield a
				// TEXT extra.
				text = text + "\t" + url;
			}

			if (string.IsNullOrEmpty(text) == false)
			{
				intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
			}

			if (string.IsNullOrEmpty(imagePath) == false)
			{
				var uriClass = new AndroidJavaClass("android.net.Uri");
				var fileObject = new AndroidJavaObject("java.io.File", imagePath);
				intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject));
			}

			AndroidJavaObject chooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, string.Empty);
			// The same intent is also passed as INITIAL_INTENTS to the chooser, which has an empty
			// title.
			chooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.INITIAL_INTENTS", intent);

			if (activity == null)
			{
				if (clazz == null)
				{
					clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				}
				activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
			}
			activity.Call("startActivity", chooser);

			Debug.Log("Open Package:" + packageName);
			// Success is reported right after startActivity, whether or not the user actually
			// posts. A null or other package triggers no callback here.
			if (packageName == "com.facebook.katana")
			{
				instance.OnPostFacebook("OK");
			}
			if (packageName == "com.twitter.android")
			{
				instance.OnPostTwitter("OK");
			}
		}
	}
}
