/*
 * Loads and shows AdMob banner and interstitial ads using IDs and a timeout read from server binds
 * once the ServerManager is initialised. Callers only set or clear isInterstitialShow, and the
 * IUpdate coroutine polls that flag each frame. While a show is pending it pauses the game with
 * Time.timeScale and shows the indicator. It then shows the interstitial once it has loaded, or
 * gives up after the timeout and requests a fresh one. The shared event handlers restore time
 * scale, hide the indicator and request the next interstitial when an ad closes or fails to load.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AD_AdMob : MonoBehaviour
{

	private GameObject admobIndicator;

	public string bannerID = string.Empty;
	public string interstitialID = string.Empty;
	/// <summary>
	/// -1 means no wait is in progress. IUpdate sets it to timeout when a show request starts and
	/// back to -1 when the request ends.
	/// </summary>
	public float timeoutTimer = -1;
	private float timeout;

	private enum INTERSTITIAL_STATE
	{
		STATE_NONE = 0,
		STATE_LOAD,
		STATE_DISP,
		STATE_COMPLETE,

		STATE_MAX
	} ;

	private INTERSTITIAL_STATE State;

	public static AD_AdMob ins = null;

	public static BannerView bannerView;
	public static InterstitialAd interstitial;

	private ServerManager SM;

	public bool isInterstitialShow;

	// Showbutton
	public void ShowBanner(){
		if(bannerView == null) return;
		bannerView.Show();
	}

	public void ShowInterstitial(){
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		// Only raises the flag, and the actual show happens in IUpdate on a later frame.
		isInterstitialShow = true;
	}

	// Hidebutton
	public void HideBanner(){
		if(bannerView == null)return;
		bannerView.Hide();
	}

	public void HideInterstitial(){
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		isInterstitialShow = false;
	}

	public void RequestInterStitial(){
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		isInterstitialShow = true;
	}

	void Start()
	{
		if (ins == null)ins = this;
		else {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		StartCoroutine (Init ());
	}

	IEnumerator Init(){

		SM = ServerManager.Instance;
		while (!SM.isServerInited) {
			yield return null;
		}
		admobIndicator = GameObject.Find ("AdMobIndicator");
		admobIndicator.SetActive(false);

		State = INTERSTITIAL_STATE.STATE_LOAD;

		bannerID = VelriNex.Server.GetBind ("admob_banner");
		interstitialID = VelriNex.Server.GetBind("admob_inter");
		// Falls back to 3 when the bind is missing or not a number.
		if (!float.TryParse (VelriNex.Server.GetBind ("interstitial_timeout"), out timeout))
			timeout = 3;

		RequestBanner ();

		// With admode "0" no interstitial is ever created and IUpdate is never started, so the
		// flag set by the other methods has no effect.
		if(VelriNex.Server.GetBind ("admode") == "0") yield break;
		RequestInterstitial ();
		yield return StartCoroutine (IUpdate ());
	}


	IEnumerator IUpdate(){
		while (true) {
			yield return null;
			if (interstitial!= null) {
				if (isInterstitialShow ) {
					// On the first frame of a request the game is frozen and the countdown starts
					// from timeout.
					if (timeoutTimer <= 0) {
						admobIndicator.SetActive(true);
						Time.timeScale = 0;
						timeoutTimer = timeout;
					} else {
						// Decreases by a fixed 0.03 per frame rather than by elapsed time, so with
						// timeout 3 the wait lasts about 100 frames.
						timeoutTimer-=0.03f;
						// On time-out or with no network the request is dropped and play resumes;
						// the ad is replaced by a new request.
						if(timeoutTimer <= 0 || Application.internetReachability == NetworkReachability.NotReachable){
							admobIndicator.SetActive(false);
							timeoutTimer = -1;
							isInterstitialShow = false;
							Time.timeScale = 1;
							RequestInterstitial();
						}
					}
					// The ad is shown with time still frozen. HandleAdClosed restores time scale
					// once the user closes it.
					if(interstitial.IsLoaded()){
						Debug.Log("Interstitial Show");
						timeoutTimer = -1;
						isInterstitialShow = false;
						interstitial.Show();
					}
				}
			}

		}
	}

	public void RequestBanner()
	{
		bannerView = new BannerView(bannerID, AdSize.SmartBanner, 
		                            AdPosition.Bottom);
		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;

		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
		bannerView.Hide();

	}
	private void RequestInterstitial()
	{
		Debug.Log("RequestInterstitial()");
		// The previous ad is destroyed before its replacement is made, so the static field holds
		// only one live interstitial.
		if (interstitial != null) {
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(interstitialID);
		// Register for ad events.
		interstitial.AdLoaded += HandleAdLoaded;
		interstitial.AdFailedToLoad += HandleAdFailedToLoad;
		interstitial.AdOpened += HandleAdOpened;
		interstitial.AdClosing += HandleAdClosing;
		interstitial.AdClosed += HandleAdClosed;
		interstitial.AdLeftApplication += HandleAdLeftApplication;

		interstitial.LoadAd(createAdRequest());

	}

	private AdRequest createAdRequest()
	{
		State = INTERSTITIAL_STATE.STATE_LOAD;
		return new AdRequest.Builder ()
			.AddTestDevice (AdRequest.TestDeviceSimulator)
				.AddTestDevice ("0123456789ABCDEF0123456789ABCDEF")
				.AddKeyword ("game")
				.SetGender (Gender.Male)
				.SetBirthday (new DateTime (1985, 1, 1))
				.TagForChildDirectedTreatment (false)
				.AddExtra ("color_bg", "9B30FF")
				.Build ();
	}


	#region Banner callback handlers

	private void HandleAdLeftApplication(object sender, EventArgs e)
	{
		print("HandleInterstitialLeftApplication event received");
	}
	/// <summary>
	/// The banner and the interstitial both feed these handlers, so closing either one resets time
	/// scale, hides the indicator and requests a new interstitial.
	/// </summary>
	private void HandleAdClosed(object sender, System.EventArgs e)
	{
		admobIndicator.SetActive(false);
		Time.timeScale =  1;
		RequestInterstitial ();
		VelriNex.App.isBackInterstitial = true;

		print ("HandleInterstitialClosed event received");
	}

	private void HandleAdClosing(object sender, System.EventArgs e)
	{
		print ("HandleInterstitialClosing event received");
	}

	private void HandleAdOpened(object sender, System.EventArgs e)
	{
		print ("HandleInterstitialOpened event received");
	}

	private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		admobIndicator.SetActive(false);
		timeoutTimer = -1;
		// Time scale is restored before Invoke because Invoke runs on scaled time and would not
		// fire while it is 0. A new interstitial is then requested 10 s later.
		Time.timeScale =  1;
		VelriNex.App.isBackInterstitial = true;
		print ("HandleInterstitialFailedToLoad event received with message: "
		       + e.Message);
		Invoke ("RequestInterstitial", 10);
	}

	private void HandleAdLoaded(object sender, System.EventArgs e)
	{
		print ("HandleInterstitialLoaded event received.");
	}
	#endregion
}
