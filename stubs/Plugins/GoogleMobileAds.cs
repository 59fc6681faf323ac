// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in: keeps ids, requests, loaded and shown state;
// answers as the ad network would (no connection: the load fails; a shown interstitial is closed by the player).
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
	/// <summary>
	/// The network side shared by a banner and an interstitial.
	/// </summary>
	public abstract class AdClient
	{
		public string adUnitId;
		public AdRequest request;
		public bool loaded;
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			this.request = request;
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
		public AdSize adSize;
		public AdPosition adPosition;
		public bool shown;
		public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition) { this.adUnitId = adUnitId; this.adSize = adSize; this.adPosition = adPosition; }
		public void Show() { shown = true; }
		public void Hide() { shown = false; }
	}

	public class InterstitialAd : AdClient
	{
		public int shownCount;
		public bool destroyed;
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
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
		public List<string> testDevices = new List<string>(), keywords = new List<string>();
		public Gender? gender;
		public DateTime? birthday;
		public bool? childDirectedTreatment;
		public Dictionary<string, string> extras = new Dictionary<string, string>();

		public class Builder
		{
			AdRequest r = new AdRequest();
			public Builder AddTestDevice(string deviceId) { r.testDevices.Add(deviceId); return this; }
			public Builder AddKeyword(string keyword) { r.keywords.Add(keyword); return this; }
			public Builder SetGender(Gender gender) { r.gender = gender; return this; }
			public Builder SetBirthday(DateTime birthday) { r.birthday = birthday; return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { r.childDirectedTreatment = tag; return this; }
			public Builder AddExtra(string key, string value) { r.extras[key] = value; return this; }
			public AdRequest Build() { return r; }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public enum Gender { Male }
}
