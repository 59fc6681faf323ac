/*
 * Builds a Scene and checks start-up in three cases. With the server up, the conf is saved
 * encoded, the binds load, the game UI shows and chips sync from the server. With the server down,
 * an error dialog shows and the saved conf is used. The last test times the splash fade.
 */
using System.IO;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>Start-up with and without the server, and the splash.</summary>
public class StartUpTests
{
	[Fact]
	public void StartWithServerStoresConfLoadsBindsShowsGameAndSyncsChips()
	{
		using (var s = new Scene())
		{
			// The server is seeded with 7 chips before start, so User.chip equal to 7 shows the
			// sync.
			s.server.chips[SystemInfo.deviceUniqueIdentifier] = 7;
			s.Start();
			// The raw file lacks "admode" while its Base64 decoding has "admode,1", so the conf is
			// stored encoded.
			var saved = File.ReadAllText(Path.Combine(s.data, App.confFileName));
			Assert.DoesNotContain("admode", saved);
			Assert.Contains("admode,1", Base64.ReadAllText(App.confPath));
			Assert.Equal("1", Server.GetBind("admode"));
			Assert.True(App.isInit);
			Assert.True(s.game.systems.activeSelf && s.game.contents.activeSelf);
			Assert.Equal(7, User.chip);
			Assert.True(File.Exists(Path.Combine(s.data, "icon.png")));
		}
	}

	[Fact]
	public void StartWithServerDownShowsErrorAndUsesSavedConf()
	{
		using (var s = new Scene(serverUp: false))
		{
			// The saved conf must exist before Game.Build, because the failed fetch falls back to
			// it.
			Directory.CreateDirectory(s.data);
			Base64.WriteAllText(Path.Combine(s.data, App.confFileName), "admode,0");
			s.game = Game.Build();
			Assert.True(Scene.Run(() => App.isInit));
			var d = s.game.dialog;
			Assert.True(d.dialog.activeSelf);
			Assert.Equal(App.Rep(App.GetLang("server_error_title")), d.title.text);
			Assert.Equal(App.Rep(App.GetLang("server_error_mes")), d.message.text);
			Assert.Contains(System.Environment.NewLine, d.message.text);
			Assert.Equal("0", Server.GetBind("admode"));
			Assert.True(s.game.systems.activeSelf && s.game.contents.activeSelf);
			Assert.False(ServerManager.instance.isServerInited);
		}
	}

	[Fact]
	public void SplashStaysOpaqueUntilInitThenFadesAndGoesAfterTwoSeconds()
	{
		using (var s = new Scene())
		{
			s.game = Game.Build();
			var sr = s.game.splash.GetComponent<SpriteRenderer>();
			// Alpha is checked on every frame until init and must stay fully opaque.
			Assert.True(Scene.Run(() => { Assert.Equal(1, sr.color.a); return App.isInit; }));
			Scene.Frames(30);
			// After 30 more frames the fade is partway, at alpha 0.6 to 0.7. The splash is still
			// alive 28 frames later and destroyed within 3 more.
			Assert.InRange(sr.color.a, 0.6f, 0.7f);
			Scene.Frames(28);
			Assert.True(s.game.splash);
			Scene.Frames(3);
			Assert.False(s.game.splash);
		}
	}
}
