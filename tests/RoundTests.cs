// The round at a two-player table, through the programs: deal, betting, see, pack, show, time-out,
// a player leaving, the master pausing mid-game or between rounds. alice (front seat p3, master)
// and bob (top right p1) are seated; bob has the first turn.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RoundTests
{
	public static string Face(string code)
	{
		string rank = code.Substring(0, code.Length - 1);
		string suit = new[] { "club", "diamond", "heart", "spade" }["CDHS".IndexOf(code[code.Length - 1])];
		return suit + "_" + (rank == "J" ? "jack" : rank == "Q" ? "queen" : rank == "K" ? "king" : rank == "A" ? "ace" : rank);
	}

	[Fact]
	public void RoundStartsAndDeals()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		foreach (var (p, seat) in new[] { (alice, "p3"), (bob, "p1") }) {
			Assert.NotEmpty(p.All(@"Notification: Game starts in 1$"));
			Assert.NotEmpty(p.All(@"Notification: Collecting Boot Amount of \$2$"));
			Assert.NotEmpty(p.All(@"BetDisplay/parent/Amount: 4$"));
			Assert.NotEmpty(p.All(seat + @"/Amount: \$9998$"));
		}
		// one deal for both: three cards each, six different cards, each player's own three
		string deal = alice.All(@"^\*\*CARDS:\*\*").Single();
		Assert.Equal(deal, bob.All(@"^\*\*CARDS:\*\*").Single());
		string[] parts = deal.Substring(10).TrimEnd('+').Split('+');
		Assert.Equal(6, parts.Select(x => x.Split(':')[1]).Distinct().Count());
		foreach (var (p, seat) in new[] { (alice, "p3"), (bob, "p1") }) {
			string mine = string.Concat(parts.Where(x => x.StartsWith(seat + ":")).Select(x => x.Split(':')[1] + ":"));
			Assert.Equal("My Cards: " + mine, p.All("^My Cards: ").Single());
		}
		Assert.Empty(alice.All("^onMyturn"));
	}

	[Fact]
	public void BlindAndChaalWithRaiseAndLower()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		bob.Send("onIncrementBet");
		bob.WaitFor(@"Controls/Amount/Label: \$4$");
		bob.Send("onDecrementBet");
		bob.WaitFor(@"Controls/Amount/Label: \$2$");
		bob.Send("onIncrementBet");
		bob.WaitFor(@"Controls/Amount/Label: \$4$");
		bob.Send("onBlindChal");
		alice.WaitFor(@"p1/Amount: BLIND$");
		alice.WaitFor(@"BetDisplay/parent/Amount: 8$");
		alice.WaitFor("^onMyturn, activePlayers: 2");
		alice.WaitFor(@"Controls/Amount/Label: \$4$");	// bob's raise is the blind stake now
		alice.Send("onBlindChal");
		bob.WaitFor(@"p3/Amount_other: BLIND$");		// another player at the front seat
		bob.WaitFor(@"BetDisplay/parent/Amount: 12$");
		bob.WaitFor("^onMyturn, activePlayers: 2");
		bob.Send("onSee");
		bob.Send("onBlindChal");
		alice.WaitFor(@"p1/Amount: CHAAL$");
		alice.WaitFor(@"BetDisplay/parent/Amount: 20$");	// seen: twice the blind stake
	}

	[Fact]
	public void SeeCards()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		string[] mine = bob.All("^My Cards: ").Single().Substring(10).TrimEnd(':').Split(':');
		bob.Send("onSee");
		alice.WaitFor(@"p1/Amount: CARD SEEN$");
		bob.WaitFor(@"Controls/Blind/Label: CHAAL$");
		bob.WaitFor(@"Controls/Amount/Label: \$4$");
		string[] faces = bob.All(@"^sprite UI Root/GameScreen/p1/Cards/card\d/(\w+): \1$").Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
		Assert.Equal(mine.Select(Face).OrderBy(x => x), faces.OrderBy(x => x));
		Assert.Empty(alice.All(@"^sprite UI Root/GameScreen/p1/Cards/card\d/(\w+): \1$"));
	}

	[Fact]
	public void PackHandsThePotToTheOther()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		bob.Send("onPack");
		alice.WaitFor(@"p1/Amount: PACKED$");
		alice.WaitFor(@"Notification:  Winner: alice$");
		bob.WaitFor(@"Notification:  Winner: alice$");
		t.Server.WaitFor(@"^http: stats of Alice: chips=10002, .*hands_won=1, hands_played=1");
	}

	[Fact]
	public void ShowNamesOneWinnerWhoTakesThePot()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		bob.Send("onBlindChal");
		alice.WaitFor("^onMyturn, activePlayers: 2");
		alice.Send("onIncrementBet");
		alice.WaitFor(@"Controls/Amount/Label: \$4$");
		alice.Send("onShowGame");
		alice.WaitFor(@"p3/Amount: \$9994$");			// the raised show is paid once
		bob.WaitFor(@"Notification: Show by alice$");
		Match m = alice.WaitMatch(@"Notification:  Winner: (\w+) Type: (HighCard|Pair|Sequence|Pure Sequence|Same Color|Trail)$");
		bob.WaitFor(Regex.Escape(m.Value) + "$");
		bool aliceWon = m.Groups[1].Value == "alice";
		// boot 2 each, bob's blind 2 and alice's raised show 4: the pot of 10 goes to the winner
		t.Server.Saw(@"^http: stats of " + (aliceWon ? "Alice: chips=10004" : "Bob: chips=10006") + ", .*hands_won=1, hands_played=1, .*largest_pot_won=10");
		Assert.Matches((aliceWon ? "chips=9996" : "chips=9994") + ", .*hands_won=0, hands_played=1", t.Server.Saw(@"^http: stats of " + (aliceWon ? "Bob" : "Alice") + ": "));
	}

	[Fact]
	public void PlayerLeavingMidGameLeavesTheWinToTheOther()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		bob.Send("onBlindChal");
		alice.WaitFor("^onMyturn, activePlayers: 2");
		bob.Type("quit");
		Assert.True(bob.Exited(20));
		alice.WaitFor("^OnPhotonPlayerDisConnected bob$");
		alice.WaitFor(@"Notification:  Winner: alice$");
		t.Server.WaitFor(@"^http: stats of Alice: chips=10004, .*hands_won=1");	// boot 2 back, bob's 2 + 2 won
	}

	[Fact]
	public void MasterPausingMidGameOrBetweenRoundsHandsTheTableOver()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		alice.Type("pause");
		t.Server.WaitFor(@"actor 1 \(alice\) made actor 2 \(bob\) master");
		bob.WaitFor("^OnMasterClientSwitched, master: 2$");
		bob.WaitFor(@"Notification: alice has paused the game$");
		alice.Type("resume");
		alice.WaitFor("^GAME PAUSED: False");
		bob.Send("onBlindChal");
		t.Server.WaitFor(@"rpc onSetTurn from actor 2 \(bob\)");	// the new master passes the turn
		alice.WaitFor("^onMyturn, activePlayers: 2");
		// between rounds: the paused master's countdown ends with it, the new master deals the next round
		alice.Send("onPack");
		bob.WaitFor(@"Notification: New Game starts in 3$");
		bob.Type("pause");
		t.Server.WaitFor(@"actor 2 \(bob\) made actor 1 \(alice\) master");
		t.Server.WaitFor(@"rpc onDealCard from actor 1 \(alice\) to actor 2", 20);
		bob.WaitFor("^My Cards: ");
		// alice holds the table a second time: bob's seat is free once he leaves
		bob.Type("quit");
		alice.WaitFor("^OnPhotonPlayerDisConnected bob$");
		t.Player("carol").Send("onSeatSelected", "seat_top_right");
		alice.WaitFor("^playerSeated: carol p1$");
	}
}

// apart from the other round tests, so its half-minute wait runs beside them
public class TurnTimeOutTests
{
	[Fact]
	public void TurnTimesOutAfterThirtySeconds()
	{
		using Table t = new Table();
		var (alice, bob) = t.Dealt();
		DateTime turn = DateTime.UtcNow;
		alice.WaitFor(@"p1/Amount: TIMED OUT$", 45);	// bob's timer or the master's, whichever runs out first
		Assert.InRange((DateTime.UtcNow - turn).TotalSeconds, 25, 40);
		alice.WaitFor(@"Notification:  Winner: alice$");
		bob.WaitFor(@"Notification:  Winner: alice$");
	}
}
