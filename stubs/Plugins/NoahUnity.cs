// Stand-in for the Noah SDK (NoahUnity): keeps its state and answers Connect, SetGUID and ShowBannerView
// through the scene's NoahHandlerInterface object as the network would, with a successful result.
using UnityEngine;

namespace NoahUnity
{
	public interface NoahHandlerInterface
	{
		void On15minutes();
		void OnCommit(string arg);
		void OnConnect(string arg);
		void OnDelete(string arg);
		void OnGetPoint(string arg);
		void OnGUID(string arg);
		void OnPurchased(string arg);
		void OnUsedPoint(string arg);
		void OnBannerView(string arg);
		void OnReview(string arg);
		void OnRewardView(string arg);
		void OnOffer(string arg);
		void OnShop(string arg);
		void NoahBannerWallViewControllerDidFnish(string arg);
		void NoahOfferViewControllerDidDisappear(string arg);
	}

	public class Noah
	{
		public enum BannerSize { SizeStandard, SizeStandardFillParentWidth }
		public enum BannerEffect { EffectUp, EffectDown }
		public enum Orientation { Portrait }
		public enum ResultState { Failure, Success, Unconnected, CommitOver, Mismatching, LackOfPoint, Ok, Close, Change }

		public static Noah Instance = new Noah();

		public bool connected, bannerShown, suspended;
		public string consumerKey, guid;
		public Vector2 bannerPosition;

		public static ResultState ConvertResultState(int result) { return (ResultState)result; }

		static string Success() { return "{\"result\":\"" + (int)ResultState.Success + "\"}"; }

		public void SetDebugMode(bool flag) { }
		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			this.consumerKey = consumerKey;
			connected = true;
			var h = Host.Find<NoahHandlerInterface>();
			if (h != null) h.OnConnect(Success());
		}
		public void SetGUID(string id)
		{
			guid = id;
			var h = Host.Find<NoahHandlerInterface>();
			if (h != null) h.OnGUID(Success());
		}
		public Vector2 GetBannerSize(BannerSize size) { return new Vector2(size == BannerSize.SizeStandard ? 320 : Screen.width, 50); }
		public void SetBannerEffect(BannerEffect effect) { }
		public void ShowBannerView(BannerSize size, float x, float y)
		{
			bannerShown = true;
			bannerPosition = new Vector2(x, y);
			var h = Host.Find<NoahHandlerInterface>();
			if (h != null) h.OnBannerView(Success());
		}
		public void CloseBanner() { bannerShown = false; }
		public void Suspend() { suspended = true; }
		public void Resume() { suspended = false; }
		public void Close() { connected = false; bannerShown = false; }
		public void Offer(string id, Orientation orientation) { }
		public bool GetOfferFlag() { return connected; }
	}
}
