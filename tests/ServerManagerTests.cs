/*
 * Tests ServerManager's coroutines and downloads against the test server, whose chips table stands
 * for the player's chips on the server side. Call runs a coroutine that ends with a bool callback
 * and waits, frame by frame, until the callback reports. The proxy setting decides which server,
 * or no server at all, the requests reach. Limits are read back from PlayerPrefs and User data to
 * check what was saved.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>ServerManager's downloads, chips, share and start-up limits, review or mail.</summary>
public class ServerManagerTests
{
	static string uid { get { return SystemInfo.deviceUniqueIdentifier; } }

	static bool Call(Func<Action<bool>, IEnumerator> f)
	{
		// Stays null until the coroutine reports; the assertion fails if that takes more than ten
		// real seconds.
		bool? r = null;
		ServerManager.instance.StartCoroutine(f(b => r = b));
		Assert.True(Scene.Run(() => r != null));
		return r.Value;
	}

	[Fact]
	public void DownloadStoresTxtExtractsZipOnceAndRefusesWhileBusy()
	{
		using (var s = new Scene())
		{
			// A second server folder beside the data folder, given the default server's conf and
			// icon so that start-up can finish.
			string dir = s.data + "-srv", url = Server.AMS_DOWNLOAD;
			Directory.CreateDirectory(dir + "/Img");
			Directory.CreateDirectory(dir + "/src");
			foreach (var f in new[] { "conf.txt", "Img/icon.png" }) File.Copy(Path.Combine(s.server.dataPath, f), Path.Combine(dir, f));
			File.WriteAllText(dir + "/note.txt", "note");
			File.WriteAllText(dir + "/src/a.txt", "zipped");
			ZipFile.CreateFromDirectory(dir + "/src", dir + "/pack.zip");
			var srv = new GameServer.Server(dir);
			srv.Start(GameServer.Server.FreePort());
			// Repoints the proxy set by the Scene constructor, so requests go to this server.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + srv.port);
			s.Start();
			var m = s.game.server;
			Assert.True(m.Download(url, "note.txt", "txt", 5));
			// Refused while the first download is still running.
			Assert.False(m.Download(url, "pack.zip", "zip", 5));
			Assert.True(Scene.Run(() => m.status == 0));
			Assert.Equal("note", File.ReadAllText(s.data + "/note.txt"));
			Assert.True(m.Download(url, "Img/icon.png", "png", 5));
			Assert.True(Scene.Run(() => m.status == 0));
			Assert.Equal(File.ReadAllBytes(dir + "/Img/icon.png"), File.ReadAllBytes(s.data + "/Img/icon.png"));
			Assert.True(m.Download(url, "pack.zip", "zip", 5));
			Assert.True(Scene.Run(() => m.status == 0));
			// A zip is unpacked into a folder named after it.
			Assert.Equal("zipped", File.ReadAllText(s.data + "/pack/a.txt"));
			File.Delete(dir + "/pack.zip");
			Assert.True(m.Download(url, "pack.zip", "zip", 5));
			// With pack/ present, the call ends at once with status 2, although the server no
			// longer has the file.
			Assert.Equal(2, m.status);
			Directory.Delete(s.data + "/pack", true);
			Assert.True(m.Download(url, "pack.zip", "zip", 5));
			// With the folder removed, the call ends at once with status 0 and a.txt is back,
			// though the server has no pack.zip.
			Assert.Equal(0, m.status);
			Assert.True(File.Exists(s.data + "/pack/a.txt"));
			srv.Stop();
		}
	}

	[Fact]
	public void ChipsFoldTapjoySpendRefuseAndAnnounceGain()
	{
		using (var s = new Scene())
		{
			Tapjoy.Currency.Award(4);
			s.server.chips[uid] = 10;
			s.Start();
			// Start folds the 4 Tapjoy points into the server's 10 chips.
			Assert.Equal(14, s.server.chips[uid]);
			var m = s.game.server;
			Assert.True(Call(cb => m.SubChip(cb, 14)));
			Assert.Equal(0, s.server.chips[uid]);
			Assert.False(Call(cb => m.SubChip(cb, 1)));
			// The refused spend left neither side negative.
			Assert.Equal(0, s.server.chips[uid] + User.chip);
			s.server.chips[uid] = 20;
			m.StartCoroutine(m.ServerToLocal(true));
			Assert.True(Scene.Run(() => s.game.dialog.dialog.activeSelf));
			// Raising the server's chips from 0 to 20 brings up the gain dialog.
			Assert.Equal(string.Format(Server.GetBind("get_chip_mes"), 20), s.game.dialog.message.text);
			User.SetData("resumeTimer", 123);
			Assert.True(Call(m.GetNowTime));
			User.Init();
			long r, o;
			User.GetData("resumeTimer", out r);
			User.GetData("oldResumeTimer", out o);
			// GetNowTime moved 123 into oldResumeTimer and stored the server time as resumeTimer;
			// User.Init reloads both, showing they were saved.
			Assert.Equal(123, o);
			Assert.Equal(long.Parse(m.time), r);
		}
	}

	[Fact]
	public void FailedSyncsKeepTapPointsAndChipsAndRefuseTheSpend()
	{
		using (var s = new Scene())
		{
			s.server.chips[uid] = 10;
			s.Start();
			var m = s.game.server;
			string upload = Server.AMS_LOCAL_TO_SERVER;
			Server.AMS_LOCAL_TO_SERVER += ".missing";
			App.stockTapPoints = 4;
			// With a wrong upload URL the sync fails and the 4 tap points stay in stock; the retry
			// then adds them, giving 10 + 4 = 14.
			Assert.False(Call(m.LocalToServer));
			Server.AMS_LOCAL_TO_SERVER = upload;
			Assert.True(Call(m.LocalToServer));
			Assert.Equal(14, s.server.chips[uid]);
			// A text answer leaves the chips as they were.
			Server.AMS_SERVER_TO_LOCAL = Server.AMS_TIMEFORMAT;
			// The chip URL now answers with time text, yet the spend goes through: 14 - 5 = 9 on
			// both sides.
			Assert.True(Call(cb => m.SubChip(cb, 5)));
			Assert.Equal(9, s.server.chips[uid]);
			Assert.Equal(9, User.chip);
			// With no network the spend is refused and the chips stay.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + GameServer.Server.FreePort());
			Assert.False(Call(cb => m.SubChip(cb, 5)));
			Assert.Equal(9, User.chip);
		}
	}

	[Fact]
	public void ShareLimitAllowsThreePerPeriodThenShowsNextTime()
	{
		using (var s = new Scene().Start())
		{
			var m = s.game.server;
			// Three shares are allowed with no dialog; the fourth is refused.
			for (int i = 0; i < 3; i++) Assert.True(Call(m.limitCallShare));
			Assert.False(s.game.dialog.dialog.activeSelf);
			Assert.False(Call(m.limitCallShare));
			// oldTime, in seconds since 1970, is read with a fixed nine-hour offset and formatted
			// as month/day hour:minute, giving the time the message names.
			var next = new DateTime(1970, 1, 1, 9, 0, 0).AddSeconds(long.Parse(PlayerPrefs.GetString("oldTime"))).ToString("MM/dd HH:mm");
			Assert.Equal(Server.GetBind("limitShare_limit_mes_jp").Replace("%next_time%", next).Replace("%newline%", Environment.NewLine), s.game.dialog.message.text);
			// Setting oldTime to the server's current time lets shares through again.
			PlayerPrefs.SetString("oldTime", m.time);
			Assert.True(Call(m.limitCallShare));
		}
	}

	[Fact]
	public void StartUpCountReachesLimitAndResetsAfterLeadTime()
	{
		using (var s = new Scene().Start())
		{
			var m = s.game.server;
			Assert.False(Call(m.GetStartUpCnt));
			Assert.False(Call(m.GetStartUpCnt));
			// The third start-up reaches the limit.
			Assert.True(Call(m.GetStartUpCnt));
			PlayerPrefs.SetString("limitLeadTime", "1");
			Assert.False(Call(m.GetStartUpCnt));
			Assert.Equal(1, PlayerPrefs.GetInt("nowStartUpCnt"));
			// A lead time in the past resets the count to 1 and sets the next lead time one day
			// (86,400 s) after the server time.
			Assert.Equal(long.Parse(m.time) + 86400, long.Parse(PlayerPrefs.GetString("limitLeadTime")));
		}
	}

	[Fact]
	public void ReviewOrMailLeadsToUrlsPaysOnceAndStopsAtLimit()
	{
		using (var s = new Scene().Start())
		{
			var m = s.game.server;
			var d = s.game.dialog;
			string l = User.language == "Japanese" ? "_jp" : "_en", review = Server.GetBind("review_url"), gain = string.Format(Server.GetBind("get_chip_mes"), 10);
			// First round: message 1, then no leads to message 3, and yes opens the mail link.
			m.LeadReviewOrMailto();
			Assert.Equal(Server.GetBind("leadReviewMsg1" + l), d.message.text);
			d.OnNo();
			Assert.Equal(Server.GetBind("leadReviewMsg3" + l), d.message.text);
			d.OnYes();
			Assert.Equal("mailto:support@app.example", Host.openedURLs.Last());
			// Second round: yes leads to message 2, and yes there opens the review URL.
			m.LeadReviewOrMailto();
			d.OnYes();
			Assert.Equal(Server.GetBind("leadReviewMsg2" + l), d.message.text);
			d.OnYes();
			Assert.Equal(review, Host.openedURLs.Last());
			Scene.Frames(28);
			// Twenty-eight frames later no chip has arrived yet; the gain dialog follows, with 10
			// chips on the server.
			Assert.Equal(0, User.chip);
			Assert.True(Scene.Run(() => d.dialog.activeSelf));
			Assert.Equal(gain, d.message.text);
			Assert.Equal(10, s.server.chips[uid]);
			m.StartCoroutine(m.LateReview());
			Scene.Frames(40);
			// After LateReview the review URL has been opened a second time and the 10 chips have
			// reached the local count.
			Assert.Equal(10, User.chip);
			Assert.Equal(2, Host.openedURLs.Count(u => u == review));
			m.LeadReviewOrMailto();
			d.OnNo();
			d.OnNo();
			// Two more no answers bring the count to 3, after which only the forced call shows the
			// dialog.
			Assert.Equal(3, PlayerPrefs.GetInt("lead_review_or_mail_cnt"));
			m.LeadReviewOrMailto();
			Assert.False(d.dialog.activeSelf);
			m.LeadReviewOrMailto(true);
			Assert.True(d.dialog.activeSelf);
			m.StartCoroutine(m.RenewPopupReviewChip());
			// RenewPopupReviewChip opens the popup review URL and pays 10 more chips, making 20 on
			// the server.
			Assert.Equal(Server.GetBind("popupReviewURL"), Host.openedURLs.Last());
			Assert.True(Scene.Run(() => d.message.text == gain));
			Assert.Equal(20, s.server.chips[uid]);
		}
	}
}
