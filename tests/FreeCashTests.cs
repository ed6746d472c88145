/*
 * Checks the free-cash dialog in a new player's game. Open starts the game through Play, clicks
 * the menu's FreeCashButton and runs half a second of frames so that the dialog is up. Each test
 * then clicks Collect buttons by path and reads the cash, the saved times, the button states and
 * the menu's cash text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FreeCashTests {
	static GameData Open () {
		var data = Play.Start();
		Program.Click("FreeCashButton");
		Play.Run(0.5f);
		return data;
	}

	static Button Collect (string item) => Program.Find(item + "/Collect").GetComponent<Button>();

	[Fact]
	public void HourlyAndDailyCollectPaySaveTheTimeAndGreyTheButtonThenBackRefreshesTheMenu () {
		var data = Open();
		Program.Click("HourlyBonus/Collect");
		Program.Click("DailyBonus/Collect");

		// The hourly and daily bonuses together add 1,100 to the starting 1,000.
		Assert.Equal(2100, data.UserData.Cash);
		Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy HH:mm"), data.UserData.DailyRewarded);
		Assert.False(Collect("HourlyBonus").interactable || Collect("DailyBonus").interactable);
		Program.Click("FreeCashDialog/Back");
		Play.Run(0.5f);
		Assert.Null(Program.Find("FreeCashDialog"));
		Assert.Equal("2,100", Play.Text("CashText"));
	}

	[Fact]
	public void ARecentCollectShowsTheTimeLeftOnReopening () {
		var data = Play.Start();
		// Collected 35 minutes ago, the hourly bonus has 25 minutes of its hour left, and
		// collected 20.5 hours ago, the daily bonus has 3h 30 min. left.
		data.UserData.HourlyRewarded = DateTime.Now.AddMinutes(-35).ToString("dd-MM-yyyy HH:mm");
		data.UserData.DailyRewarded = DateTime.Now.AddHours(-20.5).ToString("dd-MM-yyyy HH:mm");
		Program.Click("FreeCashButton");
		Play.Run(0.5f);

		Assert.Equal(("25 min.", "3h 30 min."), (Play.Text("HourlyBonus/Collect/Text"), Play.Text("DailyBonus/Collect/Text")));
		Assert.False(Collect("HourlyBonus").interactable);
	}

	[Fact]
	public void TheVideoRewardIsCreditedOnceThenEscapeCloses () {
		var data = Open();
		Program.Click("WatchVideo/Collect");
		Play.Run(0.5f);

		Assert.Equal((1100, 0), (data.UserData.Cash, data.videoRewarded));
		Assert.True(data.rewardBasedVideo.IsLoaded());
		Input.Press(KeyCode.Escape);
		Play.Run(0.5f);
		Assert.Null(Program.Find("FreeCashDialog"));
		Assert.Equal("1,100", Play.Text("CashText"));
	}

	[Fact]
	public void AnInvitePaysPerFriendPickedAndNothingWhenCancelled () {
		var data = Open();
		// Three friend ids at 100 each take 1,000 to 1,300, and with the variable cleared the
		// invite counts as cancelled and pays nothing.
		Environment.SetEnvironmentVariable("FB_INVITE_TO", "7,8,9");
		Program.Click("InviteFB/Collect");
		Assert.Equal(1300, data.UserData.Cash);

		Environment.SetEnvironmentVariable("FB_INVITE_TO", null);
		Program.Click("InviteFB/Collect");
		Assert.Equal(1300, data.UserData.Cash);
	}

	[Fact]
	public void ASharePaysOnceAndConnectGoesToThePreloader () {
		var data = Open();
		Program.Click("ShareFB/Collect");
		// The second click adds nothing, since one share pays 500.
		Program.Click("ShareFB/Collect");
		Assert.Equal(1500, data.UserData.Cash);

		Program.Click("ConnectFB/Collect");
		Play.Run(0.05f);
		Assert.Equal("PreloaderScene", Play.Scene);
	}
}
