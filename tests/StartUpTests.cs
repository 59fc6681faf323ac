using System.IO;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>Jobs 1, 2 and 15: start-up with and without the server, and the splash.</summary>
public class StartUpTests
{
	[Fact]
	public void StartWithServerStoresConfLoadsBindsShowsGameAndSyncsChips()
	{
		using (var s = new Scene())
		{
			s.server.chips[SystemInfo.deviceUniqueIdentifier] = 7;
			s.Start();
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
}
