using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game as the host does, with a fixed frame time and the console caught, against the game server
/// stand-in started here on a free port.
/// </summary>
static class Play {
	public static StringWriter Output;

	static Play () {
		// The test runner holds pool threads; replies would wait for new ones to be made.
		ThreadPool.SetMinThreads(8, 8);
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		new Thread(() => GameServer.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		// Asks until it answers, which also readies the first request.
		for (WWW ready = null; ready == null || ready.error != null; Thread.Sleep(20)) {
			for (ready = new WWW("http://127.0.0.1:" + port + "/", new byte[0], null); !ready.isDone;) {
				Thread.Sleep(10);
			}
		}
	}

	// A new player's game from PreloaderScene to the menu, with the connection and login given.
	public static GameData Start (bool online = true, bool facebook = false) {
		File.Delete("PlayerPrefs.json");
		if (GameData.instance != null) {
			UnityEngine.Object.Destroy(GameData.instance.gameObject);
		}
		if (AudioManager.instance != null) {
			UnityEngine.Object.Destroy(AudioManager.instance.gameObject);
		}
		Console.SetOut(Output = new StringWriter());
		Scenes.Register();
		SceneManager.LoadScene("PreloaderScene");
		Engine.Step(0.05f);
		Engine.Step(0.05f);
		GameData.instance.isOnline = online;
		GameData.instance.isFBConnected = facebook;
		Run(1);
		return GameData.instance;
	}

	public static void Run (float seconds) {
		for (float time = 0; time < seconds; time += 0.05f) {
			Engine.Step(0.05f);
			Thread.Sleep(10);
		}
	}

	public static string Scene => SceneManager.GetActiveScene().name;
	public static string Text (string path) => Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
