/*
 * Represents one playing card as a Unity component. It holds a rank, a suit, a point value and
 * sprite references, and turns rank and suit into sprite names, short labels and a colour. It also
 * runs a timed flip coroutine when moved to the hand, and compares two cards for adjacent rank in
 * one suit or equal rank across suits. DeckManager assigns rank and suit through the properties
 * after creating each card from a prefab. An unassigned enum field is 0, which no case matches, so
 * every string getter then returns an empty string.
 */
using UnityEngine;
using System.Collections;

public class Card : MonoBehaviour {
	private const string 	CARDS_TEXTURE_PATH = "Textures 2D/Cards/";
	private int 			mPoint;	
	private RANK			mEnRank;					// only to be set when the object is instantaieted
	private SUIT			mEnSuit;					// only to be set when the object is instantaited

	private Vector3			mVecCardPosition;
	private UISprite		mCardFront;
	private UISprite		mCardBack;
	
	/// <summary>
	/// DeckManager creates every card with this true and IsPlayable false.
	/// </summary>
	public bool				IsFaceDown;					// This is to identyfy if the card is Face up, or down on the table.. 
	public bool				IsPlayable;					// This is set to identify whether the user can use the card to play, and the ellegibility of the card to a play


	// the enum form of a card
	public enum RANK
	{
		/// <summary>
		/// Starting at 2 makes the integer value equal the face value for Two to Ten, then Jack 11,
		/// Queen 12, King 13 and Ace 14; isRun relies on these integers.
		/// </summary>
		Two = 2,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine,
		Ten,
		Jack,
		Queen,
		King,
		Ace,
	};
	
	public enum SUIT
	{
		/// <summary>
		/// Numbering starts at 1, so the default value 0 is never a named suit.
		/// </summary>
		Club = 1,
		Diamond,
		Heart,
		Spade,
	};
	
	/// <summary>
	/// DeckManager does not use this constructor; it instantiates the prefab and sets rank and suit
	/// through the properties below.
	/// </summary>
	public Card(RANK inRank, SUIT inSuit)
	{
		this.mEnRank = inRank;
		this.mEnSuit = inSuit;
	}
	
	public RANK rank
	{
		get { return mEnRank; }
		set { this.mEnRank = value; }
	}
	
	public SUIT suit
	{
		get { return mEnSuit; }
		set { this.mEnSuit = value; }
	}
	
	public Vector3 CardPosition
	{
		get { return mVecCardPosition; }
		set { this.mVecCardPosition = value; }
	}
	
	public UISprite CardFront 
	{
		get { return mCardFront; }
		set { this.mCardFront = value; }
	}
	
	public UISprite CardBack
	{
		get { return mCardBack; }
		set { this.mCardBack = value; }
	}
	
	public int CardPoint
	{
		get {	return mPoint;	}
		set { mPoint = value; }
	}


	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public string GetSuitAsString ()
    {
        switch(mEnSuit)
        {
        case SUIT.Club:
            return "club";
        case SUIT.Diamond:
            return "diamond";
        case SUIT.Heart:
            return "heart";
        case SUIT.Spade:
            return "spade";
        default:
            return string.Empty;
        }
    }
		
		/// <summary>
		/// Gives the one-letter suit code used by toString, while GetSuitAsString gives the
		/// lowercase word used in sprite and object names.
		/// </summary>
		public string GetSuitString ()
		{	
				switch (mEnSuit)
					{
				case SUIT.Club:
						return "C";
				case SUIT.Diamond:
						return "D";
				case SUIT.Heart:
						return "H";
				case SUIT.Spade:
						return "S";
				default:
						return string.Empty;
					}
		}

		//Get string values of the enum
		public string GetRankAsString ()
		{
				switch (mEnRank)
					{
				case RANK.Ace:
						return "ace";
				case RANK.Two:
						return "2";
				case RANK.Three:
						return "3";
				case RANK.Four:
						return "4";
				case RANK.Five:
						return "5";
				case RANK.Six:
						return "6";
				case RANK.Seven:
						return "7";
				case RANK.Eight:
						return "8";
				case RANK.Nine:
						return "9";
				case RANK.Ten:
						return "10";
				case RANK.Jack:
						return "jack";	
				case RANK.Queen:
						return "queen";	
				case RANK.King:
						return "king";	
				default:
						return string.Empty;
					}
		}

		public string GetRankString ()
		{
				switch (mEnRank)			
					{
				case RANK.Ace:
						return "A";
				case RANK.Two:
						return "2";
				case RANK.Three:
						return "3";
				case RANK.Four:
						return "4";
				case RANK.Five:
						return "5";
				case RANK.Six:
						return "6";
				case RANK.Seven:
						return "7";
				case RANK.Eight:
						return "8";
				case RANK.Nine:
						return "9";
				case RANK.Ten:
						return "10";
				case RANK.Jack:
						return "J";	
				case RANK.Queen:
						return "Q";	
				case RANK.King:
						return "K";	
				default:
						return string.Empty;
					}
		}

		/// <summary>
		/// Diamond and Heart are red, Club and Spade black.
		/// </summary>
		public string GetCardColor ()
		{
				switch (mEnSuit)
					{
				case SUIT.Club:
						return "black";	
				case SUIT.Diamond:
						return "red";	
				case SUIT.Heart:
						return "red";	
				case SUIT.Spade:
						return "black";	
				default:
						return string.Empty;
					}
		}

		public string toString ()
		{
				// Ten of Heart gives "10H", and Ace of Spade gives "AS".
				return (GetRankString () + GetSuitString ());
		}

		/// <summary>
		/// StartCoroutine is given the method name, so FlipTheCard is found on this component.
		/// ScaleUp and ScaleDown run at once, while the coroutine is still in its first 0.5 second
		/// wait.
		/// </summary>
		public void MoveToHand(Vector3 inPosition, float offsetX, float inAnimationDelay)
		{	StartCoroutine("FlipTheCard");
			ScaleUp();
			ScaleDown();
		}

		public void RemoveFromHand()
		{

		}

	IEnumerator FlipTheCard()
	{
		yield return new WaitForSeconds(0.5f);
		RotateCard(new Vector3(0, 90, 0), 0.1f);
		yield return new WaitForSeconds(0.1f);
		// The sprite is renamed between the call with a 90-degree Y angle and the call with zero,
		// using the same suit_rank string DeckManager gives the object name.
		gameObject.GetComponent<UISprite>().spriteName = GetSuitAsString () + "_" + GetRankAsString ();
		yield return new WaitForSeconds(0.1f);
		RotateCard(new Vector3(0, 0, 0), 0.1f);
	}


	private void RotateCard(Vector3 inPosition, float inAnimationTime){

	}
	private void ScaleDown()
		{		
				Hashtable targetScaleDown = new Hashtable();
				targetScaleDown.Add("x", 1);
				targetScaleDown.Add("y", 1);
				targetScaleDown.Add("time", 0.3f);
				targetScaleDown.Add("oncompletetarget", gameObject);
				targetScaleDown.Add("oncomplete", "FadeDownComplete");
		}


		private void ScaleUp ()
		{
				Hashtable targetScale = new Hashtable();
				targetScale.Add("x", 1.7);
				targetScale.Add("y", 1.7);
				targetScale.Add("time", 0.2f);
		}

	private void FadeDown ()
		{	
				Hashtable targetFadeDown = new Hashtable();
				targetFadeDown.Add("alpha", 0f);
				targetFadeDown.Add("time", 0.5f);
				targetFadeDown.Add("oncompletetarget", gameObject);
				// FadeDownComplete is named as the completion callback, with this card's
				// GameObject as its target.
				targetFadeDown.Add("oncomplete", "FadeDownComplete");        
		}
		

		public void OnCloneMoveComplete()
		{
				ScaleDown();
		}
		

		/// <summary>
		/// Destroys this card's GameObject; the ScaleDown and FadeDown tables name this method as
		/// their completion callback.
		/// </summary>
		public void FadeDownComplete()
		{
				NGUITools.Destroy(gameObject);
		}

		

		

		public bool isRun(Card other)
		{	
				// A null card is never part of a run.
				if(other != null)
					{
						// True only for the same suit and ranks one apart in either order. Seven
						// (7) and Eight (8) of Spade match through 7 == 8 - 1. King (13) and Ace
						// (14) match, but Ace and Two (2) never do.
						return (	this.suit == other.suit && ( (int) this.rank == ((int)other.rank - 1) || (int)rank == ((int)other.rank + 1))			); 
					}
				
				return false;
		}
		

		public bool isSet(Card other)
		{	
				if(other != null)
					{
						// True for equal rank in different suits, such as Queen of Club and Queen
						// of Heart; a card compared with itself is false because its suit is
						// equal.
						return (this.suit != other.suit && ( this.rank == other.rank || rank == other.rank)			); 
					}
		
				return false;
		}



}
