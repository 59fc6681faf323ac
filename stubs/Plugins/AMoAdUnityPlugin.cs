// Stand-in for the AMoAd Unity plug-in: keeps the registered banner and interstitial ids and which are shown.
using System.Collections.Generic;

public static class AMoAdUnityPlugin
{
	public enum BannerSize { B320x50 }
	public enum HorizontalAlign { Center }
	public enum VerticalAlign { Bottom }
	public enum AdjustMode { Responsive }
	public enum RotateTransition { FlipFromLeft }
	public enum ClickTransition { Jump }
	public enum AndroidRotateTransition { None }
	public enum AndroidClickTransition { None }

	public static readonly HashSet<string> banners = new HashSet<string>(), interstitials = new HashSet<string>(), shown = new HashSet<string>();

	public static void Register(string sid, BannerSize bannerSize, HorizontalAlign hAlign, VerticalAlign vAlign, AdjustMode adjustMode,
		RotateTransition rotateTransition, ClickTransition clickTransition, string imageName, int x, int y,
		AndroidRotateTransition androidRotateTransition, AndroidClickTransition androidClickTransition)
	{
		banners.Add(sid);
	}
	public static void Show(string sid) { shown.Add(sid); }
	public static void Hide(string sid) { shown.Remove(sid); }
	public static void RegisterInterstitialAd(string sid) { interstitials.Add(sid); }
	public static void SetInterstitialPanel(string sid, string imageName) { }
	public static void ShowInterstitialAd(string sid) { shown.Add(sid); }
	public static void CloseInterstitialAd(string sid) { shown.Remove(sid); }
}
