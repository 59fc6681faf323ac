// Stand-in for the game's PHP server: download.php, time.php, time_format.php, local_to_server.php,
// server_to_local.php and Img/icon.png, matched by the request path's ending (requests arrive through http_proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		/// <summary>Chips per uid, as local_to_server.php last stored them.</summary>
		public readonly Dictionary<string, int> chips = new Dictionary<string, int>();
		public readonly string dataPath;
		public int port;
		HttpListener listener;

		public Server(string dataPath = null)
		{
			this.dataPath = dataPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
		}

		public void Start(int port)
		{
			this.port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + port + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			if (listener != null) listener.Close();
		}

		/// <summary>A TCP port free on this machine now.</summary>
		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				try
				{
					try { Handle(c); } catch (Exception e) { Console.WriteLine(e); c.Response.StatusCode = 500; }
					c.Response.Close();
				}
				catch (Exception) { }
			}
		}

		void Handle(HttpListenerContext c)
		{
			string path = c.Request.Url.AbsolutePath;
			var form = new Dictionary<string, string>();
			string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
			foreach (string pair in body.Split('&'))
			{
				string[] kv = pair.Split(new[] { '=' }, 2);
				if (kv.Length == 2) form[Unescape(kv[0])] = Unescape(kv[1]);
			}
			Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url + " " + body);

			if (path.EndsWith("/download.php"))
			{
				string file = Path.Combine(dataPath, form["datatype"] == "conf" ? "conf.txt" : form["filename"]);
				if (File.Exists(file)) Send(c, File.ReadAllBytes(file), form["datatype"] == "conf" || form["datatype"] == "txt" ? "text/plain; charset=utf-8" : "application/octet-stream");
				else c.Response.StatusCode = 404;
			}
			else if (path.EndsWith("/time.php")) Send(c, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
			else if (path.EndsWith("/time_format.php")) Send(c, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
			else if (path.EndsWith("/local_to_server.php"))
			{
				lock (chips) chips[form["uid"]] = int.Parse(form["chip"]);
				Send(c, "OK");
			}
			else if (path.EndsWith("/server_to_local.php"))
			{
				int n;
				lock (chips) chips.TryGetValue(form["uid"], out n);
				Send(c, n.ToString());
			}
			else if (path.EndsWith("/Img/icon.png")) Send(c, File.ReadAllBytes(Path.Combine(dataPath, "Img", "icon.png")), "image/png");
			else c.Response.StatusCode = 404;
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static void Send(HttpListenerContext c, string text)
		{
			Send(c, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
		}

		static void Send(HttpListenerContext c, byte[] bytes, string type)
		{
			c.Response.ContentType = type;
			c.Response.ContentLength64 = bytes.Length;
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>Serves on the port in args[0] (8089 if none) until the process is killed.</summary>
		public static void Main(string[] args)
		{
			var server = new Server();
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 8089);
			Console.WriteLine("GameServer on port " + server.port + ", data " + server.dataPath);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
