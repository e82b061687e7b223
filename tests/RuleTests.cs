// The rules the jobs rest on, in process: hand ranking and high-card ties, betting limits, card codes
// and levels. They make engine objects, so they run alone, outside the parallel program tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

[Collection("engine")]
public class RuleTests
{
	// "AS:10H:2C" as card objects with their Card components
	static List<GameObject> Hand(string codes)
	{
		return codes.Split(':').Select(code => {
			Card card = new GameObject(code).AddComponent<Card>();
			card.rank = CardManager.Instance.getRank(code);
			card.suit = CardManager.Instance.getSuit(code);
			return card.gameObject;
		}).ToList();
	}

	[Theory]
	[InlineData("7S:7D:7C", Constants.HandType.Trail)]
	[InlineData("QS:AS:KS", Constants.HandType.PureSequence)]
	[InlineData("4H:2D:3C", Constants.HandType.Sequence)]
	[InlineData("QH:KD:AS", Constants.HandType.Sequence)]
	[InlineData("AS:2S:3S", Constants.HandType.SameColor)]		// ace is high only
	[InlineData("AD:2C:3H", Constants.HandType.HighCard)]
	[InlineData("KD:3C:KS", Constants.HandType.Pair)]
	public void HandTypes(string hand, Constants.HandType type)
	{
		Assert.Equal(type, new TeenPatti().getHandType(Hand(hand)));
	}

	[Theory]
	[InlineData("KS:2D:3C", "QH:JD:9C", 0)]		// the highest card decides
	[InlineData("AS:7D:3C", "AH:8C:2D", 1)]		// then the second
	[InlineData("KS:QD:2C", "QC:KH:3D", 1)]		// then the third, in any dealt order
	[InlineData("AS:7D:3C", "AD:7C:3H", 0)]		// a full tie goes to the first
	public void HighCardWinner(string first, string second, int winner)
	{
		Gamer a = new Gamer(), b = new Gamer();
		a.setCards(Hand(first));
		b.setCards(Hand(second));
		Assert.Same(winner == 0 ? a : b, new TeenPatti().getHighestCardGamer(new List<Gamer> { a, b }));
	}

	static Gamer Bettor(bool blind, int bet, int maxBet, long money)
	{
		Gamer g = new Gamer();
		g.setMaxBet(maxBet);
		g.setPlayerMoney(money);
		g.setCardsSeen(!blind);
		g.setCurrentStake(bet);
		return g;
	}

	[Theory]
	[InlineData(true, 4, 8, 1000, false)]		// blind may not double up to the max bet
	[InlineData(false, 4, 8, 1000, true)]		// seen may
	[InlineData(false, 8, 8, 1000, false)]		// at the max bet
	[InlineData(false, 4, 256, 7, false)]		// the doubled bet must be affordable
	[InlineData(true, 2, 256, 4, true)]
	public void CanIncrementBet(bool blind, int bet, int maxBet, long money, bool can)
	{
		Assert.Equal(can, Bettor(blind, bet, maxBet, money).canIncrementBet());
	}

	[Fact]
	public void RaiseOnceUpToTheCapAndLowerBack()
	{
		Gamer g = Bettor(true, 2, 256, 10000);
		g.incrementBet();
		Assert.Equal(4, g.getBetAmount());
		Assert.Equal(9996, g.getPlayerMoney());
		Assert.False(g.canIncrementBet());			// one raise a turn
		g.decrementBet();
		Assert.Equal(2, g.getBetAmount());
		Assert.Equal(10000, g.getPlayerMoney());	// the raise is given back
		Assert.True(g.canIncrementBet());
		g.incrementBet();
		g.resetIncrements();
		g.incrementBet();
		Assert.Equal(4, g.getBetAmount());			// blind: at most twice the stake

		Gamer seen = Bettor(false, 4, 256, 10000);
		seen.incrementBet();
		seen.resetIncrements();
		seen.incrementBet();
		Assert.Equal(16, seen.getBetAmount());
		seen.resetIncrements();
		seen.incrementBet();
		Assert.Equal(16, seen.getBetAmount());		// seen: at most four times the stake

		Assert.Equal(4, Bettor(true, 4, 256, 10000).setBetAmount());
		Assert.Equal(8, Bettor(false, 4, 256, 10000).setBetAmount());
	}

	[Theory]
	[InlineData("10H", Card.RANK.Ten, Card.SUIT.Heart)]
	[InlineData("QS", Card.RANK.Queen, Card.SUIT.Spade)]
	[InlineData("AD", Card.RANK.Ace, Card.SUIT.Diamond)]
	[InlineData("2C", Card.RANK.Two, Card.SUIT.Club)]
	[InlineData("JH", Card.RANK.Jack, Card.SUIT.Heart)]
	[InlineData("10", Card.RANK.Ten, (Card.SUIT)0)]
	public void CardCodes(string code, Card.RANK rank, Card.SUIT suit)
	{
		Assert.Equal(rank, CardManager.Instance.getRank(code));
		Assert.Equal(suit, CardManager.Instance.getSuit(code));
	}

	[Fact]
	public void BareSuitCode()
	{
		Assert.Equal(Card.SUIT.Spade, CardManager.Instance.getSuit("S"));
		Assert.Equal(Card.RANK.Queen, CardManager.Instance.getRank("Q"));
	}

	[Theory]
	[InlineData(999, 0)]
	[InlineData(1000, 1)]
	[InlineData(190000, 19)]
	[InlineData(1000000, 19)]
	public void LevelGained(int xp, int level)
	{
		Assert.Equal(level, new GamePlayScriptM().getLevelGained(xp));
	}
}
