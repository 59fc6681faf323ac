/*
 * Starts the PrireLin analytics session and the DraraVo display-ad plugin in Start. It then
 * creates banner, interstitial, popup and native ad objects with their event handlers, and reports
 * first-time-experience events. The inited flag is set only after the plugins and handlers are
 * ready, and both FirstTimeExperience and OnApplicationPause check it before touching the plugins.
 * Pause and resume end and restart the session and pause and restart the banner, while OnDestroy
 * detaches the handlers and tears the plugins down.
 */
using UnityEngine;
using NorreNor;
using DraraVo;
using DraraVo.Banner;
using DraraVo.Interstitial;
using DraraVo.PopupAd;
using DraraVo.PopupAd.Setting;
using DraraVo.NativeAd;
using DraraVo.Common;

/// <summary>
/// Singleton that starts the PrireLin session, sets up its display ads and reports first-time
/// experience events.
/// </summary>
public class AD_PrireLin : MonoBehaviour {

	public static AD_PrireLin instance = null;

	/// <summary>
	/// Set to true at the end of Start. Until then FirstTimeExperience only logs an error and
	/// OnApplicationPause does nothing.
	/// </summary>
	public bool inited = false;

	private Banner bannerAd;        
	private Interstitial interstitialAd;
	private PopupAd popupAd;
	private NativeAd nativeAd;
	
	private string appkeyIOS = "YOUR_APP_KEY";
	private string seckeyIOS = "YOUR_SECRET_KEY";
	
	private Rect rectangle_1 = new Rect(110, 10, 200, 200);
	private Rect rectangle_2 = new Rect(420, 10, 200, 200);
	private Rect rectangle_3 = new Rect(110, 320, 200, 200);
	private Rect rectangle_4 = new Rect(420, 320, 200, 200);
	private Rect rectangle_5 = new Rect(110, 630, 200, 200);
	private Rect rectangle_6 = new Rect(420, 630, 200, 200);

	private string BANNER_SPOTKEY = "YOUR_BANNER_SPOTKEY";
	private string INTERSTITIAL_SPOTKEY = "YOUR_INTERSTITIAL_SPOTKEY";
	private string POPUP_SPOTKEY = "YOUR_POPUP_SPOTKEY";
	private string ENDING_SPOTKEY = "YOUR_ENDING_SPOTKEY";
	private string NATIVE_SPOTKEY = "YOUR_NATIVE_SPOTKEY";

	public void FirstTimeExperience(string key)
	{
		// Calls made before Start has finished log a red message and are dropped, not queued.
		if(!inited)
		{
			Debug.Log("<color=#FF0000>AD_PrireLinが初期化される前に呼び出している.</color>");
			return;
		}

		Debug.Log("IGA FirstTimeExperience:" + key);
		// Each call sends the same key to both firstTimeExperience and retention.
		PrirelinUnityPluginAOS.Adbrix.firstTimeExperience(key);
		PrirelinUnityPluginAOS.Adbrix.retention(key);
	}

	void Awake ()
	{
		if (instance == null) {
			// Only the first instance survives scene loads, and any later copy destroys its own
			// GameObject.
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
			return;
		}
		}

	// Use this for initialization
	void Start () {

		// Essential API.
		PrirelinUnityPluginAOS.InitPlugin();
		
		// InitPlugin runs before these calls. The session started here is ended and restarted by
		// OnApplicationPause.
		PrirelinUnityPluginAOS.Common.startApplication();
		PrirelinUnityPluginAOS.Common.startSession();
        
        // Display AD API for Android
        DraraVoPlugin.init();
        
		SetHandler();
        
		// Set only after SetHandler, so the FirstTimeExperience call just below passes its inited
		// check.
		inited = true;

		FirstTimeExperience("FirstTimeExperience");
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(!inited) return;

		Debug.Log("OnApplicationPause > pauseStatus : " + pauseStatus);

		// Going to the background pauses the banner and ends the session, and coming back restarts
		// the banner and then the session.
		if(true == pauseStatus)
		{
			if(null != bannerAd)
			{
				bannerAd.pauseBannerAd();
			}
			
			PrirelinUnityPluginAOS.Common.endSession();
		}
		else
		{
			if(null != bannerAd)
			{
				bannerAd.startBannerAd();
			}

			PrirelinUnityPluginAOS.Common.startSession();
		}
	}

	
	void SetHandler()
	{
		//Banner Ad
		if(null == bannerAd)
		{
			// Each ad object is created only while still null, so a repeated SetHandler call does
			// not attach a second set of event handlers.
			bannerAd = new Banner(BANNER_SPOTKEY, Banner.GRAVITY_BOTTOM);
			bannerAd.OnBannerAdReceiveSuccess += OnBannerAdReceiveSuccess;
			bannerAd.OnBannerAdReceiveFailed += OnBannerAdReceiveFailed;
		}
		//Interstitial
		if(null == interstitialAd)
		{
			//full screen Banner
			interstitialAd = new Interstitial(INTERSTITIAL_SPOTKEY);
			interstitialAd.OnInterstitialReceiveSuccess +=
				OnInterstitialReceiveSuccess;
			interstitialAd.OnInterstitialReceiveFailed +=
				OnInterstitialReceiveFailed;
			interstitialAd.OnInterstitialClosed += OnInterstitialClosed;
		}
		
		if(null == popupAd)
		{
			popupAd = new PopupAd(POPUP_SPOTKEY);

			popupAd.OnPopupAdReceiveSuccess += OnPopupAdReceiveSuccess;
			popupAd.OnPopupAdReceiveFailed += OnPopupAdReceiveFailed;
			popupAd.OnPopupAdClosed += OnPopupAdClosed;
		}
		
        if(null == nativeAd)
        {
			nativeAd = new NativeAd(NATIVE_SPOTKEY);
            nativeAd.OnNativeAdRequestSucceeded += OnNativeAdRequestSucceeded;
            nativeAd.OnNativeAdRequestFailed += OnNativeAdRequestFailed;
        }

		// Button clicks from the plugin are routed to mOnBtnClickListener, which only logs the
		// finish flag.
		DraraVoPlugin.OnBtnClickListener = mOnBtnClickListener;
        
	}
	
	/// <summary>
	/// Unhooks every handler before stopping the banner, destroying the native ad and the plugin,
	/// so no callback reaches a destroyed object. A duplicate removed in Awake leaves the shared
	/// plugin alone.
	/// </summary>
	void OnDestroy()
	{
		if (instance != this) return;
		//Banner
		if(null != bannerAd)
		{
			bannerAd.OnBannerAdReceiveSuccess -= OnBannerAdReceiveSuccess;
			bannerAd.OnBannerAdReceiveFailed -= OnBannerAdReceiveFailed;
			bannerAd.stopBannerAd();
		}
		
		//Interstitial
		if(null != interstitialAd)
		{
			interstitialAd.OnInterstitialReceiveSuccess -=
				OnInterstitialReceiveSuccess;
			interstitialAd.OnInterstitialReceiveFailed -=
				OnInterstitialReceiveFailed;
			interstitialAd.OnInterstitialClosed -= OnInterstitialClosed;
		}
		
		//Popup ad
		if(null != popupAd)
		{
			popupAd.OnPopupAdReceiveSuccess -= OnPopupAdReceiveSuccess;
			popupAd.OnPopupAdReceiveFailed -= OnPopupAdReceiveFailed;
			popupAd.OnPopupAdClosed -= OnPopupAdClosed;
		}
		
		//Native ad
		if(null != nativeAd)
		{
			nativeAd.OnNativeAdRequestSucceeded -= OnNativeAdRequestSucceeded;
            nativeAd.OnNativeAdRequestFailed -= OnNativeAdRequestFailed;
            nativeAd.destroyAd();
		}

		DraraVoPlugin.destroy();
	}

	#region Banner Handler
	/// <summary>
	/// Banner results are only logged, and no retry or state change follows a failure.
	/// </summary>
	public void OnBannerAdReceiveSuccess(object sender, System.EventArgs args)
	{
		Debug.Log("OnBannerAdReceiveSuccess event received.");
	}

	public void OnBannerAdReceiveFailed(object sender, ErrorResult errorResult)
	{
		Debug.Log("OnBannerAdReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
	}
	#endregion

	#region Interstitial Ad

	public void OnInterstitialReceiveSuccess(object sender, System.EventArgs args)
	{
		Debug.Log("OnInterstitialReceiveSuccess event received.");
	}
	
	public void OnInterstitialReceiveFailed(object sender, ErrorResult errorResult)
	{
		Debug.Log("OnInterstitialReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
	}
	
	/// <summary>
	/// Interstitial and popup events are likewise only logged.
	/// </summary>
	public void OnInterstitialClosed(object sender, System.EventArgs args)
	{
		Debug.Log("OnInterstitialClosed event received.");
	}

	#endregion

	#region Popup Ad

	public void OnPopupAdReceiveSuccess(object sender, System.EventArgs args)
	{
		Debug.Log("OnPopupAdReceiveSuccess event received.");
	}

	public void OnPopupAdReceiveFailed(object sender, ErrorResult errorResult)
	{
		Debug.Log("OnPopupAdReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
	}

	public void OnPopupAdClosed(object sender, System.EventArgs args)
	{
		Debug.Log("OnPopupAdClosed event received.");
	}

	#endregion

	/// <summary>
	/// Receives the plugin's button-click callback assigned in SetHandler.
	/// </summary>
	public void mOnBtnClickListener(bool finish)
	{
		Debug.Log("mOnBtnClickListener event received : " + finish);
	}

	public void mOnEndingAdShowed()
	{
		Debug.Log("mOnEndingAdShowed");
	}
	
	public void mOnEndingAdFailedToShow()
	{
		Debug.Log("mOnEndingAdFailedToShow");
	}

	#region Ad Native Ad

    public void OnNativeAdRequestSucceeded(object sender, NativeAdModel nativeModel)
    {
        // Reports an impression for the native ad as soon as a request succeeds.
        if (nativeAd != null)
        {
			nativeAd.impressionAction();
        }
    }

    /// <summary>
    /// Native ad failures are logged with the error code and message only.
    /// </summary>
    public void OnNativeAdRequestFailed(object sender, ErrorResult errorResult)
    {
        Debug.Log("OnNativeAdRequestFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
    }

    #endregion

}
