// Stand-in for the Unity engine: time, screen, application, device, preferences, input and logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime * Host.timeScale; } }
		public static float time { get { return Host.time; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum RuntimePlatform { WindowsEditor, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Japanese, Unknown }

	public static class Application
	{
		/// <summary>The PERSISTENT_DATA_PATH setting, else a folder in the user's application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Always reports Android, while Unity reports the platform the player is really running
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void OpenURL(string url)
		{
			Host.openedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class SystemInfo
	{
		/// <summary>Stable across runs on one machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var md5 = MD5.Create())
					return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)).Select(b => b.ToString("x2")));
			}
		}

		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	/// <summary>Kept in PlayerPrefs.txt under the persistent data path, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (prefs != null && path == file) return prefs;
				file = path;
				prefs = File.Exists(path)
					? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
					: new Dictionary<string, string>();
				return prefs;
			}
		}

		internal static void Reload() { prefs = null; }

		static void Set(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		/// <summary>
		/// Ints and strings share one store, so GetInt also parses a number saved with SetString,
		/// where Unity returns 0 for a key of another type.
		/// </summary>
		public static int GetInt(string key) { string v; int i; return Prefs.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : string.Empty; }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Input
	{
		/// <summary>True during the frame after the host taps.</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, while Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
