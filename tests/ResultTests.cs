/*
 * Checks the game-over scene. Finish starts a game, puts the mode, room 1 and both scores on
 * GameData, loads GameOverScene and runs a tenth of a second of frames. The tests then read the
 * user data, the saved PlayerPrefs, the award text and the scene that each button leads to.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ResultTests {
	static GameData Finish (GameData.GameModes mode, int playerScore, int rivalScore) {
		var data = Play.Start();
		data.GameMode = mode;
		data.SelectedScene = 1;
		data.PlayerScore = playerScore;
		data.RivalScore = rivalScore;
		SceneManager.LoadScene("GameOverScene");
		Play.Run(0.1f);
		return data;
	}

	// Room 1 pays 1,000 cash and 200 points for a 500 fee; the player starts with 1,000 cash.
	[Theory]
	[InlineData(GameData.GameModes.Career, 30, 20, 2000, 200, 1, 1, 30)]
	[InlineData(GameData.GameModes.Career, 20, 20, 500, 0, 0, 1, 20)]
	[InlineData(GameData.GameModes.Race, 30, 20, 2000, 0, 1, 1, 30)]
	[InlineData(GameData.GameModes.Race, 10, 20, 1000, 0, 0, 0, 0)]
	public void TheOutcomeIsAppliedToTheUserDataAndSaved (GameData.GameModes mode, int playerScore, int rivalScore, int cash, int points, int wins, int played, int record) {
		var data = Finish(mode, playerScore, rivalScore);

		var user = data.UserData;
		// A career win adds the 1,000 prize to the starting 1,000, a career draw leaves 1,000 less
		// the 500 fee, and a lost race changes nothing.
		Assert.Equal((cash, points, wins, played, record), (user.Cash, user.Points, user.Winings, user.Played, user.RaceRecord));
		Assert.Equal(cash, JsonUtility.FromJson<GameData.PlayerData>(PlayerPrefs.GetString("UserData", "{}")).Cash);
	}

	[Fact]
	public void TheCountdownEndsWithTheButtonsAndTheyGoWhereTheModeSays () {
		var data = Finish(GameData.GameModes.Career, 30, 20);
		// Before the countdown ends, Awards shows the room's cash and points prizes.
		Assert.Equal("1000\n\r200", Play.Text("Awards"));
		Play.Run(5);

		Assert.Null(Program.Find("Awards"));
		Assert.NotNull(Program.Find("AwardsPanel/Buttons"));
		Assert.Contains("[ad] interstitial shown", Play.Output.ToString());
		data.RivalName = "Maya Ortiz";
		Program.Click("PlayAgain");
		Play.Run(0.1f);
		// Both buttons replace the rival name set just before the click, and Menu also clears the
		// player's score.
		Assert.Equal(("RoomSelectorScene", "Guest (Rival)"), (Play.Scene, data.RivalName));

		SceneManager.LoadScene("GameOverScene");
		Play.Run(5);
		data.RivalName = "Maya Ortiz";
		data.PlayerScore = 30;
		Program.Click("Menu");
		Play.Run(0.1f);
		Assert.Equal(("MenuScene", "Guest (Rival)", 0), (Play.Scene, data.RivalName, data.PlayerScore));
	}
}
