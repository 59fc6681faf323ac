// The start: does the host's part, as Unity does when it loads the game's scene.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using VelriNex;

/// <summary>The scene's objects with the real components, and the player loop in real time.</summary>
public class Game
{
	/// <summary>
	/// GameMainScene receives this same array, so the pairs it moves are the ones built here.
	/// </summary>
	public ServerManager server;
	public GameObject splash, systems, contents, chara, floar, camera;
	public GameObject[] obstacles;
	public DialogManager dialog;
	/// <summary>
	/// Taps read from standard input but not yet replayed. The reader thread adds one per line, and
	/// the loop in Main takes at most one per frame, so a burst of lines becomes taps on
	/// consecutive frames.
	/// </summary>
	static int taps;

	/// <summary>Builds the scene; ServerManager wakes last, as it shows the rest.</summary>
	public static Game Build()
	{
		var game = new Game();
		// This object is created inactive and activated only after its dialog and Text fields are
		// assigned. The "Dialog" child stays inactive until DialogManager.Show activates it.
		var dialog = Create("DialogManager", null, false);
		game.dialog = dialog.AddComponent<DialogManager>();
		game.dialog.dialog = Create("Dialog", dialog, false);
		game.dialog.title = Create("title", game.dialog.dialog).AddComponent<Text>();
		game.dialog.message = Create("message", game.dialog.dialog).AddComponent<Text>();
		game.dialog.yes = Create("yes", game.dialog.dialog).AddComponent<Text>();
		game.dialog.no = Create("no", game.dialog.dialog).AddComponent<Text>();
		game.dialog.close = Create("close", game.dialog.dialog).AddComponent<Text>();
		dialog.SetActive(true);
		Create("TapjoyLib").AddComponent<TapjoyLib>();
		game.camera = Create("Main Camera");
		game.camera.AddComponent<Camera>();
		game.camera.AddComponent<CameraUtility>().followObj = new GameObject[0];
		Create("AdMobIndicator");
		Create("AMoAdIndicator");

		// Splash, Systems and GameContents start inactive. They are handed to ServerManager below,
		// and nothing in this method activates them.
		game.splash = Create("Splash", null, false);
		game.splash.AddComponent<SpriteRenderer>();
		game.splash.AddComponent<TitleScreen>();

		game.systems = Create("Systems", null, false);
		Create("SoundManager", game.systems).AddComponent<SoundManager>();
		Create("AdManager", game.systems).AddComponent<AdManager>();
		Create("AD_AdMob", game.systems).AddComponent<AD_AdMob>();
		Create("AD_AMoAdManager", game.systems).AddComponent<AD_AMoAdManager>();
		Create("AD_NoahManager", game.systems).AddComponent<AD_NoahManager>();
		Create("AD_PrireLin", game.systems).AddComponent<AD_PrireLin>();
		Create("AD_CARewardMedia", game.systems).AddComponent<AD_CARewardMedia>();
		Create("SNSManager", game.systems).AddComponent<SNSManager>();

		game.contents = Create("GameContents", null, false);
		game.chara = Create("chara", game.contents);
		// The character starts at x 1620, left of the first obstacle pair at x 2040, and at the
		// same y of -2300 as the pairs.
		game.chara.transform.position = new Vector3(1620, -2300, 0);
		game.chara.AddComponent<Animator>();
		game.chara.AddComponent<Rigidbody2D>();
		game.chara.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
		game.chara.AddComponent<CharaController>();
		game.floar = Create("floar", game.contents);
		// A floor 100 high, centred 50 below App.floarPosY, so its top edge lies exactly on
		// App.floarPosY.
		game.floar.transform.position = new Vector3(1620, App.floarPosY - 50, 0);
		game.floar.AddComponent<BoxCollider2D>().size = new Vector2(CameraUtility.gameScreenWidth, 100);
		var scene = Create("GameMainScene", game.contents).AddComponent<GameMainScene>();
		scene.chara = game.chara;
		scene.obstacles = game.obstacles = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// The gap, 300 high, is the ScoreGetLine; the obs above and below it reach past the view.
			var pair = game.obstacles[i] = Create("Obstacle", game.contents);
			foreach (var half in new[] { "TopObstacle", "BottomObstacle" })
			{
				var obs = Create("obs", Create(half, pair));
				// Each obs is placed while its pair still sits at the origin, so these positions
				// become offsets from the pair. Boxes 800 high centred at y 550 and -550 span 150
				// to 950 and -950 to -150, which leaves a gap from -150 to 150.
				obs.transform.position = new Vector3(0, half == "TopObstacle" ? 550 : -550, 0);
				obs.AddComponent<BoxCollider2D>().size = new Vector2(100, 800);
			}
			var line = Create("ScoreGetLine", pair).AddComponent<BoxCollider2D>();
			line.isTrigger = true;
			line.size = new Vector2(10, 300);
			// Pairs sit 320 apart at x 2040, 2360 and 2680, the spacing GameMainScene adds, times
			// three, when it moves a pair back to the right.
			pair.transform.position = new Vector3(2040 + 320 * i, -2300, 0);
		}

		var popup = Create("SimplePopup_1");
		var animRoot = Create("AnimRoot", popup);
		animRoot.AddComponent<SpriteRenderer>();
		var canvas = Create("Canvas", animRoot);
		canvas.AddComponent<RectTransform>();
		Create("Rating", canvas).AddComponent<Image>();
		Create("score_text", canvas).AddComponent<Text>();
		Create("best_text", canvas).AddComponent<Text>();
		// Main looks up the AnimRoot/Canvas/score_text and best_text path built here on the result
		// popup.
		Host.RegisterPrefab("Prefab/SimplePopup_1", popup);
		Host.RegisterPrefab("Prefab/Indicator", Create("Indicator"));

		// Created inactive and activated last, after its Splash, Systems and GameContents fields
		// are set.
		var manager = Create("ServerManager", null, false);
		game.server = manager.AddComponent<ServerManager>();
		game.server.Splash = game.splash;
		game.server.Systems = game.systems;
		game.server.GameContents = game.contents;
		manager.SetActive(true);
		return game;
	}

	static GameObject Create(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>Each line on standard input is one tap; ends a few seconds after the run finishes.</summary>
	static void Main()
	{
		// Background reader thread: it stops at end of input and does not keep the process alive.
		new Thread(() => { while (Console.ReadLine() != null) Interlocked.Increment(ref taps); }) { IsBackground = true }.Start();
		var game = Build();
		bool splash = true;
		float end = float.MaxValue;
		for (float now = 0; now < end; now += Host.deltaTime)
		{
			bool tap = taps > 0;
			if (tap)
			{
				Interlocked.Decrement(ref taps);
				Host.Tap();
			}
			Host.Frame();
			// Logged after Frame, so the height and vertical speed are those after the tapped
			// frame ran.
			if (tap) Debug.Log("tap: height " + game.chara.transform.position.y + ", speed " + game.chara.GetComponent<Rigidbody2D>().velocity.y);
			// game.splash converts to false once destroyed, and splash keeps the previous frame's
			// value, so this logs only on the frame it disappears.
			if (splash && !game.splash) Debug.Log("splash gone");
			splash = game.splash;
			// The check on end keeps this block to the first finished frame; three more simulated
			// seconds then run before the loop exits.
			if (App.isGameMainFinish && end == float.MaxValue)
			{
				end = now + 3;
				var canvas = App.nowPopupObj.transform.FindChild("AnimRoot").FindChild("Canvas");
				Debug.Log("result popup: score " + canvas.FindChild("score_text").GetComponent<Text>().text + ", best " + canvas.FindChild("best_text").GetComponent<Text>().text);
			}
			// Paces frames roughly to real time; the cast truncates, so a deltaTime of 0.0166
			// sleeps 16 ms.
			Thread.Sleep((int)(Host.deltaTime * 1000));
		}
	}
}
