/*
 * Keeps the user's saved key/value pairs in memory. Init sets language from the system language
 * and reloads the pairs from the file. GetData reads a value as a long, and SetData updates one
 * key and then rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace VelriNex
{
	/// <summary>
	/// ユーザー情報クラス. 保存データは persistentDataPath/user.txt に "key,value" で置く.
	/// </summary>
	public static class User
	{
		/// <summary>
		/// 所持チップ.
		/// </summary>
		public static int chip;

		/// <summary>
		/// 端末の言語 ("Japanese" / "English").
		/// </summary>
		public static string language;

		private static Dictionary<string, string> data = new Dictionary<string, string>();

		private static string Path { get { return Application.persistentDataPath + "/user.txt"; } }

		public static void Init()
		{
			language = Application.systemLanguage == SystemLanguage.Japanese ? "Japanese" : "English";
			data.Clear();
			if (!File.Exists(Path)) return;
			foreach (string line in File.ReadAllLines(Path))
			{
				// Only the first two comma fields are used, so a value is cut at its first comma.
				// Lines without a comma are skipped, and a repeated key keeps its last value.
				string[] kv = line.Split(',');
				if (kv.Length > 1) data[kv[0]] = kv[1];
			}
		}

		public static Dictionary<string, string> CheckData()
		{
			// Returns the live dictionary, not a copy; changes made through it reach the file only
			// on the next SetData.
			return data;
		}

		/// <summary>
		/// 無いキーは 0.
		/// </summary>
		public static void GetData(string key, out long value)
		{
			string str;
			value = 0;
			// A value that is not a valid long also gives 0, since TryParse sets its out argument
			// to 0 on failure.
			if (data.TryGetValue(key, out str)) long.TryParse(str, out value);
		}

		public static void SetData(string key, long value)
		{
			data[key] = value.ToString();
			File.WriteAllLines(Path, data.Select(kv => kv.Key + "," + kv.Value).ToArray());
		}
	}
}
