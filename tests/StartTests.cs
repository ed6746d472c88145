/*
 * Starts the game through Play.Start and checks the menu it lands in, the music and cash shown,
 * and the GameData singleton. Facebook login is simulated through the FB_USER_ID and FB_USER_NAME
 * environment variables. The tests check that a first connect pays a one-time bonus that is saved
 * to PlayerPrefs.json, and that a cancelled or repeated login pays nothing. An offline start
 * disables online buttons and routes online actions through the preloader back to the menu.
 * Environment variables are process-wide, so tests clear FB_USER_ID when done.
 */
using System;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests {
	[Fact]
	public void StartOpensTheMenuWithMusicAndThePlayersFigures () {
		var data = Play.Start();

		Assert.Equal("MenuScene", Play.Scene);
		// The music check reads the helper's captured log, not an audio state.
		Assert.Contains("[MusicSource] plays MenuMusic at volume 1, looping", Play.Output.ToString());
		Assert.Equal("1,000", Play.Text("CashText"));
		Assert.Same(data, GameData.instance);
	}

	[Fact]
	public void FacebookConnectFromTheMenuPaysTheFirstLoginBonusOnce () {
		Environment.SetEnvironmentVariable("FB_USER_ID", "42");
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann Baker");
		var data = Play.Start();
		Program.Click("TopPanel/FBConnect");
		Play.Run(1);
		Program.Click("FBInfoDialog/FBConnect");
		Play.Run(2);

		Assert.Equal(("MenuScene", true, "42", "Ann Baker"), (Play.Scene, data.isFBConnected, data.UserData.UserFBID, data.UserData.UserName));
		Assert.Null(Program.Find("TopPanel/FBConnect"));
		Program.Click("CollectButton");
		Play.Run(2);

		// The bonus raised the starting 1,000 to 11,000.
		Assert.Equal("11,000", Play.Text("CashText"));
		Assert.False(data.FBFirstLogin);
		// The saved file holds cash as escaped JSON text.
		Assert.Contains("Cash\\u0022:11000", File.ReadAllText("PlayerPrefs.json"));
		Environment.SetEnvironmentVariable("FB_USER_ID", null);
	}

	[Fact]
	public void ACancelledOrARepeatedLoginOffersNoBonus () {
		var data = Play.Start();
		// Reloading the preloader with this command starts a login. With FB_USER_ID unset, it acts
		// as a cancel.
		data.OutsideCommand = "FBCONNECT";
		SceneManager.LoadScene("PreloaderScene");
		Play.Run(1);
		Assert.Equal(("MenuScene", false), (Play.Scene, data.isFBConnected));

		Environment.SetEnvironmentVariable("FB_USER_ID", "42");
		// The stored ID already matches the login ID, so this isn't a first login.
		data.UserData.UserFBID = "42";
		data.OutsideCommand = "FBCONNECT";
		SceneManager.LoadScene("PreloaderScene");
		Play.Run(2);
		Assert.Equal(("MenuScene", true, false), (Play.Scene, data.isFBConnected, data.FBFirstLogin));
		Assert.Null(Program.Find("CollectDialog"));
		Environment.SetEnvironmentVariable("FB_USER_ID", null);
	}

	[Fact]
	public void AnOnlineActionOfflineSaysSoInThePreloaderAndReturnsToTheMenu () {
		var data = Play.Start(online: false);
		Assert.False(Program.Find("CareerButton").GetComponent<Button>().interactable);

		MenuManager.instance.ShowProfile();
		Play.Run(0.5f);
		// The preloader clears OutsideCommand while it shows the status.
		Assert.Equal(("PreloaderScene", "No internet connection", null), (Play.Scene, Play.Text("StatusText"), data.OutsideCommand));

		Play.Run(2);
		Assert.Equal("MenuScene", Play.Scene);
	}
}
