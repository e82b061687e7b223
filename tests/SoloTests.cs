// Jobs one player does at the table (or with a second one only watching), the network test scene and
// the example program, through the programs.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test opens its own Table in a using block, so Dispose runs when the test ends, even if an
/// assertion throws first.
/// </summary>
public class SoloTests
{
	[Fact]
	public void OpenTableCreatesOneWhenNoneIsOpenJoinsRandomlyAndPrivateStaysHidden()
	{
		using Table t = new Table();
		t.Player("alice");
		// The visible room's name is read from the server log and escaped, because it is spliced
		// into later patterns; bob's join below must name this same room.
		string room = Regex.Escape(t.Server.WaitMatch(@"^relay: room (\S+) created \(visible, max 5\)$").Groups[1].Value);
		t.Server.WaitFor(@"^relay: actor 1 \(alice\) joined room " + room + " as master$");
		Proc carol = t.Player("carol", prefs: "{\"isPrivateTable\": 1}");
		// carol's private-table pref makes a second, invisible room, whose name is a 3 followed by
		// three or four digits; Single also fails if carol logged more than one join.
		string hidden = t.Server.WaitMatch(@"^relay: room (3\d{3,4}) created \(invisible, max 5\)$").Groups[1].Value;
		Assert.Equal("OnJoinedRoom: Name: " + hidden, carol.All("^OnJoinedRoom: Name: ").Single());
		// bob has no private pref, so his random join must land in alice's visible room and not in
		// carol's hidden one.
		t.Player("bob");
		t.Server.WaitFor(@"^relay: actor \d+ \(bob\) joined room " + room + "$");
	}

	[Fact]
	public void TakeASeatThatIsFree()
	{
		using Table t = new Table();
		Proc alice = t.Player("alice");
		alice.Send("onSeatSelected", "seat_front");
		alice.WaitFor("p3/Status: alice$");
		Assert.NotEmpty(alice.All(@"p3/Amount: \$10000$"));
		t.Player("carol").Type("quit");				// one who only watched leaves: alice waits alone
		alice.WaitFor("Notification: Waiting...$");
		Proc bob = t.Player("bob");
		bob.WaitFor("p3/Status: alice$");			// seated before bob came
		bob.WaitFor(@"p3/Amount_other: \$10000$");
		bob.Send("onSeatSelected", "seat_front");		// taken: refused, so bob may pick again
		// The refusal is seen as an rpc from alice, actor 1, who is already seated at the front.
		t.Server.WaitFor(@"rpc responseToSeatRequest from actor 1 \(alice\)");
		bob.Send("onSeatSelected", "seat_top_right");
		alice.WaitFor("^playerSeated: bob p1$");
		// The refused first pick must not have seated bob at p3 as well as p1.
		Assert.Empty(bob.All("^playerSeated: bob p3"));
		alice.WaitFor("Notification: Game starts in 3$");	// two seated start the countdown
	}

	[Fact]
	public void FreeChipsSpinnerAddsChips()
	{
		using Table t = new Table();
		Proc gus = t.Player("gus", guest: true);
		gus.Send("onSeatSelected", "seat_front");
		gus.WaitFor(@"p3/Amount: \$10000$");
		gus.Send("onChipsKart");
		gus.Type("send FreeChips/Spinner/wheel/wheel onSpin");
		int chips = int.Parse(gus.WaitMatch(@"p3/Amount: \$(\d+)$").Groups[1].Value);
		// The spin adds between 500 and 10000 to the starting 10000; for example, a read of $10500
		// passes, and an unchanged $10000 fails.
		Assert.InRange(chips, 10000 + 500, 10000 + 10000);
	}

	[Fact]
	public void BuyChipsUnpaidSaysSorryAndTheRemoveAdsCheckShowsAds()
	{
		using Table t = new Table();
		Proc gus = t.Player("gus", guest: true);
		string[] start = gus.Lines;
		Assert.Contains("[billing] is remove.ads purchased: false", start);
		Assert.Contains(start, l => l.StartsWith("[ads] init ads"));
		gus.Send("onBuyChips", "chips_10k");
		gus.WaitFor(@"^\[billing\] purchase chips_10k: not paid$");
		gus.WaitFor("IAPResultDlg/title: Sorry!$");
		gus.WaitFor("IAPResultDlg/msg: Unable to purchase chips, try again later.$");
		gus.Send("onSeatSelected", "seat_front");
		// After the failed purchase, the seat still shows the starting 10000, so no chips were
		// credited.
		gus.WaitFor(@"p3/Amount: \$10000$");
	}

	[Fact]
	public void SettingsHelpSoundAndTableRules()
	{
		using Table t = new Table();
		Proc gus = t.Player("gus", guest: true);
		gus.Send("onSettings");
		gus.Type("set Settings/SoundToggle false");
		gus.Send("onToggleSound");
		gus.WaitFor("^Sound: False$");
		Assert.Contains("\"isSfxEnabled\": 0", t.Prefs("gus", until: "\"isSfxEnabled\": 0"));	// saved after that line
		gus.Send("onHelp");				// help closes the settings panel: its toggle is gone
		gus.Type("set Settings/SoundToggle true");
		// The set fails with an error naming the control, which shows that help closed the
		// settings panel.
		gus.WaitFor("^error: no UIInput or UIToggle in: set Settings/SoundToggle true$");
		gus.Send("onHideHelp");
		gus.Send("onShowTableRules");
		string[] screen = gus.Screen();
		foreach (string rule in new[] { "boot_value: 2", "potlimit_value: 4096", "maxbet_value: 256", "type_value: Limit, Normal" })
			Assert.Contains("UI Root/GameScreen/RulesDlg/" + rule, screen);
		string[] lines = gus.Lines;
		// Only lines after "Sound: False" are checked; any "[sound]" line there would mean a sound
		// played after muting.
		Assert.DoesNotContain(lines.SkipWhile(l => l != "Sound: False"), l => l.StartsWith("[sound]"));	// silent now
		gus.Send("hideTableRulesDlg");
		Assert.DoesNotContain(gus.Screen(), l => l.Contains("RulesDlg"));
	}

	[Fact]
	public void BackKeyAndQuitSaveGuestPrefsOrPostStats()
	{
		using Table t = new Table();
		Proc gus = t.Player("gus", guest: true), bob = t.Player("bob");
		// The 500-chip cost of this change is what later shows in the saved guest_money of 9500.
		gus.Send("onChangeDealer", "dealer2");		// 500 chips
		// The guest and the signed-in player leave the same way, with Escape and then the yes
		// button, and each must exit within 20 seconds; the guest's result lands in prefs, and
		// bob's in the posted stats.
		foreach (Proc p in new[] { gus, bob }) {
			p.Type("key Escape");
			p.WaitFor("^onBackPressed");
			p.Send("onQuitGameYES");
			p.WaitFor("^level PostLoginScene is not in this program$");
			Assert.True(p.Exited(20));
		}
		string prefs = t.Prefs("gus");
		Assert.Contains("\"guest_money\": \"9500\"", prefs);
		Assert.Contains("\"isFromGameScene\": 1", prefs);
		// bob did nothing at the table, so his posted stats are the start values.
		t.Server.WaitFor("^http: stats of Bob: chips=10000, level=0, hands_won=0, hands_played=0, xp=0, ");
	}

	[Fact]
	public void LevelUpAtAThousandXP()
	{
		using Table t = new Table();
		// Starting at 950 XP, the change's 70 XP gives 1020, which crosses 1000; getLevelGained
		// maps 1000 to level 1.
		Proc gus = t.Player("gus", guest: true, prefs: "{\"xp\": 950}");
		gus.Send("onChangeDealer", "dealer3");		// +70 XP
		gus.WaitFor("LevelUpDlg/level_value: Level 1$");
		gus.WaitFor("XP: 1020$");
		gus.WaitFor("Level: 1$");
		Assert.Contains("[sound] bonus", gus.Lines);
		string prefs = t.Prefs("gus");
		Assert.Contains("\"xp\": 1020", prefs);
		Assert.Contains("\"guest_levels\": 1", prefs);
	}

	[Fact]
	public void NetworkTestSceneShowsTheJoiningPlayersPicture()
	{
		using Table t = new Table();
		// initPhoton is sent to one player at a time, with a server wait in between, so ann joins
		// first as actor 1 and master, and ben joins as actor 2.
		Proc ann = t.Player("ann", guest: true, scene: "NWTest"), ben = t.Player("ben", guest: true, scene: "NWTest");
		ann.Type("send NWTest initPhoton");
		t.Server.WaitFor(@"^relay: actor 1 \(\w+\) joined room PlayRoom1 as master$");
		ben.Type("send NWTest initPhoton");
		t.Server.WaitFor(@"^relay: actor 2 \(\w+\) joined room PlayRoom1$");
		ann.WaitFor(@"^\[render\] PlaceHolder1 texture profile_1$");
		ben.Type("key Escape");
		ben.WaitFor("^level TitleScene is not in this program$");
		// ben's Escape asks for a scene this program lacks; ann then sees him disconnect under the
		// name Player2.
		ann.WaitFor("^OnPhotonPlayerDisconnected: Player2$");
		ann.Type("key Escape");
		Assert.True(ann.Exited(20));
	}

	[Fact]
	public void ExampleProgramRunsTheComponentsNoSceneHolds()
	{
		using Proc ex = new Proc(null, "examples", "Examples.dll", "");
		// The exit is awaited first, so every line checked below comes from a run that has already
		// ended.
		Assert.True(ex.Exited(60));
		ex.WaitFor("^initialize: 52 cards in the deck; 52 sprite lines");
		ex.WaitFor(@"^ChangeCardBackTheme -> CurrentCardBackTheme back_02; \w+=\w+ \w+=back_02 \w+=back_02$");
		ex.WaitFor(@"^ChangeBackGroundTheme -> CurrentBackGroundTheme (\w+); GetBackGroundTheme finds \1 among 5$");
		ex.WaitFor(@"^ChangeTheme over the deck -> .*; cards showing back_02: 52/52$");
		ex.WaitFor("^label DailyBonus/Dialog/chips_value: 500 Chips$");
		ex.WaitFor(@"^hide\(\): dialog active False$");
		// The backreference requires the returned card to be the one asked for, and a second
		// request for it must give null.
		ex.WaitFor(@"^GetCardWithName\((\w+)\) -> \1; 50 left; asked again -> null$");
		ex.WaitFor(@"^changeCardBG\(back_05\) -> CardBack of \w+: back_05; cards with it: 45/45$");
		// The drag moves by (100, 100), and the box must end at (200, 150, 0).
		ex.WaitFor(@"^box after the drag from \(110, 55\) to \(210, 155\): \(200\.0, 150\.0, 0\.0\)$");
		// The same bounds check is logged twice, true and then false, and both lines are required.
		ex.WaitFor(@"inside PlayerCollider \(the bounds check Drop makes\) True$");
		ex.WaitFor(@"inside PlayerCollider \(the bounds check Drop makes\) False$");
		ex.WaitFor("^copy's label after the pass and a frame: 'Asha - 2500 chips' ");
		ex.WaitFor("^copy's label once its view is this client's: 'Asha - 2500 chips'$");
		ex.WaitFor("^copy's texture after the pass and a frame: avatar_1001$");
	}
}
