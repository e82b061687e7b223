using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeckManager : MonoBehaviour 
{
	private const 	string CARDS_TEXTURE_PATH 			= "Textures 2D/Cards/";

	const int		miNumberOfCards						= 52;
	public	int		miDeckCardsCount;					// this is placed here to be viewed from the Inspector
	public	GameObject		CardPrefab;							// assign in the inspector
	public	GameObject		mDeckInitialPos;
				// Singleton declaration
	private static DeckManager 			SharedInstance 	= null;
				// instance which can be accessed from external scripts
	public 	static DeckManager Instance
		{	get 
			{	if (SharedInstance == null)
						{			GameObject	DeckManagerObject 	= new GameObject("DeckManager");
						SharedInstance 			= DeckManagerObject.AddComponent<DeckManager>();
						}
				
						return SharedInstance;							// in the case that the Instance is null, the above Instance is created 
			}
		}

	List<GameObject>	mCardsDeck			= new List<GameObject>();		// for use of component detachment : game logic


// this is to maintain the non-singleton implementation as well	
	public List<GameObject>				CardDeck			{get{return mCardsDeck;}}
	public int		DeckCount	{	get{	return miDeckCardsCount;		}
									set{	miDeckCardsCount = value;		}
								}
	
	
	
	/// <summary>
	/// A second DeckManager destroys itself here so the first one stays the singleton. Instance
	/// creates one on demand if none exists.
	/// </summary>
	void Awake() 										// before Awake() --the instance should not be available
	{	if (SharedInstance)
		{	UnityEngine.Object.DestroyImmediate(gameObject);			// DestroyImmediate -> use this while in the Awake()
			return;
		}
		SharedInstance = this;


						// for storing purpose
		UnityEngine.Object.DontDestroyOnLoad(gameObject);				// make the GameObject to be persistent when the Scene is getting change
	}
	

	// Use this for initialization
	void Start () 
	{							
	}
	
// Update is called once per frame
	void Update () 
	{
	}
	
	public void initialize()
	{	StartCoroutine("InitializeDeck");
	}
							// Co-routine can return an IEnumerator
	public IEnumerator InitializeDeck()						// building the deck of cards
	{	ClearDeck();										// clear the card deck if it already has anything
		int depth = 0;
		
		// Clicks on every card are routed to this object through UIButtonMessage.
		GameObject clickTarget = GameObject.Find("GameScreen");
	
		// Four suits times thirteen ranks gives the 52 cards, so adding enum values changes the
		// deck size.
		foreach(Card.SUIT suit in Enum.GetValues(typeof(Card.SUIT)))
            {	foreach(Card.RANK rank in Enum.GetValues(typeof(Card.RANK)))
					{		// allocating memory.. 52 cards	.. Instantiation process
							GameObject	CardObject	= NGUITools.AddChild(gameObject, CardPrefab);
							CardObject.SetActive(true);
							Card 		card		= CardObject.GetComponent<Card>();
							card.rank					= rank;
							card.suit					= suit;
							card.IsFaceDown				= true;
							card.IsPlayable				= false;

							// The "suit_rank" name, e.g. "spade_ace", is the key GetCardWithName
							// matches on, and it equals the face sprite name from Card.
							CardObject.name				= card.GetSuitAsString () + "_" + card.GetRankAsString ();
							CardManager.Instance.TurnDownCard(CardObject);
							CardManager.Instance.SetCardDepth(CardObject, depth);
							CardObject.transform.position = new Vector3(mDeckInitialPos.transform.position.x, mDeckInitialPos.transform.position.y, mDeckInitialPos.transform.position.z);

		// As shown, isIPad always returns false, so the scale is 0.45.
		float scaleVal = isIPad() ? 0.4f : 0.45f;
						CardObject.transform.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
							
// UIButtonMessage is set to get the click on the object
// targeted game object is sent to indeicate the camera raycast function that the hit Object is Card
							CardObject.GetComponent<UIButtonMessage>().target = clickTarget;

							mCardsDeck.Add (CardObject);										// add these created cards to the card deck
							// Card n gets depth 5n, so the 52nd card sits at 255 and the last card
							// created draws on top.
							depth += 5;															// since the depth value is incrementing, the cards will be drawn above each other
							// Cards are set up active and then left inactive in the deck.
							CardObject.SetActive(false);
					}
			}
		shuffleCards();																			// mix the deck oreder after creating cards

				yield return null;
	}
//****************************************************************

	//****************************************************************

	public bool isIPad()
	{
		return false;
		
	}

	//****************************************************************

	public void ShuffleDeck()
	{
	}

	public void shuffleCards() 											// the shuffling function for the cards
			{
				List<GameObject> NewCardDeck = new List<GameObject>();									// Crate a new deck before shuffling
					
				// Each pass moves one randomly chosen card into the new list, so the removal order
				// becomes the new deck order.
				while (mCardsDeck.Count > 0)
					{
							int cardIndex			= UnityEngine.Random.Range(0, mCardsDeck.Count);
							NewCardDeck.Add( mCardsDeck[cardIndex]);
							mCardsDeck.RemoveAt(cardIndex);									// get a random card from the deck to get the random outcome
					}
				
				mCardsDeck.Clear();
				mCardsDeck.AddRange (NewCardDeck);	
			}
	

	/// <summary>
	/// This empties the list passed in and returns the same cards in a new random order. A null
	/// list throws.
	/// </summary>
	public static List<GameObject> ShuffleDeck(List<GameObject> cards)
		{		List<GameObject> NewCardDeck 			= new List<GameObject>();				// Sharing the same Deck Model for the Client and the Server 
				while (cards.Count > 0)
						{
								int cardIndex		= UnityEngine.Random.Range(0, cards.Count);
								NewCardDeck.Add(cards[cardIndex]);
								cards.RemoveAt(cardIndex);								// get a random card from the deck to get the random outcome
						}
		
				return NewCardDeck;														// Return the Deck Model..
		}

	
	public GameObject PullACardFromDeck()
	{
	    
		GameObject card = null;
		if(mCardsDeck.Count != 0)
		{
			// The top of the deck is the last list element. An empty deck returns null instead of
			// throwing.
			card = mCardsDeck[mCardsDeck.Count - 1];									// pick a card from the List<GameObject> 'mCardsDeck'
			mCardsDeck.RemoveAt(mCardsDeck.Count - 1);										// remove the card from the deck
		}
		return card;
	}
	
	
	public GameObject GetCardWithName(string inCardName) 								// to get the card from the deck using its name
						{		foreach(GameObject currCard in mCardsDeck)
								{	if(currCard.name.Equals(inCardName))
									{	mCardsDeck.Remove(currCard);						// Client Deck Manager: remove the card from the mCardsDeck because the card has been played
										return currCard;
									}
								}
		
	return null;																	// null -> couldn't find the card from the deck
							}	
	
	
	public GameObject GetCard(Card.SUIT suit, Card.RANK rank){
		// This leaves the card in the deck and returns null when no card matches.
		return mCardsDeck.Find(p => p.GetComponent<Card>().rank == rank && p.GetComponent<Card>().suit == suit);
	}
	
	private void GameStart()
	{
		
	}
	
	private void GameOver()
	{
	    
	}

	public void ClearDeck() 															// clear the deck to re-instantiate the cards
	{	foreach(GameObject cardObj in mCardsDeck)
		{	NGUITools.Destroy(cardObj);
			}
		mCardsDeck.Clear();															// clear the List<GameObject> : mCardsDeck after destroying all the objects in the Game world
	}


	public void changeCardBG(string newBg)
				{	foreach(GameObject CardObj in mCardsDeck)
						{	Transform	cardBackT	= CardObj.transform.FindChild("CardBack");
							// Each card needs a "CardBack" child with a UISprite, or this throws.
							cardBackT.GetComponent<UISprite>().spriteName = newBg;			// set the Back image of the Card
						}
				}
}
