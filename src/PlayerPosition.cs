/*
 * Holds the scene objects for one seat at the table and the cards dealt to it, in the order they
 * were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPosition : MonoBehaviour {

	public GameObject mSeat;
	public GameObject mSeatHighlight;
	public UILabel mStatus;
	public List<GameObject> mCardPositions;
	public UILabel mAmount;
	public GameObject mBetChipsSrc;
	public GameObject mWinAnimator;
	public GameObject mTimerMine;
	public GameObject mTimerOther;
	public GameObject mGiftPos;
	public GameObject mSitHereAnim;
	public GameObject mInviteFriends;

	private List<GameObject> mCards = new List<GameObject>();


	public void addCard(GameObject cardObj){
		mCards.Add(cardObj);
	}

	/// <summary>
	/// The count of held cards, which is also the zero-based slot the next card will take.
	/// </summary>
	public int getCardPosition(){
		return mCards.Count;
	}

	/// <summary>
	/// Only forgets the card references; the card objects themselves are not destroyed.
	/// </summary>
	public void clearCards(){
		mCards.Clear ();
	}

	/// <summary>
	/// Each card's toString is followed by a colon, so two cards A and B give "A:B:", and no cards
	/// give an empty string.
	/// </summary>
	public string getCardString() {
		string cardString = string.Empty;
		foreach (GameObject cardObj in mCards) {
			Card card = cardObj.GetComponent<Card>();
			cardString = cardString+card.toString()+":";
				
		}
		return cardString;
	}

	public static string getCardString( GameObject go ) {
		Card card = go.GetComponent<Card>();
		return card.toString();
	}
}
