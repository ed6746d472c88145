/*
 * Checks the profile dialog opened from the menu: the stats block, the user name, and either the
 * rank or the connect button, with and without a Facebook login given to Play.Start.
 */
using Xunit;

public class ProfileTests {
	[Fact]
	public void TheProfileShowsTheStatsAndTheConnectButtonWhenNotConnected () {
		var data = Play.Start();
		data.UserData.Points = 250;
		data.UserData.Winings = 1;
		data.UserData.Played = 3;
		data.UserData.RaceRecord = 40;
		Program.Click("ProfileButton");
		Play.Run(0.5f);

		// The stats are joined by blank lines, and 1 win in 3 games played gives 33.33%.
		Assert.Equal("250\r\n\r\n1000\r\n\r\n1\r\n\r\n3\r\n\r\n33.33%\r\n\r\n40", Play.Text("ProfileStats"));
		Assert.Equal("Guest", Play.Text("ProfileDialog/UserName"));
		Assert.NotNull(Program.Find("ProfileDialog/FBConnect"));
		Assert.Null(Program.Find("UserRank"));
	}

	[Fact]
	public void AWinRateOfZeroShowsAsZeroPercent () {
		var data = Play.Start();
		data.UserData.Played = 4;
		Program.Click("ProfileButton");
		Play.Run(0.5f);

		// 0 wins in 4 games played gives 0%.
		Assert.Contains("\r\n\r\n0%\r\n\r\n", Play.Text("ProfileStats"));
	}

	[Fact]
	public void AConnectedProfileShowsAnOutOfRangeRankAsTopThousandThenBackCloses () {
		var data = Play.Start(facebook: true);
		data.UserData.Rank = 1500;
		Program.Click("ProfileButton");
		Play.Run(0.5f);

		// A rank of 1500 is shown as 999+.
		Assert.Equal("999+", Play.Text("UserRank"));
		Assert.Null(Program.Find("ProfileDialog/FBConnect"));
		Program.Click("ProfileDialog/Back");
		Play.Run(0.5f);
		Assert.Null(Program.Find("ProfileDialog"));
		Assert.NotNull(Program.Find("ObjectCamera"));
	}
}
