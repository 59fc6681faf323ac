using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>A fresh engine, game state, data folder and server stand-in for each test; the scene is the start's own.</summary>
public class Scene : IDisposable
{
	public readonly GameServer.Server server = new GameServer.Server();
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public Game game;

	public Scene(bool serverUp = true)
	{
		Host.Reset();
		foreach (var t in typeof(ServerManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				f.SetValue(null, null);
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		int port = GameServer.Server.FreePort();
		if (serverUp) server.Start(port);
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
	}

	/// <summary>Builds the start's scene and runs until the start-up is done.</summary>
	public Scene Start()
	{
		game = Game.Build();
		Run(() => ServerManager.instance.isServerInited && File.Exists(Path.Combine(data, "icon.png")));
		return this;
	}

	/// <summary>Runs frames until the condition holds; false after ten real seconds.</summary>
	public static bool Run(Func<bool> until, float seconds = 10)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!until())
		{
			if (DateTime.Now > end) return false;
			Host.Frame();
			Thread.Sleep(1);
		}
		return true;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Host.Frame();
	}

	public void Dispose()
	{
		server.Stop();
		Host.Reset();
	}
}
