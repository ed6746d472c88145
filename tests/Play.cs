using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Runs the game as the host does, with a fixed frame time and the console caught.</summary>
static class Play {
	public static StringWriter Output;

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
			Thread.Sleep(1);
		}
	}

	public static string Scene => SceneManager.GetActiveScene().name;
	public static string Text (string path) => Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
