using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelriNex;
using Xunit;

/// <summary>The run (flap, gravity, tilt, ceiling, score, floor, obstacles) and Util's popups and sprites.</summary>
public class RunTests
{
	/// <summary>
	/// A real image shipped with the tests, copied into a data folder wherever a loadable file is
	/// needed.
	/// </summary>
	static readonly string png = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Image", "rating_0.png");

	/// <summary>
	/// Valid only while App.nowPopupObj is the result popup, which has the AnimRoot/Canvas path.
	/// </summary>
	static Transform Result() { return App.nowPopupObj.transform.FindChild("AnimRoot").FindChild("Canvas"); }
	static string Text(string name) { return Result().FindChild(name).GetComponent<Text>().text; }

	[Fact]
	public void TapsFlapGravityTiltsScoreThroughGapsAndFloorEndsWithResultAndSavedRanking()
	{
		string data;
		using (var s = new Scene())
		{
			s.Start();
			var chara = s.game.chara.transform;
			var body = chara.GetComponent<Rigidbody2D>();
			float y = chara.position.y;
			Scene.Frames(3);
			// Before the first tap the character holds its height and its animation is stopped.
			Assert.Equal(y, chara.position.y);
			Assert.False(App.isGameMainStart);
			Assert.Equal(0, chara.GetComponent<Animator>().speed);

			Host.Tap();
			Host.Frame();
			Assert.True(App.isGameMainStart);
			// The flap speed comes from charaData[2], and a tap sets the vertical velocity to it.
			Assert.Equal(App.charaData[2], App.charaUpSPeed);
			Assert.Equal(App.charaUpSPeed, body.velocity.y);
			Scene.Frames(5);
			// Five frames of gravity scaled by charaData[0]: the velocity is the flap speed plus
			// gravity.y × charaData[0] × 5 × Host.deltaTime, checked to two decimals.
			Assert.Equal(App.charaUpSPeed + Physics2D.gravity.y * App.charaData[0] * 5 * Host.deltaTime, body.velocity.y, 2);
			Assert.True(chara.position.y > y);
			Assert.Equal(1, chara.GetComponent<Animator>().speed);
			Assert.Equal(0, chara.eulerAngles.z);
			Scene.Frames(20);
			// After 25 frames of flight the nose points down, 3 to 90 degrees below level, which
			// eulerAngles gives as 270 to 357.
			Assert.InRange(chara.eulerAngles.z, 270, 357);

			for (int i = 0; i < 10; i++)
			{
				float a = chara.eulerAngles.z;
				Host.Tap();
				Host.Frame();
				// From the second flap on, the nose tilts up 4 degrees a step until it is level.
				if (i == 1) Assert.Equal(a + 4, chara.eulerAngles.z, 3);
			}
			// Ten flaps bring the nose back to level.
			Assert.Equal(0, chara.eulerAngles.z);

			// Steer gives false if the score does not reach 10 within its 20 seconds.
			Assert.True(Steer(s.game, () => App.score == 10));
			// No more taps are made, so the character falls to the floor and the run ends.
			Assert.True(Scene.Run(() => App.isGameMainFinish));
			Assert.Contains(SoundManager.instance.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "se/dead");
			// Nose down, 3 degrees a step, to a stop just under 270.
			Scene.Frames(35);
			Assert.InRange(chara.eulerAngles.z, 266.99, 270);
			Assert.Equal("10", Text("score_text"));
			Assert.Equal("10", Text("best_text"));
			// A score of 10 gives rating_2, while the run with a score of 0 below gives rating_0.
			Assert.Equal("rating_2", Result().FindChild("Rating").GetComponent<Image>().sprite.name);
			Assert.Equal("rating_0", App.nowPopupObj.transform.FindChild("AnimRoot").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(10, PlayerPrefs.GetInt("ranking0"));
			// Scene.Dispose leaves the data folder in place, so the second Scene can copy its
			// PlayerPrefs.txt.
			data = s.data;
		}
		using (var s = new Scene())
		{
			Directory.CreateDirectory(s.data);
			// Copied before Start, so the game loads the saved best.
			File.Copy(Path.Combine(data, "PlayerPrefs.txt"), Path.Combine(s.data, "PlayerPrefs.txt"));
			s.Start();
			// A single tap and no steering: the run ends at 0 while the best stays 10.
			Host.Tap();
			Assert.True(Scene.Run(() => App.isGameMainFinish));
			Assert.Equal("0", Text("score_text"));
			Assert.Equal("10", Text("best_text"));
			Assert.Equal("rating_0", Result().FindChild("Rating").GetComponent<Image>().sprite.name);
		}
	}

	/// <summary>Taps, as a player would, to keep the character in the gap of the next pair ahead.</summary>
	static bool Steer(Game game, Func<bool> until)
	{
		var chara = game.chara.transform;
		return Scene.Run(() =>
		{
			// The next pair is the nearest one whose x lies beyond 80 units behind the character,
			// so a pair still being passed counts. First throws if no pair is left.
			var next = game.obstacles.Select(o => o.transform.position).Where(p => p.x > chara.position.x - 80).OrderBy(p => p.x).First();
			// Tapping only while more than 60 units below the pair's y and falling keeps the
			// character in the gap.
			if (chara.position.y < next.y - 60 && chara.GetComponent<Rigidbody2D>().velocity.y < 0) Host.Tap();
			return until();
		}, 20);
	}

	/// <summary>
	/// Only the solid colliders of a pair; its trigger colliders are left out.
	/// </summary>
	static BoxCollider2D[] Obs(GameObject pair) { return pair.transform.GetComponentsInChildren<BoxCollider2D>().Where(c => !c.isTrigger).ToArray(); }

	[Fact]
	public void CeilingHoldsObstaclesMoveComeBackAndAHitStopsFlapsButNotTheFlagInDebug()
	{
		using (var s = new Scene())
		{
			s.Start();
			var chara = s.game.chara.transform;
			var first = s.game.obstacles[0];
			var x = first.transform.position.x;
			Scene.Frames(3);
			// The obstacles stay put until the first tap.
			Assert.Equal(x, first.transform.position.x);
			var conf = Base64.ReadAllText(App.confPath);
			// Replace changes the conf only if it holds is_debug_game_main,0 exactly.
			Base64.WriteAllText(App.confPath, conf.Replace("is_debug_game_main,0", "is_debug_game_main,1"));
			Server.SetBind();
			// Held at the ceiling, the character meets each pair's top obs.
			Func<bool> hold = () => { Host.Tap(); return false; };
			// hold taps every frame and gives false, so each wait is decided by its right side
			// while the character is pinned at the ceiling. This wait ends when the first pair's
			// top obs is switched off.
			Assert.True(Scene.Run(() => hold() || !Obs(first)[0].enabled));
			// The ceiling holds the character within one frame's rise of App.topPosY.
			Assert.InRange(chara.position.y, App.topPosY - 1, App.topPosY + App.charaUpSPeed * Host.deltaTime);
			// In debug, touching the obs switches off its colliders without setting the hit flag.
			Assert.False(App.isColEnterObstacle);
			Assert.All(Obs(first), c => Assert.False(c.enabled));
			// Past x 1940 the pair has come back in from the right, with its colliders on again
			// and at a height at least 150 units inside the floor and the ceiling.
			Assert.True(Scene.Run(() => hold() || first.transform.position.x > 1940));
			Assert.All(Obs(first), c => Assert.True(c.enabled));
			Assert.InRange(first.transform.position.y, App.floarPosY + 150, App.topPosY - 150);

			Base64.WriteAllText(App.confPath, conf);
			Server.SetBind();
			// With debug off again, the next obs the character meets sets the flag.
			Assert.True(Scene.Run(() => hold() || App.isColEnterObstacle));
			var hit = s.game.obstacles[2];
			Assert.All(Obs(hit), c => Assert.False(c.enabled));
			Assert.All(Obs(first), c => Assert.True(c.enabled));
			x = hit.transform.position.x;
			Host.Tap();
			Host.Frame();
			// After the hit, a tap no longer sets the flap speed, and the hit pair stops moving.
			Assert.True(chara.GetComponent<Rigidbody2D>().velocity.y < App.charaUpSPeed - 50);
			Assert.Equal(x, hit.transform.position.x);
		}
	}

	[Fact]
	public void UtilPopupsWindowsIndicatorAndSpriteCache()
	{
		using (var s = new Scene().Start())
		{
			var parent = new GameObject("parent");
			Host.RegisterPrefab("Prefab/P", new GameObject("P"));
			var a = Util.CreatePopup("Prefab/P", "a", parent.transform);
			// CreatePopup makes the new object the current popup, named and parented as asked.
			Assert.Same(a, App.nowPopupObj);
			Assert.Equal("a", a.name);
			Assert.Same(parent.transform, a.transform.parent);
			// While a popup is open, a second one without the last argument set to true gives null
			// and leaves the first; windows behave the same way below.
			Assert.Null(Util.CreatePopup("Prefab/P", "b"));
			App.simplePopup = new Dictionary<string, string[]>();
			// With an empty simplePopup table, a simple popup gives null.
			Assert.Null(Util.CreateSimplePop("none"));
			var b = Util.CreatePopup("Prefab/P", "b", null, true);
			var w = Util.CreateWindow("Prefab/P", "w");
			Assert.Null(Util.CreateWindow("Prefab/P", "w2"));
			var w2 = Util.CreateWindow("Prefab/P", "w2", null, true);
			// Indicators take no flag: each new one replaces the last.
			var i1 = Util.CreateIndicator();
			var i2 = Util.CreateIndicator();
			// The replaced objects are gone only after a frame has run.
			Host.Frame();
			Assert.False(a || w || i1);
			Assert.True(b && w2 && i2);
			Assert.Same(b, App.nowPopupObj);
			Assert.Same(w2, App.nowWindowObj);
			Assert.Same(i2, App.nowIndicator);
			Assert.Equal("Indicator", i2.name);

			// A missing file gives null, and the later successful load shows that the null was not
			// cached.
			Assert.Null(Util.GetSprite("a.png", Util.center));
			File.Copy(png, Path.Combine(Application.persistentDataPath, "a.png"));
			var sprite = Util.GetSprite("a.png", Util.center);
			Assert.NotNull(sprite);
			// A second call gives the cached sprite. The last argument set to true loads a new
			// sprite, which then replaces the cache entry.
			Assert.Same(sprite, Util.GetSprite("a.png", Util.center));
			var fresh = Util.GetSprite("a.png", Util.center, true);
			Assert.NotSame(sprite, fresh);
			Assert.Same(fresh, Util.GetSprite("a.png", Util.center));
		}
	}
}
