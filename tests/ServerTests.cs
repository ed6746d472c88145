/*
 * Runs menu and career flows against the game server named by GameData's serverURL. The tests
 * check that leaderboard rows come back in the server's order and that career matchmaking shows
 * the server's rival, timed and then followed by the room load. An unreachable server should fall
 * back to a guest rival, and a connected player's save should bring back the rank the profile
 * shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests {
	[Fact]
	public void LeaderboardListsTheServersUsersInItsOrder () {
		Play.Start();
		Program.Click("LeaderBoardButton");
		Play.Run(1);

		var content = Program.Find("ContentHolder").transform;
		// Each row joins the rank, name and score texts with spaces.
		var rows = Enumerable.Range(0, content.childCount).Select(i => string.Join(" ", new[] { "UserRank", "UserName", "UserScore" }.Select(name => content.GetChild(i).Find(name).GetComponent<Text>().text)));
		// Only the first five rows are compared, so the board may hold more.
		Assert.Equal(new[] { "1 Maya Ortiz 48200", "2 Theo Brandt 31750", "3 Jun Park 26900", "4 Guest User 12400", "5 Lena Novak 5300" }, rows.Take(5));
	}

	[Fact]
	public void CareerMatchmakingShowsTheRivalThatTheServerPickedThenLoadsTheRoom () {
		var data = Play.Start();
		data.UserData.UserFBID = "1001";
		Program.Click("CareerButton");
		Play.Run(1);
		Program.Click("Room0");
		Play.Run(0.05f);
		// Just after the click the rival name is still empty while the search runs.
		Assert.Equal(("OpponentsScene", ""), (Play.Scene, Play.Text("RivalName")));

		// The searching mask goes when the rival is shown, 4 to 9 s in.
		float waited = 0.05f;
		// The count starts at 0.05 s because that much already ran. If the mask never goes,
		// polling stops at 10 s and the range check fails.
		for (; Program.Find("Mask") != null && waited < 10; waited += 0.05f) {
			Play.Run(0.05f);
		}
		Assert.InRange(waited, 4, 9.25f);
		// The rival must be neither the player's own ID nor "0".
		Assert.DoesNotContain(data.RivalFBID, new[] { "1001", "0" });
		Assert.Equal(data.RivalName, Play.Text("RivalName"));
		Play.Run(2);
		Assert.Equal("StreetCourt", Play.Scene);
	}

	[Fact]
	public void AFailedRivalSearchShowsTheGuestRival () {
		var data = Play.Start();
		// Port 1 on the loopback address makes the request fail.
		data.serverURL = "http://127.0.0.1:1/";
		// The preset name shows that the failure overwrites any earlier rival.
		data.RivalName = "Old Rival";
		Program.Click("CareerButton");
		Play.Run(1);
		Program.Click("Room0");
		Play.Run(3);

		Assert.Equal(("Guest (Rival)", "Guest (Rival)"), (data.RivalName, Play.Text("RivalName")));
	}

	[Fact]
	public void AConnectedPlayersSaveBringsBackTheRankThatTheProfileShows () {
		var data = Play.Start(facebook: true);
		data.UserData.UserFBID = "900";
		data.UserData.Points = 100;
		data.SaveUserData();
		// Two seconds let the save round trip finish. The rank read below comes from it.
		Play.Run(2);
		Program.Click("ProfileButton");
		Play.Run(1);

		Assert.Equal(6, data.UserData.Rank);
		Assert.Equal("6", Play.Text("UserRank"));
	}
}
