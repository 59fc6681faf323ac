/*
 * Drives SNSManager through a started Scene and checks what Host recorded: the SEND intents inside
 * each chooser intent, and the LINE URLs opened. The second test turns on App.isPostBoost and
 * follows the share reward into User.chip, the server's chip table and the gain dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>SNS intents and LINE URLs, and the share reward with App.isPostBoost.</summary>
public class SnsTests
{
	/// <summary>
	/// Returns the SEND intent wrapped in the i-th chooser intent that Host started, asserting both
	/// actions on the way.
	/// </summary>
	static AndroidJavaObject Sent(int i)
	{
		var chooser = Host.startedIntents[i];
		Assert.Equal("android.intent.action.CHOOSER", chooser.action);
		var intent = (AndroidJavaObject)chooser.extras["android.intent.extra.INTENT"];
		Assert.Equal("android.intent.action.SEND", intent.action);
		return intent;
	}

	[Fact]
	public void PostsSendIntentsAndOpenLine()
	{
		using (var s = new Scene())
		{
			s.Start();
			var sns = SNSManager.instance;
			sns.Share("hi", "http://a.example/", "/p.png");
			sns.PostToFacebook("hi", "http://a.example/", "/p.png");
			sns.PostToTwitter("hi", "");
			Assert.Equal(3, Host.startedIntents.Count);
			var share = Sent(0);
			// A share with an image path becomes image/png with no package. The text and URL are
			// joined by a tab, and the stream object's first argument is the path.
			Assert.Equal(new object[] { "image/png", null, "hi\thttp://a.example/", "/p.png" },
				new[] { share.type, share.package, share.extras["android.intent.extra.TEXT"], ((AndroidJavaObject)share.extras["android.intent.extra.STREAM"]).args[0] });
			var fb = Sent(1);
			Assert.Equal(new[] { "text/plain", "com.facebook.katana", "hi\thttp://a.example/" }, new[] { fb.type, fb.package, fb.extras["android.intent.extra.TEXT"] });
			// Facebook gets only the joined text; the image path is not attached as a stream.
			Assert.False(fb.extras.ContainsKey("android.intent.extra.STREAM"));
			var tw = Sent(2);
			Assert.Equal(new[] { "text/plain", "com.twitter.android", "hi" }, new[] { tw.type, tw.package, tw.extras["android.intent.extra.TEXT"] });

			sns.PostToLINE("a b", "http://a.example/");
			sns.PostToLINE("a b", "", "/p.png");
			// Setting is_line_using_image to 0 and reloading the binds sends the same image call
			// down the text route instead.
			Base64.WriteAllText(App.confPath, "is_line_using_image,0");
			Server.SetBind();
			sns.PostToLINE("a b", "", "/p.png");
			Assert.Equal(new List<string> { "line://msg/text/a+b - http%3a%2f%2fa.example%2f", "line://msg/image/p.png", "line://msg/text/a+b" }, Host.openedURLs);
		}
	}

	[Fact]
	public void BoostedShareWithinLimitPaysShareChipAfterOneSecond()
	{
		using (var s = new Scene())
		{
			s.Start();
			var uid = SystemInfo.deviceUniqueIdentifier;
			Assert.True(Scene.Run(() => PlayerPrefs.HasKey("chip")));
			int chip = User.chip;

			// A share without the boost records oldTime but pays nothing, even after 40 frames.
			SNSManager.instance.Share("hi", "");
			Assert.True(Scene.Run(() => PlayerPrefs.HasKey("oldTime")));
			Scene.Frames(40);
			Assert.Equal(chip, User.chip);

			// The boosted post clears the flag, so the reward is paid once.
			App.isPostBoost = true;
			SNSManager.instance.PostToTwitter("hi", "");
			Assert.True(Scene.Run(() => !App.isPostBoost));
			// Still unpaid after 25 frames. The 5 chips arrive by the time the gain dialog shows,
			// and the server holds the same total.
			Scene.Frames(25);
			Assert.Equal(chip, User.chip);
			Assert.True(Scene.Run(() => s.game.dialog.dialog.activeSelf));
			Assert.Equal(chip + 5, User.chip);
			Assert.Equal(chip + 5, s.server.chips[uid]);
			Assert.Equal("5チップを獲得しました！", s.game.dialog.message.text);

			// With no share count set for the review lead, closing the gain dialog leads nowhere.
			Base64.WriteAllText(App.confPath, Base64.ReadAllText(App.confPath).Replace("review_or_mailto_share_cnt,3", "review_or_mailto_share_cnt,0"));
			Server.SetBind();
			s.game.dialog.OnClose();
			// Closing counts the share as 1 and leaves the dialog hidden.
			Assert.Equal(1, PlayerPrefs.GetInt("shareCnt"));
			Assert.False(s.game.dialog.dialog.activeSelf);
		}
	}
}
