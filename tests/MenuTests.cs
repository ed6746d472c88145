/*
 * Checks the main menu of a new player's game started by Play: the ball picker, the three play
 * buttons, and the Settings and Shop buttons. Each test drives the menu with Program.Click and
 * reads back GameData fields, the active scene and objects found by path.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
	[Fact]
	public void ChangeBallStepsThroughTheOpenBallsAndWrapsAtBothEnds () {
		var data = Play.Start();
		Assert.Null(Program.Find("ChangeBallPanel"));
		data.UserData.OpenBalls = "0,2";
		data.UserData.Cash = 2500;
		// Setting UpdateGui and running a few frames is what brings the new cash into CashText.
		data.UpdateGui = true;
		Play.Run(0.1f);
		Assert.Equal("2,500", Play.Text("CashText"));

		// With balls 0 and 2 open, Next steps from 0 to 2 and then wraps to 0, and Previous from 0
		// wraps back to 2.
		Program.Click("NextBall");
		Assert.Equal(2, data.UserData.UserBall);
		Assert.Equal("Ball2", Program.Find("GuiBall").GetComponent<Renderer>().materials[0].GetTexture("_MainTex").name);
		Program.Click("NextBall");
		Assert.Equal(0, data.UserData.UserBall);
		Program.Click("PreviousBall");
		Assert.Equal(2, data.UserData.UserBall);
	}

	[Theory]
	[InlineData("PracticeButton", GameData.GameModes.Offline, 0, "StreetCourt")]
	[InlineData("OneToOneButton", GameData.GameModes.Race, 1, "OpponentsScene")]
	[InlineData("CareerButton", GameData.GameModes.Career, 0, "RoomSelectorScene")]
	public void EachPlayButtonSetsItsModeAndSceneAndLoadsWhatItLoads (string button, GameData.GameModes mode, int scene, string loaded) {
		var data = Play.Start();
		Program.Click(button);
		Play.Run(0.1f);

		Assert.Equal((mode, scene, loaded), (data.GameMode, data.SelectedScene, Play.Scene));
	}

	[Fact]
	public void SettingsAndShopOpenTheirDialogsOverTheMenu () {
		Play.Start();
		Program.Click("SettingsButton");
		Program.Click("ShopButton");

		Assert.NotNull(Program.Find("MainCanvas/SettingsDialog"));
		Assert.NotNull(Program.Find("MainCanvas/ShopDialog"));
		Assert.Null(Program.Find("ObjectCamera"));
	}
}
