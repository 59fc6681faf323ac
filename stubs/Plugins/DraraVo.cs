// Stand-in for the DraraVo display-ad SDK: its ads keep their state and raise their events
// from the network's answers (the listener interfaces); a started banner is answered as loaded.
using System;

namespace DraraVo
{
	public static class DraraVoPlugin
	{
		public static bool inited, destroyed;
		public static Action<bool> OnBtnClickListener;
		public static void init() { inited = true; destroyed = false; }
		public static void destroy() { inited = false; destroyed = true; OnBtnClickListener = null; }
	}
}

namespace DraraVo.Common
{
	public class ErrorResult : EventArgs
	{
		public int errorCode;
		public string errorMessage;
		public ErrorResult(int errorCode, string errorMessage) { this.errorCode = errorCode; this.errorMessage = errorMessage; }
	}
}

namespace DraraVo.Banner
{
	using DraraVo.Common;

	public class Banner : IEventCallbackListener
	{
		public const int GRAVITY_BOTTOM = 80;
		public bool running, stopped;
		public event EventHandler OnBannerAdReceiveSuccess;
		public event EventHandler<ErrorResult> OnBannerAdReceiveFailed;

		public Banner(string spotKey, int gravity) { }
		public void startBannerAd() { running = true; stopped = false; AdLoadSuccess(); }
		public void pauseBannerAd() { running = false; }
		public void stopBannerAd() { running = false; stopped = true; }

		public void AdLoadSuccess() { if (OnBannerAdReceiveSuccess != null) OnBannerAdReceiveSuccess(this, EventArgs.Empty); }
		public void AdLoadFailed(int errorCode, string errorMessage) { if (OnBannerAdReceiveFailed != null) OnBannerAdReceiveFailed(this, new ErrorResult(errorCode, errorMessage)); }
		public void AdClose() { }
	}
}

namespace DraraVo.Interstitial
{
	using DraraVo.Common;

	public class Interstitial : IEventCallbackListener
	{
		public event EventHandler OnInterstitialReceiveSuccess, OnInterstitialClosed;
		public event EventHandler<ErrorResult> OnInterstitialReceiveFailed;

		public Interstitial(string spotKey) { }

		public void AdLoadSuccess() { if (OnInterstitialReceiveSuccess != null) OnInterstitialReceiveSuccess(this, EventArgs.Empty); }
		public void AdLoadFailed(int errorCode, string errorMessage) { if (OnInterstitialReceiveFailed != null) OnInterstitialReceiveFailed(this, new ErrorResult(errorCode, errorMessage)); }
		public void AdClose() { if (OnInterstitialClosed != null) OnInterstitialClosed(this, EventArgs.Empty); }
	}
}

namespace DraraVo.PopupAd
{
	using DraraVo.Common;

	public class PopupAd : IEventCallbackListener
	{
		public event EventHandler OnPopupAdReceiveSuccess, OnPopupAdClosed;
		public event EventHandler<ErrorResult> OnPopupAdReceiveFailed;

		public PopupAd(string spotKey) { }

		public void AdLoadSuccess() { if (OnPopupAdReceiveSuccess != null) OnPopupAdReceiveSuccess(this, EventArgs.Empty); }
		public void AdLoadFailed(int errorCode, string errorMessage) { if (OnPopupAdReceiveFailed != null) OnPopupAdReceiveFailed(this, new ErrorResult(errorCode, errorMessage)); }
		public void AdClose() { if (OnPopupAdClosed != null) OnPopupAdClosed(this, EventArgs.Empty); }
	}
}

namespace DraraVo.PopupAd.Setting
{
}

namespace DraraVo.NativeAd
{
	using DraraVo.Common;

	public class NativeAdModel : EventArgs { }

	public class NativeAd : INativeAdEventCallbackListener
	{
		public int impressions;
		public bool destroyed;
		public event EventHandler<NativeAdModel> OnNativeAdRequestSucceeded;
		public event EventHandler<ErrorResult> OnNativeAdRequestFailed;

		public NativeAd(string spotKey) { }
		public void impressionAction() { impressions++; }
		public void destroyAd() { destroyed = true; }

		public void AdLoadSuccess(string title, string iconImgURL, int iconHeight, int iconWidth,
			string summary_description, string detail_description, string screenshotsImgURL, int screenShotsHeight, int screenShotsWidth,
			string rating, string action)
		{
			if (OnNativeAdRequestSucceeded != null) OnNativeAdRequestSucceeded(this, new NativeAdModel());
		}
		public void AdLoadFailed(int errorCode, string errorMessage) { if (OnNativeAdRequestFailed != null) OnNativeAdRequestFailed(this, new ErrorResult(errorCode, errorMessage)); }
	}
}
