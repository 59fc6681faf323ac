/*
 * Holds the game server endpoint strings and a key/value table loaded from the settings file at
 * App.confPath. SetBind reads that file through Base64.ReadAllText, splits it into lines and each
 * line at commas, and stores the first field as the key and the second as the value. GetBind then
 * looks values up. SetBind needs App.Init to have set confPath first, and GetBind returns an empty
 * string for every key until SetBind has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelriNex
{
	public static class Server
	{
		public static string SERVER_ROOT = "http://game-server.example/spapp";
		public static string AMS_UPLOAD = "http://game-server.example/spapp/upload.php";
		public static string AMS_DOWNLOAD = "http://game-server.example/spapp/download.php";
		public static string AMS_TIME = "http://game-server.example/spapp/time.php";
		public static string AMS_TIMEFORMAT = "http://game-server.example/spapp/time_format.php";

		public static string APP_ROOT_DIRECTORY = "ikaros";
		/// <summary>
		/// These derived paths are built once, in textual order, when the class is first
		/// initialized, so later assigning SERVER_ROOT or APP_ROOT_DIRECTORY does not change them.
		/// </summary>
		public static string APP_ROOT = SERVER_ROOT + "/" + APP_ROOT_DIRECTORY;
		public static string AMS_LOCAL_TO_SERVER = APP_ROOT + "/local_to_server.php";
		public static string AMS_SERVER_TO_LOCAL = APP_ROOT + "/server_to_local.php";

		private static Dictionary<string,string> bind;

		public static void SetBind()
		{
			string text = Base64.ReadAllText(App.confPath);
			UnityEngine.Debug.Log(text);
			//Dictionary化
			bind = new Dictionary<string,string>();

			//文字列を整形
			string[] array = text.Replace("\r", "").Split(new[] { "\n" }, System.StringSplitOptions.None);

			foreach (string tmp in array)
			{


				// "," で分割して tmp_list に格納する
				string[] tmp_list = tmp.Split(',');
				string key = tmp_list[0];
				if (key == string.Empty) continue;
				// A line with no comma has a single field and is skipped; fields after the second
				// are ignored, so "a,b,c" stores "b" under "a".
				if (tmp_list.Length < 2)
				{
					UnityEngine.Debug.Log("Failed SetBind length:" + key);
					continue;
				}
				// The first occurrence of a key wins, and later duplicates are logged and dropped,
				// which keeps Dictionary.Add from throwing.
				if (bind.ContainsKey(key))
				{
					UnityEngine.Debug.Log("Failed SetBind duplicate:" + key);
					continue;
				}
				bind.Add(key, tmp_list[1]);

			}
		}

		public static string GetBind(string key)
		{

			// Creating an empty table here means later early calls take the lookup branch and log
			// the missing key; SetBind still replaces this table when it runs.
			if (bind == null)
			{
				bind = new Dictionary<string, string>();
				UnityEngine.Debug.Log("初期化される前に GetBindが呼び出されました");

				return string.Empty;
			}

			if (bind.ContainsKey(key))
			{
				return bind[key];
			}
			else
			{
				UnityEngine.Debug.Log("Failed GetBind : " + key);
				return string.Empty;
			}
		}
	}
}
