// Three players: alice front (p3, seat position 3), bob top right (p1, 5), carol lower left (p4, 2).
// Turns go down the seat positions and wrap: carol first (after alice, the first dealt), then bob,
// then alice. A player's previous one is the one before in that order (alice's is bob).
using System;
using Xunit;

public class ThreeTests
{
	static (Proc alice, Proc bob, Proc carol) Three(Table t)
	{
		Proc alice = t.Player("alice"), bob = t.Player("bob"), carol = t.Player("carol");
		alice.Send("onSeatSelected", "seat_front");
		alice.WaitFor("^playerSeated: alice p3");
		bob.Send("onSeatSelected", "seat_top_right");
		alice.WaitFor("^playerSeated: bob p1");
		carol.Send("onSeatSelected", "seat_lower_left");
		carol.WaitFor("^onMyturn, activePlayers: 3", 40);
		return (alice, bob, carol);
	}

	[Fact]
	public void TurnsFollowTheSeatsWrapAroundAndSkipPackedPlayers()
	{
		using Table t = new Table();
		var (alice, bob, carol) = Three(t);
		carol.Send("onBlindChal");
		bob.WaitFor("^onMyturn, activePlayers: 3");		// from the lowest seat round to the highest
		bob.Send("onPack");
		alice.WaitFor("^onMyturn, activePlayers: 2");
		alice.Send("onBlindChal");
		carol.WaitFor("^onMyturn, activePlayers: 2");
		carol.Send("onBlindChal");
		alice.WaitFor("^onMyturn, activePlayers: 2");	// bob, packed, is skipped
		Assert.Single(bob.All("^onMyturn"));
	}

	[Fact]
	public void SideShowAskedOfThePreviousPlayerRejectedThenAccepted()
	{
		using Table t = new Table();
		var (alice, bob, carol) = Three(t);
		carol.Send("onBlindChal");
		bob.WaitFor("^onMyturn, activePlayers: 3");
		bob.Send("onSee");
		bob.Send("onBlindChal");
		alice.WaitFor("^onMyturn, activePlayers: 3");
		alice.Send("onSee");
		alice.Send("onSideShow");
		bob.WaitFor("SideShowDlg/Message: alice asks you for a side show$");
		carol.WaitFor("Notification: alice asked bob for a side show$");
		bob.Send("onSideShowReject");
		alice.WaitFor("SideShowRejectDlg/Message: bob has denied your side show request!$");
		carol.WaitFor("^onMyturn, activePlayers: 3");		// a rejected side show ends the turn
		carol.Send("onBlindChal");
		bob.WaitFor("^onMyturn, activePlayers: 3");
		bob.Send("onBlindChal");
		alice.WaitFor(@"^\*+EnableSideShow\*+$");
		alice.Send("onSideShow");
		t.Server.WaitFor(@"rpc onRequestSideShow from actor 1 \(alice\)");
		t.Server.WaitFor(@"rpc onRequestSideShow from actor 1 \(alice\)");
		bob.Send("onSideShowAccept");
		string bobs = bob.WaitMatch("Notification: You (Win|Lost) in Side Show$").Groups[1].Value;
		alice.WaitFor("Notification: You " + (bobs == "Win" ? "Lost" : "Win") + " in Side Show$");
		carol.WaitFor((bobs == "Win" ? "p3/Amount_other" : "p1/Amount") + ": PACKED$");	// the loser packs
		carol.WaitFor("^onMyturn, activePlayers: 2");
	}
}
