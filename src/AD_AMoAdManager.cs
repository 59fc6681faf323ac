/*
 * Shows and hides AMoAd banner and interstitial ads and two web-view ad panels, all set up from
 * server binds once the ServerManager reports it is initialised. Start keeps a single persistent
 * instance and runs the Init coroutine. Init reads the slot IDs and file names, creates the web
 * views and registers each AMoAd slot that has a non-empty ID. The Show and Hide methods depend on
 * that setup: the isRegist flags gate the plugin calls, and an "admode" bind of "0" turns off
 * every interstitial path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AD_AMoAdManager : MonoBehaviour
{
	public static AD_AMoAdManager ins;
	private GameObject amoadIndicator;

	public bool isRegistBanner;
	public bool isRegistInterstitial;

	private WebViewObject webview_banner;
	private WebViewObject webview_interstitial;
	public string webview_banner_file;
	public string webview_interstitial_file;

	private ServerManager SM;
	private GameObject indicator;

	public string bannerSID = string.Empty;
	public string interstitialSID = string.Empty;

	public void ShowBanner(){
		// Registration happens only in Init and only for a non-empty SID, so calls made before
		// then, or with no banner configured, do nothing.
		if(!isRegistBanner) return;
		AMoAdUnityPlugin.Show (bannerSID);
	}

	public void ShowWebViewBanner()
	{
		// Unlike HideWebViewBanner this has no null check, and webview_banner exists only after
		// Init has passed its server wait.
		webview_banner.SetVisibility(true);
		webview_banner.LoadURL(VelriNex.Server.APP_ROOT + "/" + webview_banner_file);
	}

	public void ShowWebViewInterstitial()
	{
		// With admode "0", Init stops before creating webview_interstitial, so this early return
		// also keeps the method from using a null web view.
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		amoadIndicator.SetActive(true);
		webview_interstitial.SetVisibility(true);
		webview_interstitial.LoadURL(VelriNex.Server.APP_ROOT + "/" + webview_interstitial_file);
	}

	public void ShowInterstitial(){
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		if(!isRegistInterstitial) return;
		AMoAdUnityPlugin.ShowInterstitialAd (interstitialSID);
	}

	public void HideBanner(){
		if(!isRegistBanner) return;
		AMoAdUnityPlugin.Hide (bannerSID);
	}

	public void HideWebViewBanner()
	{
		if(webview_banner == null) return;
		webview_banner.SetVisibility(false);
	}

	public void HideInterstitial(){
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		if(!isRegistInterstitial) return;
		AMoAdUnityPlugin.CloseInterstitialAd (interstitialSID);
	}

	public void HideWebViewInterstitial()
	{
		if(VelriNex.Server.GetBind ("admode") == "0") return;
		amoadIndicator.SetActive(false);
		webview_interstitial.SetVisibility(false);
	}


	void Start()
	{
		// A second copy destroys its own GameObject and returns before DontDestroyOnLoad, so the
		// first instance stays the only persistent one.
		if (ins == null)ins = this;
		else {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);

		isRegistInterstitial = false;
		isRegistBanner = false;

		StartCoroutine (Init ());

	}

	IEnumerator Init(){
		
		SM = ServerManager.Instance;
		// Polls every 0.1 s, because the server binds read below are not available until the
		// server is initialised.
		while (!SM.isServerInited) {
			yield return new WaitForSeconds(0.1f);
		}

		amoadIndicator = GameObject.Find ("AMoAdIndicator");
		amoadIndicator.SetActive(false);

		bannerSID = VelriNex.Server.GetBind ("amoad_banner_sid");
		interstitialSID = VelriNex.Server.GetBind ("amoad_interstitial_sid");
		webview_banner_file = VelriNex.Server.GetBind ("amoad_webview_banner_file");

		webview_banner = new GameObject("WebViewObject").AddComponent<WebViewObject>();

		webview_banner.Init((msg) => {
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
		});
		Debug.Log("Screen.height:"+Screen.height);
		// Leaves a strip 8% of the screen tall at the bottom. On a 1920-pixel screen, 8*1920/100
		// is 153 in integer arithmetic, so the top margin is 1767.
		webview_banner.SetMargins(0, Screen.height - 8*Screen.height/100, 0, 0);
		webview_banner.SetVisibility(false);

		if (bannerSID != string.Empty) {
			AMoAdUnityPlugin.Register (bannerSID, AMoAdUnityPlugin.BannerSize.B320x50, AMoAdUnityPlugin.HorizontalAlign.Center, AMoAdUnityPlugin.VerticalAlign.Bottom, AMoAdUnityPlugin.AdjustMode.Responsive, AMoAdUnityPlugin.RotateTransition.FlipFromLeft, AMoAdUnityPlugin.ClickTransition.Jump, "amoad_panel.png", 0, 0, AMoAdUnityPlugin.AndroidRotateTransition.None, AMoAdUnityPlugin.AndroidClickTransition.None);
			isRegistBanner = true;
		}

		if(VelriNex.Server.GetBind ("admode") == "0") yield break;

		webview_interstitial_file = VelriNex.Server.GetBind ("amoad_webview_interstitial_file");
		webview_interstitial = new GameObject("WebViewObject").AddComponent<WebViewObject>();

		webview_interstitial.Init((msg) => {
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
		});
		// Insets the view by 30% at top and bottom. On a 1920-pixel screen that is 576 pixels each
		// side, leaving a 768-pixel band in the middle.
		webview_interstitial.SetMargins(0, 30*Screen.height/100, 0, 30*Screen.height/100);
		webview_interstitial.SetVisibility(false);
		if (interstitialSID != string.Empty) {
			if(VelriNex.Server.GetBind ("admode") == "0") yield break;
			AMoAdUnityPlugin.RegisterInterstitialAd (interstitialSID);
			AMoAdUnityPlugin.SetInterstitialPanel(interstitialSID, "amoad_panel.png");
			isRegistInterstitial = true;
		}
	}

}
