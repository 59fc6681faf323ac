/*
 * Exercises single components on hand-built GameObjects, each test inside its own Scene so that
 * static fields and the data folder start fresh. Only the camera's scene moves need the game
 * started. Calling Screen.SetResolution before building a component sets the resolution its layout
 * uses. Letterbox builds a new Scene for each resolution and reads the camera's viewport from it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VelriNex;
using Xunit;

/// <summary>Share thumbnail, sound, camera, touch tracking and FindDeep.</summary>
public class SceneTests
{
	static SpriteRenderer Thumb()
	{
		var go = new GameObject("thumb");
		var sr = go.AddComponent<SpriteRenderer>();
		go.AddComponent<SharePopupThum>();
		return sr;
	}

	[Fact]
	public void ShareThumbRetriesUntilTheImageAppearsAndScalesToTheScreen()
	{
		using (var s = new Scene())
		{
			var sr = Thumb();
			// With no image file the thumb stays empty, yet its scale is already set.
			Scene.Frames(5);
			Assert.Null(sr.sprite);
			Assert.Equal(403f / 960, sr.transform.localScale.x, 5);
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Img"));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Image", "rating_0.png"), Path.Combine(Application.persistentDataPath, "Img", "src.png"));
			// Once Img/src.png exists, the retry loads it within four frames.
			Scene.Frames(4);
			Assert.NotNull(sr.sprite);

			Screen.SetResolution(1920, 1080, false);
			sr = Thumb();
			// With the file already there, a new thumb loads in its first frame, and its scale
			// follows the new resolution.
			Host.Frame();
			Assert.NotNull(sr.sprite);
			Assert.Equal(477f / 1920, sr.transform.localScale.y, 5);
		}
	}

	[Fact]
	public void SoundPlaysLoopingBgmOnceAndSeOnFreeSourcesAndStops()
	{
		using (var s = new Scene())
		{
			var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
			var src = sound.GetComponentsInChildren<AudioSource>();
			var bgm = src[0];
			// The first source plays the background music, looping.
			sound.Play("se/dead", true);
			Assert.True(bgm.isPlaying && bgm.loop);
			Assert.Equal("se/dead", bgm.clip.name);
			// Without the loop the clip (0.2 s) ends unless a second Play restarts it.
			bgm.loop = false;
			Scene.Frames(4);
			// A repeated Play of the same clip does not restart it, so the 0.2 s clip runs out
			// over these seven frames.
			sound.Play("se/dead", true);
			Scene.Frames(3);
			Assert.False(bgm.isPlaying);

			sound.Play("se/dead", false);
			sound.Play("se/dead", false);
			// Each sound effect takes the next free source: src[1] and src[2] play, and src[3]
			// stays idle.
			Assert.Equal(new[] { true, true, false }, src.Skip(1).Take(3).Select(a => a.isPlaying));
			Assert.Same(bgm.clip, src[2].clip);
			sound.StopSE();
			sound.StopBGM();
			Assert.All(src, a => Assert.False(a.isPlaying));
			// StopBGM also clears the music clip.
			Assert.Null(bgm.clip);
		}
	}

	static Rect Letterbox(int width, int height)
	{
		using (var s = new Scene())
		{
			Screen.SetResolution(width, height, false);
			var go = new GameObject("Main Camera");
			go.AddComponent<Camera>();
			go.AddComponent<CameraUtility>();
			// The rect is read before the Scene is disposed; each resolution gets its own Scene.
			return go.GetComponent<Camera>().rect;
		}
	}

	[Fact]
	public void CameraLetterboxesAndMovesBetweenScenes()
	{
		var r = Letterbox(1080, 1920);
		// Portrait 1080×1920 gives full width and a height of 0.8438, centred with 0.0781 above
		// and below.
		Assert.Equal(new[] { 0, 0.0781, 1, 0.8438 }, new[] { r.x, r.y, r.width, r.height }.Select(f => Math.Round(f, 4)));
		r = Letterbox(1920, 1080);
		// Landscape 1920×1080 gives full height and a width of 0.375, centred with 0.3125 on each
		// side. The scale, 0.5625 = 1080/1920, is read before any new Scene constructor resets
		// static fields.
		Assert.Equal(new[] { 0.3125, 0, 0.375, 1 }, new[] { r.x, r.y, r.width, r.height }.Select(f => Math.Round(f, 4)));
		Assert.Equal(0.5625f, CameraUtility.resolutionScale, 5);

		using (var s = new Scene().Start())
		{
			var go = s.game.camera;
			var cam = go.GetComponent<CameraUtility>();
			cam.SceneTrans("GameMainScene");
			// Each transition moves the camera to a fixed point and records the scene name.
			Assert.Equal(new Vector3(1620, -2420, -15), go.transform.position);
			Assert.Equal("GameMainScene", App.sceneName);
			cam.BackTrans();
			Assert.Equal(new Vector3(5520, -8300, -15), go.transform.position);
			Assert.Equal("LoadingScene", App.sceneName);
		}
	}

	[Fact]
	public void ButtonsTrackTheTouchedObject()
	{
		using (var s = new Scene())
		{
			var a = new GameObject("a").AddComponent<UIEventButtonController>();
			var e = new PointerEventData();
			// Down marks the current object, up moves it to the old one, and exit clears the old
			// one; down followed by exit clears the current one.
			a.OnPointerDown(e);
			Assert.Same(a.gameObject, App.uiEventNowTouchObj);
			Assert.Null(App.uiEventOldTouchObj);
			a.OnPointerUp(e);
			Assert.Null(App.uiEventNowTouchObj);
			Assert.Same(a.gameObject, App.uiEventOldTouchObj);
			a.OnPointerExit(e);
			Assert.Null(App.uiEventOldTouchObj);
			a.OnPointerDown(e);
			a.OnPointerExit(e);
			Assert.Null(App.uiEventNowTouchObj);
		}
	}

	[Fact]
	public void FindDeepFindsSelfAndDeepChildrenInactiveOnlyWhenAsked()
	{
		using (var s = new Scene())
		{
			var root = new GameObject("root");
			var a = new GameObject("a");
			a.transform.SetParent(root.transform);
			var deep = new GameObject("deep");
			deep.transform.SetParent(a.transform);
			var hidden = new GameObject("hidden");
			hidden.transform.SetParent(a.transform);
			hidden.SetActive(false);
			// FindDeep matches the root itself and descendants at any depth, and inactive objects
			// only when the second argument is true.
			Assert.Same(root, root.transform.FindDeep("root"));
			Assert.Same(deep, root.transform.FindDeep("deep"));
			Assert.Null(root.transform.FindDeep("hidden"));
			Assert.Same(hidden, root.transform.FindDeep("hidden", true));
			Assert.Null(root.transform.FindDeep("none", true));
		}
	}
}
