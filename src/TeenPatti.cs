using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The three-card hand rules: the type of a hand and the high-card winner among gamers.
/// </summary>
public class TeenPatti {

	/// <summary>
	/// Trail > PureSequence > Sequence > SameColor > Pair > HighCard. Ace is high only, so Q-K-A
	/// is a sequence and A-2-3 is not.
	/// </summary>
	public Constants.HandType getHandType(List<GameObject> cards)
	{
		List<int> ranks = getRankValues(cards);
		Card.SUIT suit = cards[0].GetComponent<Card>().suit;
		bool isSameSuit = cards.TrueForAll(c => c.GetComponent<Card>().suit == suit);
		bool isSequence = ranks[0] == ranks[1] + 1 && ranks[1] == ranks[2] + 1;

		if (ranks[0] == ranks[2])
			return Constants.HandType.Trail;
		if (isSequence && isSameSuit)
			return Constants.HandType.PureSequence;
		if (isSequence)
			return Constants.HandType.Sequence;
		if (isSameSuit)
			return Constants.HandType.SameColor;
		if (ranks[0] == ranks[1] || ranks[1] == ranks[2])
			return Constants.HandType.Pair;
		return Constants.HandType.HighCard;
	}

	/// <summary>
	/// Compares the rank values high to low; the first difference decides. On a full tie the
	/// earlier gamer in the list wins.
	/// </summary>
	public Gamer getHighestCardGamer(List<Gamer> gamers)
	{
		Gamer highGamer = gamers[0];
		List<int> highRanks = getRankValues(highGamer.getCards());
		for (int i = 1; i < gamers.Count; i++) {
			List<int> ranks = getRankValues(gamers[i].getCards());
			for (int j = 0; j < ranks.Count; j++) {
				if (ranks[j] != highRanks[j]) {
					if (ranks[j] > highRanks[j]) {
						highGamer = gamers[i];
						highRanks = ranks;
					}
					break;
				}
			}
		}
		return highGamer;
	}

	// rank values (Ace = 14) sorted high to low
	private List<int> getRankValues(List<GameObject> cards)
	{
		List<int> ranks = cards.ConvertAll(c => (int)c.GetComponent<Card>().rank);
		ranks.Sort((a, b) => b.CompareTo(a));
		return ranks;
	}
}
