// The error paths the table code checks, through the programs: a room that cannot be joined, too few
// chips for a gift or a dealer change, and a player without friends. (An empty chat line is in the chat
// test, the unpaid purchase in the buy-chips test.)
using System;
using Xunit;

public class ErrorTests
{
	[Fact]
	public void InvitationToARoomThatIsGoneCannotBeJoined()
	{
		using Table t = new Table();
		Proc alice = t.Player("alice");
		alice.Type("push {\"roomName\":\"gone-room\",\"host\":\"bob\",\"type\":\"invite\",\"bootValue\":2,\"profilePic\":\"https://files.example/u/2/profile.jpg\"}", "pause");
		alice.WaitFor("^OnJoinedRoom: Name: ");		// alone at the table, a pause leaves and opens it again
		alice.Type("resume");
		alice.WaitFor("InviteNotification/parent/label: bob has invited you to play$");
		alice.Send("onAcceptInvitation");
		t.Server.WaitFor(@"^relay: join room gone-room for connection \d+ \(alice\) failed$");
		alice.WaitFor("NotificationDlg/msg: Could not join the room, try again!$");
		alice.WaitFor("NotificationDlg/title: Error$");
	}

	[Fact]
	public void TooFewChipsForADealerChangeOrAGift()
	{
		using Table t = new Table();
		Proc gus = t.Player("gus", guest: true, prefs: "{\"guest_money\": \"10\"}");
		gus.Send("onChangeDealer", "dealer3");
		gus.WaitFor("NoChipsDlg/msg: You do not have enough chips to change the Dealer!$");
		gus.Send("hideNoChipsDlg");
		gus.Send("onSeatSelected", "seat_front");
		gus.Send("onPresentGiftToP1");
		gus.WaitFor(@"GiftDlg/bg/header: GIFTS \(10 CHIPS\)$");
		gus.Send("onGiftSelected", "gift2");
		gus.WaitFor(@"PurchaseGiftDlg/bg/price: \$ 20$");		// every gift costs 20
		gus.Send("onPurchaseGiftForSingle");
		gus.WaitFor("NoChipsDlg/msg: You do not have enough chips to buy gifts!$");
		Assert.Empty(gus.All(@"p3/Amount: \$(?!10$)"));		// nothing was taken
		Assert.Empty(gus.All("^sprite UI Root/GameScreen/p1/gift: "));
	}

	[Fact]
	public void PlayerWithoutFriendsIsToldSo()
	{
		using Table t = new Table("[{\"auth_token\": \"tok-zed\", \"id\": \"9\", \"name\": \"Zed\", \"fb_id\": \"100009\", \"chips\": \"500\", \"level\": \"0\", \"hands_won\": \"0\", "
			+ "\"hands_played\": \"0\", \"xp\": \"0\", \"highest_chip_level\": \"500\", \"largest_pot_won\": \"0\", \"picture\": \"https://files.example/u/9/profile.jpg\", \"friends\": []}]");
		Proc zed = t.Player("zed", id: "9");
		zed.Send("getInvitableFriends");
		t.Server.WaitFor(@"^http: GET /users/me/friends.json \(Zed\) -> 200$");
		zed.WaitFor("NotificationDlg/msg: None of your friends have installed Teen Patti$");
		zed.WaitFor("NotificationDlg/title: No Friends!$");
	}
}
