/*
 * Holds one player's identity, profile stats, cards and betting state for a hand, and it can be
 * filled from Photon custom properties. Awake keeps the first instance as a static singleton that
 * survives scene loads and destroys the GameObject of any later one. The betting methods work
 * together through mBetAmount, mCurrentStake, mLastIncrement, mMaxBet and mMoney. A player who has
 * seen their cards stops being blind, and that doubles what they pay and what they may raise to.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gamer : MonoBehaviour {

	public int mID;
	public int mSittingPosition = -1;
	[HideInInspector]
	public string mServerID;
	public string mFBId;
	public string mFBAccessToken;
	public long mMoney = 10000;
	public string mName;
	public string mProfilePicUrl;
	public string mProfilePicCacheUrl;
	
	public string mSeatTag;
	public bool mIsOffline = false;
	public bool mIsOnBoardPlayer = false;

	bool mIsBlind = true;
	bool mIsShow = true;
	List<GameObject> mCards = new List<GameObject> ();

	int mBetAmount = 0;
	int mCurrentStake = 0;
	bool mIsPacked = false;

	// for betting purposes
	[HideInInspector]
	public int mLastIncrement = 0;
	int mMaxBet = 0;

	// credentials stuffs
	public int mHandsPlayed = 0;
	public int mHandsWon = 0;
	public long mLargestPotWon = 0;
	public long mHighestChipLevel = 0;
	public int mLevel = 0;
	public int mXP = 0;
	public int mOnlineStatus = 0;

	// for guests
	public bool mIsGuest = false;
	public string mAuthToken;

	public static Gamer myInstance;

	/// <summary>
	/// Field initializers run before the constructor body, so mHighestChipLevel starts at the
	/// default 10000 money.
	/// </summary>
	public Gamer() {
		// Leaderboard Server end data
		if (mHighestChipLevel < mMoney) {
			mHighestChipLevel = mMoney;
		}
	}

	public Gamer (PhotonPlayer player) {
		updateDetails (player);
	}

	void Awake() {

		if (myInstance == null) {
			myInstance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Each value is unboxed with an exact cast, so a property stored as a different numeric type
	/// throws InvalidCastException. A null player changes nothing.
	/// </summary>
	public void updateDetails(PhotonPlayer player) {
		if (player != null) {
			mID = player.ID;
			mName = player.name;
			mSeatTag = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			mProfilePicUrl = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC];
			mMoney = (long)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY];
			mHandsPlayed = (int)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED];
			mHandsWon = (int)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON];
			mLargestPotWon = (long)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON];
			mHighestChipLevel = (long)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL];
			mLevel = (int)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_LEVEL];
			mXP = (int)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_XP];
		}
	}

	public void dump() {
		// for debugging
		Debug.Log ("ID: " + mID + " name: " + mName + " SeatTag: " + mSeatTag + " SeatPos: " + mSittingPosition + " money: " + mMoney + " Level: " + mLevel + " XP: " + mXP);
	}

	public void addCard(GameObject card) {
		mCards.Add (card);
	}
	
	public void clearCards() {
		mCards.Clear ();
	}
	
	public void setCards(List<GameObject> cards) {
		mCards = cards;	
	}

	/// <summary>
	/// true marks the cards seen, and the player is no longer blind. If a raise is still allowed
	/// after that, the bet doubles right away.
	/// </summary>
	public void setCardsSeen(bool val) {
		
		mIsBlind = val ? false : true; // reverse of val
		// if player is increasing his bet then double the bet amount
		if (canIncrementBet()) {
			mBetAmount = mBetAmount * 2;
		}
	}

	/// <summary>
	/// Two cards match on suit and rank, not on object identity.
	/// </summary>
	public bool hasCard(GameObject go) {
		bool val = false;
		Card c1 = go.GetComponent<Card> ();
		for(int i = 0; i < mCards.Count; i++) {
			GameObject obj = mCards[i];
			Card c2 = obj.GetComponent<Card> ();
			if (c1.suit == c2.suit && c1.rank == c2.rank) {
				val = true;
				break;
			}
		}

		return val;
	}

	public void setCurrentStake(int currentStake) {
		mCurrentStake = currentStake;
		mBetAmount = mCurrentStake;
	}

	/// <summary>
	/// mLastIncrement keeps the bet from before the raise, even when the raise is refused. A blind
	/// player may double only up to 2× the stake, and only if 2× the stake fits in their money. A
	/// seen player gets 4×. Blind, with stake 100, bet 100 and money 500: 200 ≤ 200 and 200 ≤ 500,
	/// so the bet becomes 200 and money drops to 300.
	/// </summary>
	public void incrementBet() {
		mLastIncrement = mBetAmount;
		Debug.Log("=================================");
		Debug.Log ("mCurrentStake: " + mCurrentStake);
		long potentialBet = mBetAmount * 2; // double the bet amount

		if (mIsBlind) {
			if (potentialBet <= mCurrentStake * 2 && mCurrentStake * 2 <= mMoney) {
				// change the bet amount
				mBetAmount = (int) potentialBet;
				mMoney = mMoney - mBetAmount;
			}
		} else {
			if (potentialBet <= mCurrentStake * 4 && mCurrentStake * 4 <= mMoney) {
				// change the bet amount
				mBetAmount = (int) potentialBet;
				mMoney = mMoney - mBetAmount;
			}
		}

		Debug.Log ("mLastIncrement: " + mLastIncrement);
		Debug.Log ("mBetAmount: " + mBetAmount);
		Debug.Log ("mCurrentStake: " + mCurrentStake);
		Debug.Log("=================================");
	}

	/// <summary>
	/// A bet of 200 with last increment 100 returns to 100, and the 200 that incrementBet took
	/// from mMoney comes back. Clearing mLastIncrement lets canIncrementBet allow another raise.
	/// </summary>
	public void decrementBet() {
		mMoney = mMoney + mBetAmount;
		mBetAmount -= mLastIncrement;
		mLastIncrement = 0;
	}

	/// <summary>
	/// A blind player pays the stake, and a seen player pays double the stake.
	/// </summary>
	public int setBetAmount() {
		if (mIsBlind) {
			mBetAmount = mCurrentStake;
		} else {
			mBetAmount = mCurrentStake * 2;
		}

		return mBetAmount;
	}

	public int getBetAmount() {
		return mBetAmount;
	}

	public List<GameObject> getCards() {
		return mCards;
	}

	public bool isPlayingBlind() {
		return mIsBlind;
	}

	public bool hasIncrementedBet() {
		return mLastIncrement == 0 ? false : true;
	}

	public void resetIncrements() {
		mLastIncrement = 0;
	}

	public void setMaxBet(int maxBet) {
		mMaxBet = maxBet;
	}

	/// <summary>
	/// A raise needs the bet under mMaxBet, the doubled bet within mMoney, and no raise yet this
	/// turn. A blind player is also refused when doubling would reach mMaxBet. Blind, with bet 100
	/// and max 200, gives false.
	/// </summary>
	public bool canIncrementBet() {
		bool canIncrement = false;

		long futureBet = mBetAmount * 2;
		if (mBetAmount < mMaxBet && futureBet <= mMoney) {
			if (isPlayingBlind() && futureBet >= mMaxBet) {
				return false;
			}

			canIncrement = !hasIncrementedBet ();
		}

		return canIncrement;
	}

	/// <summary>
	/// Joins each card's text with a ':' after it, trailing one included. No cards gives an empty
	/// string.
	/// </summary>
	public string getCardString() {
		string cardString = string.Empty;
		foreach(GameObject card in mCards) {
			Card c = card.GetComponent<Card>();
			cardString += c.toString() + ":";
		}

		return cardString;
	}

	public long getPlayerMoney() {
		return mMoney;
	}

	public void setPlayerMoney(long money) {
		mMoney = money;
	}

	/// <summary>
	/// Sets the player back to blind, clears the cards and allows a raise again.
	/// </summary>
	public void reset() {
		mIsBlind = true;
		clearCards ();
		mLastIncrement = 0;
	}
}
/// <summary>
/// Static fields shared by the whole process. Instances carry no state of their own.
/// </summary>
public class GamerCache {

	public static string mName;
	public static long mMoney = 0;
	public static int mID = 0;
	public static int mHandsPlayed;
	public static int mHandsWon;
	public static long mLargestPotWon;
	public static long mHighestChipLevel;
	public static int mLevel;

	public GamerCache() {
		
	}
}
