// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (the framework honours http_proxy).
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly NameValueCollection fields = new NameValueCollection();
		/// <summary>
		/// A repeated field name keeps only its last value here, while Unity's WWWForm sends every
		/// added field.
		/// </summary>
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
	}

	/// <summary>A GET, or a form-urlencoded POST of the form's fields.</summary>
	public class WWW : IDisposable
	{
		readonly WebClient client = new WebClient();
		volatile bool done;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			client.DownloadDataCompleted += (s, e) => Finish(e.Error, e.Error == null && !e.Cancelled ? e.Result : null);
			client.DownloadDataAsync(new Uri(url));
		}

		public WWW(string url, WWWForm form)
		{
			client.UploadValuesCompleted += (s, e) => Finish(e.Error, e.Error == null && !e.Cancelled ? e.Result : null);
			client.UploadValuesAsync(new Uri(url), "POST", form.fields);
		}

		void Finish(Exception error, byte[] result)
		{
			var response = error is WebException ? ((WebException)error).Response as HttpWebResponse : null;
			failure = response != null ? (int)response.StatusCode + " " + response.StatusDescription : error != null ? error.Message : null;
			data = result ?? new byte[0];
			done = true;
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Only 0 or 1 here; Unity reports partial download progress between the two.
		/// </summary>
		public float progress { get { return done ? 1 : 0; } }
		/// <summary>Set on a network or HTTP error once done.</summary>
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose()
		{
			if (!done) client.CancelAsync();
			client.Dispose();
		}

		public static string EscapeURL(string s, Encoding e) { return HttpUtility.UrlEncode(s, e); }
	}
}
