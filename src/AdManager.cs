/*
 * Picks which ad network shows the banner and the interstitial by a weighted random draw, with
 * weights read per language from Server.GetBind. Once the server is ready, Init sets the language
 * code, may show an opening interstitial, and hands over to IUpdate, which redraws the banner
 * every bannerAdSwitchingSeconds for as long as the object lives. Each banner draw also hides the
 * banners of the networks not chosen, through the static instance fields of AD_NoahManager,
 * AD_AMoAdManager and AD_AdMob. One instance survives scene loads, and later copies destroy
 * themselves in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelriNex;

public class AdManager : MonoBehaviour
{
	// シングルトン.
	public static AdManager ins = null;

	// 言語
	public string language;

	/// <summary>
	/// Interval between IUpdate's banner redraws; it is 0 when the server value is missing or not a
	/// number.
	/// </summary>
	public int bannerAdSwitchingSeconds;

	private ServerManager SM;

	/// <summary>
	/// Keys are built from the language code, for example banner_rate_jp_admob. A missing or
	/// unparsable weight counts as 0, so that network is never picked.
	/// </summary>
	public void ShowBanner()
	{
		string _bannerRateAdMobKey = "banner_rate_" + language + "_admob";
		string _bannerRateAMoAdKey = "banner_rate_" + language + "_amoad";
		string _bannerRateAMoAdWebViewKey = "banner_rate_" + language + "_amoad_webview";
		string _bannerRateNoahKey = "banner_rate_" + language + "_noah";
		string _bannerRateChartBoostKey = "banner_rate_" + language + "_chartboost";

		float _rateAdMob = 0;
		float _rateAMoAd = 0;
		float _rateAMoAdWebView = 0;
		float _rateNoah = 0;
		float _rateChartBoost = 0;

		float.TryParse(Server.GetBind(_bannerRateAdMobKey), out _rateAdMob);
		float.TryParse(Server.GetBind(_bannerRateAMoAdKey), out _rateAMoAd);
		float.TryParse(Server.GetBind(_bannerRateAMoAdWebViewKey), out _rateAMoAdWebView);
		float.TryParse(Server.GetBind(_bannerRateNoahKey), out _rateNoah);
		float.TryParse(Server.GetBind(_bannerRateChartBoostKey), out _rateChartBoost);

		// The draw falls into consecutive ranges in the order AdMob, AMoAd, AMoAd web view, Noah,
		// ChartBoost. For example, weights 30, 20, 0, 50, 0 give a total of 100, and a draw of 40
		// lands in AMoAd's range (30 up to 50) while 75 lands in Noah's (50 up to 100). With every
		// weight 0 the draw is 0, no branch matches, and the current banners stay as they are.
		float rnd = Random.Range(0, _rateAdMob + _rateAMoAd + _rateNoah + _rateAMoAdWebView + _rateChartBoost);
		Debug.Log("rnd : " + rnd + "rateAdMob : " + _rateAdMob + "rateAMoAd : " + _rateAMoAd + "rateAMoAdWebView : " + _rateAMoAdWebView + "rateNoah : " + _rateNoah + "rateChartBoost : " + _rateChartBoost);
		if (0 <= rnd && rnd < _rateAdMob)
		{
			Debug.Log("Show Banner AdMob");
			AD_NoahManager.instance.HideBanner();
			AD_AMoAdManager.ins.HideBanner();
			AD_AMoAdManager.ins.HideWebViewBanner();
			AD_AdMob.ins.ShowBanner();
		}
		else if (_rateAdMob <= rnd && rnd < _rateAdMob + _rateAMoAd)
		{
			Debug.Log("Show Banner AMoAd");
			AD_NoahManager.instance.HideBanner();
			AD_AdMob.ins.HideBanner();
			AD_AMoAdManager.ins.HideWebViewBanner();
			AD_AMoAdManager.ins.ShowBanner();
		}
		else if (_rateAdMob + _rateAMoAd <= rnd && rnd < _rateAdMob + _rateAMoAd + _rateAMoAdWebView)
		{
			Debug.Log("Show Banner AMoAdWebView");
			AD_NoahManager.instance.HideBanner();
			AD_AdMob.ins.HideBanner();
			AD_AMoAdManager.ins.ShowWebViewBanner();
			AD_AMoAdManager.ins.HideBanner();
		}
		else if (_rateAdMob + _rateAMoAd + _rateAMoAdWebView <= rnd && rnd < _rateAdMob + _rateAMoAd + _rateAMoAdWebView + _rateNoah)
		{
			Debug.Log("Show Banner Noah");
			AD_NoahManager.instance.ShowBanner();
			AD_AMoAdManager.ins.HideBanner();
			AD_AMoAdManager.ins.HideWebViewBanner();
			AD_AdMob.ins.HideBanner();
		}
		else if (_rateAdMob + _rateAMoAd + _rateAMoAdWebView + _rateNoah <= rnd && rnd < _rateAdMob + _rateAMoAd + _rateAMoAdWebView + _rateNoah + _rateChartBoost)
		{
			Debug.Log("Show Banner ChartBoost");
			AD_NoahManager.instance.HideBanner();
			AD_AMoAdManager.ins.HideBanner();
			AD_AMoAdManager.ins.HideWebViewBanner();
			AD_AdMob.ins.HideBanner();
		}
	}

	/// <summary>
	/// Uses the same weighted draw as ShowBanner over the inter_rate_ keys, without a Noah entry,
	/// and hides nothing first.
	/// </summary>
	public void ShowInterstitial()
	{
		string _interRateAdMobKey = "inter_rate_" + language + "_admob";
		string _interRateAMoAdKey = "inter_rate_" + language + "_amoad";
		string _interRateAMoAdWebViewKey = "inter_rate_" + language + "_amoad_webview";
		string _interRateChartBoostKey = "inter_rate_" + language + "_chartboost";

		float _rateAdMob = 0;
		float _rateAMoAd = 0;
		float _rateAMoAdWebView = 0;
		float _rateChartBoost = 0;

		float.TryParse(Server.GetBind(_interRateAdMobKey), out _rateAdMob);
		float.TryParse(Server.GetBind(_interRateAMoAdKey), out _rateAMoAd);
		float.TryParse(Server.GetBind(_interRateAMoAdWebViewKey), out _rateAMoAdWebView);
		float.TryParse(Server.GetBind(_interRateChartBoostKey), out _rateChartBoost);

		float rnd = Random.Range(0, _rateAdMob + _rateAMoAd + _rateAMoAdWebView + _rateChartBoost);
		Debug.Log("language: " + language + " rnd : " + rnd + "rateAdMob : " + _rateAdMob + "rateAMoAd : " + _rateAMoAd + "rateAMoAdWebView : " + _rateAMoAdWebView + "rateChartBoost : " + _rateChartBoost);
		if (0 <= rnd && rnd < _rateAdMob)
		{
			Debug.Log("Show Interstitial AdMob");
			AD_AdMob.ins.ShowInterstitial();
		}
		else if (_rateAdMob <= rnd && rnd < _rateAdMob + _rateAMoAd)
		{
			Debug.Log("Show Interstitial AMoAd");
			AD_AMoAdManager.ins.ShowInterstitial();
		}
		else if (_rateAdMob + _rateAMoAd <= rnd && rnd < _rateAdMob + _rateAMoAd + _rateAMoAdWebView)
		{
			Debug.Log("Show Interstitial AMoAdWebView");
			AD_AMoAdManager.ins.ShowWebViewInterstitial();
		}
		else if (_rateAdMob + _rateAMoAd + _rateAMoAdWebView <= rnd && rnd < _rateAdMob + _rateAMoAd + _rateAMoAdWebView + _rateChartBoost)
		{
			Debug.Log("Show Interstitial ChartBoost");
		}
	}

	/// <summary>
	/// Hides every network's banner, including both AMoAd kinds.
	/// </summary>
	public void HideBanner()
	{
		AD_NoahManager.instance.HideBanner();
		AD_AdMob.ins.HideBanner();
		AD_AMoAdManager.ins.HideBanner();
		AD_AMoAdManager.ins.HideWebViewBanner();
	}

	public void HideInterstitial()
	{
		AD_AdMob.ins.HideInterstitial();
		AD_AMoAdManager.ins.HideInterstitial();
		AD_AMoAdManager.ins.HideWebViewInterstitial();
	}

	// Use this for initialization
	void Start()
	{
		// Unlike AD_NoahManager, the singleton check runs at once in Start, before any server
		// wait.
		if (ins == null)
		{
			ins = this;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);

		StartCoroutine(Init());
	}

	private IEnumerator Init()
	{
		SM = ServerManager.Instance;

		// Polls every 0.1 seconds until the server settings can be read.
		while (!SM.isServerInited)
			yield return new WaitForSeconds(0.1f);

		// Defaults to en; only the exact names Japanese and English are mapped, and any other
		// language keeps en.
		language = "en";
		Debug.Log("AdManager - Init : " + VelriNex.User.language);
		switch (VelriNex.User.language)
		{
			case "Japanese":
				language = "jp";
				break;
			case "English":
				language = "en";
				break;
		}

		// Waits 2 seconds before the opening interstitial, which is shown only when
		// is_start_interstitial is exactly "1".
		yield return new WaitForSeconds(2.0f);

		if (VelriNex.Server.GetBind("is_start_interstitial") == "1")
		{
			ShowInterstitial();
		}

		int.TryParse(VelriNex.Server.GetBind("banner_ad_switching_seconds"), out this.bannerAdSwitchingSeconds);

		// IUpdate never ends, so this Init coroutine stays suspended for the object's lifetime.
		yield return StartCoroutine(IUpdate());
	}

	private IEnumerator IUpdate()
	{
		// The first banner draw happens at once, and each later one follows after
		// bannerAdSwitchingSeconds.
		while (true)
		{
			ShowBanner();
			yield return new WaitForSeconds(bannerAdSwitchingSeconds);
		}
	}

	/// <summary>
	/// On resume, shows an interstitial unless App.isBackInterstitial is set; in that case the flag
	/// is cleared, so only one resume is skipped.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			if(VelriNex.App.isBackInterstitial == false)
			{
				AdManager.ins.ShowInterstitial();
			}
			else
			{
				VelriNex.App.isBackInterstitial = false;
			}
		}
	}
}
