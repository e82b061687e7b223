// Chat, gifts, dealer, profile, leaderboard and invitations at a table, through the programs.
// Signed-in players are users of the server's users.json (alice id 1, bob 2, ...); the start gives
// each 10000 chips.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SocialTests
{
	[Fact]
	public void ChatLinesReachTheOthersInTheSendersSeatColour()
	{
		using Table t = new Table();
		var (alice, bob) = t.Seated();
		alice.Send("onSubmitChat");			// an empty line is not sent
		alice.Send("onChat");
		alice.Type("set ChatPanel/input hello bob");
		alice.Send("onSubmitChat");
		bob.WaitFor(@"^label UI Root/GameScreen/ChatPanel/lines: \[00FF00\]hello bob\[-\]$");	// p3 is green
		bob.WaitFor("ChatIndicator: 1$");
		bob.Send("onChat");
		bob.Send("onChatTemplateSelected");
		alice.WaitFor(@"^\[FFEB04\]Good luck!\[-\]$");	// p1 is the engine's yellow; the panel's second line
		Assert.Equal("label UI Root/GameScreen/ChatPanel/lines: [00FF00]hello bob[-]", bob.All("ChatPanel/lines: ")[0]);
		Assert.Single(t.Server.All(@"rpc onGroupChat from actor 1 \(alice\)"));
	}

	[Fact]
	public void GiftsForOnePlayerAndForAll()
	{
		using Table t = new Table();
		var (alice, bob) = t.Seated();
		alice.Send("onPresentGiftToP1");
		alice.WaitFor(@"GiftDlg/bg/header: GIFTS \(\d+ CHIPS\)$");
		alice.Send("onFlowers");
		alice.Send("onGiftSelected", "gift2");
		alice.WaitFor(@"PurchaseGiftDlg/bg/price: \$ 20$");
		alice.Send("onPurchaseGiftForSingle");
		alice.WaitFor(@"p3/Amount: \$99(80|78)$");		// 20 off (and the boot, if the round began)
		bob.WaitFor("^sprite UI Root/GameScreen/p1/gift: Flower02$");
		alice.Send("onPresentGiftToP1");
		alice.Send("onGiftSelected", "gift3");
		alice.Send("onPurchaseGiftForAll");
		alice.WaitFor(@"p3/Amount: \$99(40|38)$");		// 20 for each of the two seated
		bob.Saw("^sprite UI Root/GameScreen/p3/gift: Smiley03$");
		bob.Saw("^sprite UI Root/GameScreen/p1/gift: Smiley03$");
	}

	[Fact]
	public void DealerInfoAndChange()
	{
		using Table t = new Table();
		Proc alice = t.Player("alice"), bob = t.Player("bob");
		alice.Send("onShowDealerInfo");
		alice.WaitFor("DealerInfoDlg/name: Dealer 1$");
		alice.WaitFor(@"DealerInfoDlg/desc: Dealing since 1 game\(s\)$");
		alice.Send("onShowDealerSelDlg");
		alice.Send("onChangeDealer", "dealer3");
		bob.WaitFor("Notification: alice has changed the Dealer!$");
		alice.WaitFor("XP: 70$");
		t.Server.WaitFor("^http: stats of Alice: xp=70, level=0$");
		bob.Send("onShowDealerInfo");
		bob.WaitFor("DealerInfoDlg/name: Dealer 3$");
		alice.Send("onSeatSelected", "seat_front");
		alice.WaitFor(@"p3/Amount: \$9500$");		// a change costs 500
	}

	[Fact]
	public void ProfileOfAnotherPlayerAndOneself()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		alice.Send("onSeatSelected", "seat_top_right");
		alice.WaitFor("ProfileDlg/details/name: BOB$");
		alice.WaitFor(@"ProfileDlg/details/chips_value: 9998$");
		alice.WaitFor(@"ProfileDlg/details/highestchip_value: 10000$");
		alice.Send("onHideProfileDlg");
		Assert.DoesNotContain(alice.Screen(), l => l.Contains("ProfileDlg"));
		alice.Send("onSeatSelected", "seat_front");
		alice.WaitFor("ProfileDlg/details/name: ALICE$");
	}

	[Fact]
	public void LeaderboardRanksFriendsByTheirPostedChips()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		bob.Send("onPack");					// the round's end posts both players' stats
		t.Server.Saw("^http: stats of Bob: chips=9998, ");
		t.Server.Saw("^http: stats of Alice: chips=10002, ");
		alice.Send("onShowLeaderboardDlg");
		alice.WaitFor("LeaderboardDlg/table/FriendRow\\(Clone\\)/chips: \\$8000$");
		string[] rows = alice.All("LeaderboardDlg/table/FriendRow\\(Clone\\)/(name|chips): ").Select(l => l.Substring(l.LastIndexOf(": ") + 2)).ToArray();
		Assert.Equal(new[] { "Dave", "$75000", "Erin", "$30000", "alice", "$10002", "Bob", "$9998", "Carol", "$8000" }, rows);
		alice.Send("hideLeaderboard");
		Assert.DoesNotContain(alice.Screen(), l => l.Contains("Leaderboard"));
	}

	[Fact]
	public void InviteFriendsByAppRequestAndByTheFriendList()
	{
		using Table t = new Table();
		Proc alice = t.Player("alice"), bob = t.Player("bob");
		string room = Regex.Escape(alice.All("^OnJoinedRoom: Name: ").Single().Substring(20));
		alice.Send("onShowInviteDlg");
		alice.WaitFor(@"^\[facebook\] app request: .*filters=app_users, data=\{""roomName"":""" + room + @""",""host"":""alice""");
		alice.Send("getInvitableFriends");
		alice.Send("onShowLeaderboardDlg");			// asked before the list came: each reply goes to its own
		alice.Saw("InviteDlg/table/FriendRow\\(Clone\\)/name: Erin$");		// the replies come in either order
		alice.Saw("LeaderboardDlg/table/FriendRow\\(Clone\\)/name: Erin$");
		Assert.Equal(new[] { "Bob", "Carol", "Dave", "Erin" }, alice.All("InviteDlg/table/FriendRow\\(Clone\\)/name: ").Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
		// bob is at the table: his row has no toggle, so the first toggle is carol's
		alice.Type("set InviteDlg/table/FriendRow(Clone)/Toggle true");
		alice.Send("onInviteFriends");
		t.Server.WaitFor(@"^http: invitation 1 from Alice to \[""3""\]: \{""roomName"":""" + room + @""",""host"":""alice"",""type"":""invite""");
	}

	[Fact]
	public void IncomingInvitationRejectedThenAccepted()
	{
		using Table t = new Table();
		Proc bob = t.Player("bob");
		string room = bob.All("^OnJoinedRoom: Name: ").Single().Substring(20);
		Proc alice = t.Player("alice", prefs: "{\"isPrivateTable\": 1}");
		alice.Type("push {\"roomName\":\"nowhere\",\"host\":\"carol\",\"type\":\"invite\",\"bootValue\":2,\"profilePic\":\"https://files.example/u/3/profile.jpg\"}",
			"push {\"roomName\":\"" + room + "\",\"host\":\"bob\",\"type\":\"invite\",\"bootValue\":2,\"profilePic\":\"https://files.example/u/2/profile.jpg\"}",
			"pause");
		alice.WaitFor("^OnJoinedRoom: Name: ");		// alone at the table, a pause leaves and opens it again
		alice.Type("resume");
		alice.WaitFor("InviteNotification/parent/label: carol has invited you to play$");
		alice.Send("onRejectInvitation");
		alice.WaitFor("InviteNotification/parent/label: bob has invited you to play$");
		alice.Send("onAcceptInvitation");
		t.Server.Saw("^http: stats of Alice: ");
		t.Server.Saw(@"^relay: actor \d+ \(alice\) joined room " + Regex.Escape(room) + "$");
		bob.WaitFor("^OnPhotonPlayerConnected$");
	}
}
