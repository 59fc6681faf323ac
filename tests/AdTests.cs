using System.IO;
using System.Linq;
using System.Reflection;
using DraraVo;
using DraraVo.Banner;
using DraraVo.NativeAd;
using NoahUnity;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>Ad rotation, AdMob, AMoAd, Noah, PrireLin/DraraVo and CA Reward.</summary>
public class AdTests
{
	const string AMoAdBanner = "amoad-banner-sid", AMoAdInter = "amoad-interstitial-sid";

	/// <summary>Builds the start's scene until the conf is stored, puts binds first (the first key wins), starts the managers.</summary>
	static void Init(Scene s, string binds = "")
	{
		s.game = Game.Build();
		// Stops at App.isInit, earlier than Scene.Start, which also waits for ServerManager and
		// icon.png; tests that use Init therefore call Finish before the Scene is disposed.
		Scene.Run(() => App.isInit);
		Bind(binds);
		Host.Frame();
	}

	/// <summary>Lets the start-up's requests finish before the server stops.</summary>
	static void Finish(Scene s)
	{
		Scene.Run(() => File.Exists(Path.Combine(s.data, "icon.png")));
	}

	static void Bind(string binds)
	{
		// The new lines go above the old conf so that, with the first key winning, they override
		// it; with the default empty binds only a blank first line is added.
		Base64.WriteAllText(App.confPath, binds + "\n" + Base64.ReadAllText(App.confPath));
		Server.SetBind();
	}

	static void ShowBannerWith(params string[] rates)
	{
		// Each weight goes in under both language keys, so the pick does not depend on the
		// language. ShowBannerWith("admob,0", "amoad,1") writes four lines, two per network.
		Bind(string.Join("\n", rates.Select(r => "banner_rate_jp_" + r + "\nbanner_rate_en_" + r)));
		AdManager.ins.ShowBanner();
	}

	static T Field<T>(object o, string name)
	{
		// A name that matches no non-public instance field makes GetField return null, and the
		// call then throws NullReferenceException.
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void AdManagerShowsWeightedBannerAndSkipsOneResumeInterstitialAfterAnAd()
	{
		using (var s = new Scene().Start())
		{
			// Seventy frames carry the run past the start interstitial, which the third test sees
			// between frames 55 and 65.
			Scene.Frames(70);
			Assert.True(AD_AdMob.bannerView.shown);
			Assert.False(Noah.Instance.bannerShown);
			Assert.Empty(AMoAdUnityPlugin.shown);
			var ad = AD_AdMob.interstitial;
			// The first resume after that interstitial shows nothing; only the second resume shows
			// one and sets App.isBackInterstitial.
			Host.Pause(false);
			Scene.Frames(2);
			Assert.Equal(0, ad.shownCount);
			Assert.False(App.isBackInterstitial);
			Host.Pause(false);
			Scene.Frames(2);
			Assert.Equal(1, ad.shownCount);
			Assert.True(App.isBackInterstitial);
		}
	}

	[Fact]
	public void BannerWeightsPickOneNetworkAndAllZeroChangesNothing()
	{
		using (var s = new Scene().Start())
		{
			Scene.Frames(70);
			// A weight of 0 for AdMob and 1 for AMoAd leaves AMoAd as the only choice.
			ShowBannerWith("admob,0", "amoad,1");
			Assert.Contains(AMoAdBanner, AMoAdUnityPlugin.shown);
			Assert.False(AD_AdMob.bannerView.shown);
			// amoad,0 now lies above the earlier amoad,1 and wins, so Noah is picked and the AMoAd
			// banner is hidden.
			ShowBannerWith("amoad,0", "noah,1");
			Assert.True(Noah.Instance.bannerShown);
			Assert.Empty(AMoAdUnityPlugin.shown);
			// noah,0 is on top, and the earlier admob,0 and amoad,0 still hold, so all three
			// weights are zero and the Noah banner stays as it was.
			ShowBannerWith("noah,0");
			Assert.True(Noah.Instance.bannerShown);
		}
	}

	[Fact]
	public void StartInterstitialComesTwoSecondsAfterInitWhileTheBannerWaitsHidden()
	{
		using (var s = new Scene())
		{
			Init(s);
			var ad = AD_AdMob.interstitial;
			// Init alone already leaves an interstitial loaded.
			Assert.True(ad.IsLoaded());
			Scene.Frames(55);
			Assert.Equal(0, ad.shownCount);
			Assert.False(AD_AdMob.bannerView.shown);
			// The interstitial shows between frames 55 and 65, and the banner comes up in the same
			// span.
			Scene.Frames(10);
			Assert.Equal(1, ad.shownCount);
			Assert.True(AD_AdMob.bannerView.shown);
			Finish(s);
		}
	}

	[Fact]
	public void AdMobShowsARequestedInterstitialAndLoadsTheNext()
	{
		using (var s = new Scene().Start())
		{
			Scene.Frames(70);
			var ad = AD_AdMob.interstitial;
			// Cleared first, so the later assertion proves that this request set it.
			App.isBackInterstitial = false;
			AD_AdMob.ins.ShowInterstitial();
			Scene.Frames(1);
			Assert.Equal(1, ad.shownCount);
			Assert.Null(GameObject.Find("AdMobIndicator"));
			Assert.Equal(1, Time.timeScale);
			// ad still holds the shown interstitial, which is now destroyed; AD_AdMob.interstitial
			// holds a new, loaded one.
			Assert.True(ad.destroyed && AD_AdMob.interstitial.IsLoaded());
			Assert.True(App.isBackInterstitial);
		}
	}

	[Fact]
	public void AdMobWithoutAnAdFreezesPlayUntilNoNetworkOrTheTimeOutResumesIt()
	{
		using (var s = new Scene())
		{
			// Set before Start so that the first load happens without a network.
			Application.internetReachability = NetworkReachability.NotReachable;
			s.Start();
			Scene.Frames(70);
			AD_AdMob.ins.ShowInterstitial();
			Scene.Frames(1);
			// One frame after the request, play is frozen behind the indicator; the next frame
			// finds no network and resumes it.
			Assert.Equal(0, Time.timeScale);
			Assert.NotNull(GameObject.Find("AdMobIndicator"));
			Scene.Frames(1);
			Assert.Equal(1, Time.timeScale);
			Assert.Null(GameObject.Find("AdMobIndicator"));
			// The failed load is retried after 10 s; right after a retry the network comes back, the ad is not loaded yet.
			var ad = AD_AdMob.interstitial;
			// Waits until the retry has replaced the interstitial object.
			Assert.True(Scene.Run(() => AD_AdMob.interstitial != ad));
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AD_AdMob.ins.ShowInterstitial();
			Scene.Frames(90);
			Assert.Equal(0, Time.timeScale);
			Assert.NotNull(GameObject.Find("AdMobIndicator"));
			// No ad loads, so the time-out ends the wait between 90 and 105 frames after the
			// request.
			Scene.Frames(15);
			Assert.Equal(1, Time.timeScale);
			Assert.Null(GameObject.Find("AdMobIndicator"));
			// The time-out requested a new ad, so the next request shows one.
			ad = AD_AdMob.interstitial;
			AD_AdMob.ins.ShowInterstitial();
			Scene.Frames(1);
			// Counted on the replacement ad taken after the time-out, not on the earlier one.
			Assert.Equal(1, ad.shownCount);
		}
	}

	[Fact]
	public void AMoAdShowsAndHidesRegisteredAdsAndWebViews()
	{
		using (var s = new Scene().Start())
		{
			var amoad = AD_AMoAdManager.ins;
			amoad.ShowBanner();
			amoad.ShowInterstitial();
			// Sorted, so the order of the plug-in's shown list does not matter.
			Assert.Equal(new[] { AMoAdBanner, AMoAdInter }, AMoAdUnityPlugin.shown.OrderBy(x => x));
			amoad.HideBanner();
			amoad.HideInterstitial();
			Assert.Empty(AMoAdUnityPlugin.shown);
			var banner = Host.Find<WebViewObject>();
			banner.gameObject.SetActive(false);
			// With the first web view inactive, this Find reaches the other one. The test treats
			// the first as the banner and the second as the interstitial, and the URL checks below
			// rely on that.
			var inter = Host.Find<WebViewObject>();
			banner.gameObject.SetActive(true);
			amoad.ShowWebViewBanner();
			amoad.ShowWebViewInterstitial();
			Assert.True(banner.visibility && inter.visibility);
			Assert.Equal(Server.APP_ROOT + "/amoad_webview_banner.html", banner.url);
			Assert.Equal(Server.APP_ROOT + "/amoad_webview_interstitial.html", inter.url);
			// Showing a web view puts up the AMoAd indicator, and hiding both web views removes
			// it.
			Assert.NotNull(GameObject.Find("AMoAdIndicator"));
			amoad.HideWebViewBanner();
			amoad.HideWebViewInterstitial();
			Assert.False(banner.visibility || inter.visibility);
			Assert.Null(GameObject.Find("AMoAdIndicator"));
		}
	}

	[Fact]
	public void AdmodeZeroKeepsTheBannersAndDropsInterstitials()
	{
		using (var s = new Scene())
		{
			// admode,0 registers the AMoAd banner but no interstitial. Each interstitial request
			// below (AMoAd, AMoAd web view and AdMob) shows nothing.
			Init(s, "admode,0");
			Assert.Contains(AMoAdBanner, AMoAdUnityPlugin.banners);
			Assert.Empty(AMoAdUnityPlugin.interstitials);
			AD_AMoAdManager.ins.ShowInterstitial();
			AD_AMoAdManager.ins.ShowWebViewInterstitial();
			Assert.Empty(AMoAdUnityPlugin.shown);
			Assert.Null(GameObject.Find("AMoAdIndicator"));
			AD_AdMob.ins.ShowInterstitial();
			Assert.False(AD_AdMob.ins.isInterstitialShow);
			Finish(s);
		}
	}

	[Fact]
	public void NoahConnectsSetsGuidShowsBannerAndReconnectsOnResume()
	{
		// With the server down, Init never has the keys, and a resume does not connect without them.
		using (var s = new Scene(false))
		{
			s.game = Game.Build();
			Assert.True(Scene.Run(() => App.isInit));
			// A full pause and resume, the same path that reconnects in the second block.
			Host.Pause(true);
			Host.Pause(false);
			Scene.Frames(1);
			Assert.Null(Noah.Instance.consumerKey);
		}
		using (var s = new Scene().Start())
		{
			var noah = Noah.Instance;
			Assert.True(AD_NoahManager.isConnected);
			Assert.Equal("noah-app-key", noah.consumerKey);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, noah.guid);
			Assert.Equal(960 - 50, noah.bannerPosition.y);
			Host.Pause(true);
			Assert.True(noah.suspended);
			// Cleared, so the assertion after the resume shows that reconnecting set it again.
			noah.guid = null;
			Host.Pause(false);
			Scene.Frames(1);
			Assert.False(noah.suspended);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, noah.guid);
			Assert.True(AD_NoahManager.isConnected);
			// A second copy, removed by Init, leaves the shared SDK connected.
			var copy = new GameObject("copy").AddComponent<AD_NoahManager>();
			// The copy compares as false once Unity has destroyed it.
			Assert.True(Scene.Run(() => !copy));
			Assert.True(noah.connected && !noah.suspended);
		}
	}

	[Fact]
	public void NoahRetriesAFailedAnswerThreeTimesThenGivesUp()
	{
		using (var s = new Scene().Start())
		{
			// Answers no longer reach the inactive manager, so each retried banner call stays pending.
			var noah = AD_NoahManager.instance;
			noah.gameObject.SetActive(false);
			for (int i = 0; i < 4; i++)
			{
				Noah.Instance.bannerShown = false;
				// Passes 0 to 3 send Failure, Unconnected, Failure and Unconnected as the number
				// in the JSON result. bannerShown is reset on each pass, so true means that answer
				// made the manager retry; this holds for the first three passes and not the
				// fourth.
				noah.OnConnect("{\"result\":\"" + (int)(i % 2 == 0 ? Noah.ResultState.Failure : Noah.ResultState.Unconnected) + "\"}");
				Assert.Equal(i < 3, Noah.Instance.bannerShown);
			}
		}
	}

	[Fact]
	public void PrireLinRunsTheSessionAndAdsAndUnhooksOnDestroy()
	{
		using (var s = new Scene().Start())
		{
			var calls = PrirelinUnityPluginAOS.calls;
			// The plug-in calls made at start-up, in exact order.
			Assert.Equal(new[] { "InitPlugin", "startApplication", "startSession", "firstTimeExperience:FirstTimeExperience", "retention:FirstTimeExperience" }, calls);
			Assert.True(DraraVoPlugin.inited && DraraVoPlugin.OnBtnClickListener != null);
			var p = AD_PrireLin.instance;
			var banner = Field<Banner>(p, "bannerAd");
			var native = Field<NativeAd>(p, "nativeAd");
			// Stands for a native ad arriving; the empty and zero arguments only serve to trigger
			// the load handler.
			System.Action load = () => native.AdLoadSuccess("", "", 0, 0, "", "", "", 0, 0, "", "");
			// A resume opens a session and runs the banner; a pause ends the session and stops the
			// banner.
			Host.Pause(false);
			Assert.Equal("startSession", calls.Last());
			Assert.True(banner.running);
			Host.Pause(true);
			Assert.Equal("endSession", calls.Last());
			Assert.False(banner.running);
			load();
			Assert.Equal(1, native.impressions);
			// A second copy, removed in Awake, leaves the shared plug-in alone.
			new GameObject("copy").AddComponent<AD_PrireLin>();
			Scene.Frames(1);
			Assert.True(DraraVoPlugin.inited);
			Object.Destroy(p.gameObject);
			Scene.Frames(1);
			// After the destroy the same load adds no impression, so the handler is unhooked.
			load();
			Assert.Equal(1, native.impressions);
			Assert.True(banner.stopped && native.destroyed && DraraVoPlugin.destroyed);
		}
	}

	[Fact]
	public void CARewardOpensTheWallSetUpFromTheBinds()
	{
		using (var s = new Scene().Start())
		{
			AD_CARewardMedia.instance.OpenWall();
			Assert.Equal("Free Chips", CARWall.settings["title"]);
			Assert.Equal("careward-api-key", CARWall.settings["apiKey"]);
			Assert.Equal("careward-media-id", CARWall.settings["mediaId"]);
			// Assert.Single also proves that the wall opened exactly one URL.
			Assert.Contains("/careward-media-id/index.php", Assert.Single(CARWall.openedURLs));
		}
	}
}
