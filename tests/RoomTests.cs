/*
 * Walks the career room selector through the Play and Program test helpers. It checks that a room
 * card shows its cash prize, points prize, fee and picture. Clicking a room whose fee the player
 * can't pay should only give visual feedback. Clicking an affordable room should record the choice
 * and move on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests {
	[Fact]
	public void ACardShowsItsRoomAndOnlyAnAffordableRoomOpens () {
		var data = Play.Start();
		Program.Click("CareerButton");
		Play.Run(0.5f);
		// With cash at 1,000, Room1's fee of 500 is affordable.
		Assert.Equal(("1,000", "200", "500"), (Play.Text("Room1/CashPrize"), Play.Text("Room1/PointsPrize"), Play.Text("Room1/Fees/FeeText")));
		Assert.Equal("SchoolGym", Program.Find("Room1/Image").GetComponent<Image>().sprite.name);

		Program.Click("Room2");
		// The fee is red right after the click, and after the half-second shake it is back to
		// translucent black.
		Assert.Equal(Color.red, Program.Find("Room2/Fees").GetComponent<Image>().color);
		Assert.True(Shakes("Room2/Fees/FeeText"));
		Assert.Equal(new Color(0f, 0f, 0f, 0.4f), Program.Find("Room2/Fees").GetComponent<Image>().color);
		Assert.True(Shakes("RoomsManager/FreeCashButton"));
		Assert.Equal("RoomSelectorScene", Play.Scene);

		Program.Click("Room1");
		Play.Run(0.1f);
		// Room1 becomes SelectedScene 1, and cash still reads 1000 at this point.
		Assert.Equal((1, "OpponentsScene", 1000), (data.SelectedScene, Play.Scene, data.UserData.Cash));
	}

	// Runs half a second and tells whether the object's scale left one meanwhile.
	static bool Shakes (string path) {
		bool moved = false;
		for (int frame = 0; frame < 10; frame++) {
			Play.Run(0.05f);
			// With the OR, once any sampled frame is off unit scale the result stays true.
			moved |= !Program.Find(path).transform.localScale.Equals(Vector3.one);
		}
		return moved;
	}
}
