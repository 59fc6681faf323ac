// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in: keeps loaded and shown state;
// answers as the ad network would (no connection: the load fails; a shown interstitial is closed by the player).
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
	/// <summary>
	/// The network side shared by a banner and an interstitial.
	/// </summary>
	public abstract class AdClient
	{
		public bool loaded;
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			// This stub decides at once from internetReachability; the Google Mobile Ads plug-in
			// sends a network request and raises AdLoaded or AdFailedToLoad when it is answered.
			loaded = Application.internetReachability != NetworkReachability.NotReachable;
			if (loaded) { if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); }
			else if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
		}

		protected void OpenAndClose()
		{
			if (AdOpened != null) AdOpened(this, EventArgs.Empty);
			if (AdClosing != null) AdClosing(this, EventArgs.Empty);
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public class BannerView : AdClient
	{
		public bool shown;
		public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition) { }
		public void Show() { shown = true; }
		public void Hide() { shown = false; }
	}

	public class InterstitialAd : AdClient
	{
		public int shownCount;
		public bool destroyed;
		public InterstitialAd(string adUnitId) { }
		public bool IsLoaded() { return loaded; }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			shownCount++;
			OpenAndClose();
		}
		public void Destroy() { loaded = false; destroyed = true; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder
		{
			/// <summary>
			/// These builder methods drop their arguments, whereas the plug-in's builder keeps them
			/// in the request.
			/// </summary>
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public enum Gender { Male }
}
