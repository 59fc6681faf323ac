// Stand-in for the Unity engine: resources, textures, sprites, sound, camera and animation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public enum TextureFormat { ATC_RGBA8 }
	public enum FilterMode { Trilinear }

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode { get; set; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

		/// <summary>Takes the size from the PNG header.</summary>
		public bool LoadImage(byte[] data)
		{
			// Any 24 or more bytes pass and no pixels are read, while Unity's LoadImage decodes
			// the image and returns false for data it cannot read.
			if (data.Length < 24) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Every argument is ignored and the sprite keeps no texture or rectangle, unlike Unity,
		/// which builds the sprite from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite(); }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	/// <summary>Plays a clip for the clip's length, in unscaled time.</summary>
	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return playing && clip != null && (loop || Host.realTime < startedAt + clip.length); } }
		public void Play() { playing = true; startedAt = Host.realTime; }
		public void Stop() { playing = false; }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// The first active Camera is returned whatever its tag, while Unity gives the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Host.Find<Camera>(); } }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
	}

	/// <summary>Reads the game's Resources folder beside the program: .txt, .png and .wav, and the host's prefabs.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab)) return prefab;
			var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
			foreach (var ext in new[] { ".txt", ".png", ".wav" })
			{
				Object asset;
				if (!File.Exists(file + ext)) continue;
				if (!loaded.TryGetValue(file + ext, out asset)) loaded[file + ext] = asset = Read(file + ext);
				if (type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Read(string file)
		{
			var data = File.ReadAllBytes(file);
			Object asset;
			if (file.EndsWith(".txt")) asset = new TextAsset { text = Encoding.UTF8.GetString(data) };
			else if (file.EndsWith(".png"))
			{
				var texture = new Texture2D(0, 0, TextureFormat.ATC_RGBA8, false);
				texture.LoadImage(data);
				asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
			}
			else
			{
				int at = Enumerable.Range(12, data.Length - 16).First(i => Encoding.ASCII.GetString(data, i, 4) == "data");
				asset = new AudioClip { length = BitConverter.ToInt32(data, at + 4) / (float)BitConverter.ToInt32(data, 28) };
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}
}
