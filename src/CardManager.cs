using UnityEngine;

/// <summary>
/// Turns, layers and enables card objects, and reads card codes such as "QS" or "10H".
/// </summary>
public class CardManager {

	private static CardManager SharedInstance = null;

	public static CardManager Instance
	{	get
		{	if (SharedInstance == null)
			{	SharedInstance = new CardManager();
			}
			return SharedInstance;
		}
	}

	// the back sprite is the current back theme
	public void TurnDownCard(GameObject cardObj)
	{
		cardObj.GetComponent<UISprite>().spriteName = ThemeManager.Instance.CurrentCardBackTheme;
		cardObj.GetComponent<Card>().IsFaceDown = true;
	}

	// the face sprite is "suit_rank", the name DeckManager gives the card, e.g. "heart_queen"
	public void TurnUpCard(GameObject cardObj)
	{
		Card card = cardObj.GetComponent<Card>();
		cardObj.GetComponent<UISprite>().spriteName = card.GetSuitAsString() + "_" + card.GetRankAsString();
		card.IsFaceDown = false;
	}

	public void SetCardDepth(GameObject cardObj, int depth)
	{
		cardObj.GetComponent<UISprite>().depth = depth;
	}

	public void setCardEnabled(GameObject cardObj, bool isEnabled)
	{
		cardObj.GetComponent<Collider>().enabled = isEnabled;
		cardObj.GetComponent<Card>().IsPlayable = isEnabled;
	}

	/// <summary>
	/// The suit is the last letter of a code, e.g. "QS", or a bare "S". Any other letter gives no
	/// suit (0).
	/// </summary>
	public Card.SUIT getSuit(string code)
	{
		switch (code[code.Length - 1]) {
		case 'C':
			return Card.SUIT.Club;
		case 'D':
			return Card.SUIT.Diamond;
		case 'H':
			return Card.SUIT.Heart;
		case 'S':
			return Card.SUIT.Spade;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Reads a code as Card.toString writes it ("10H", "AD") or a bare rank ("Q", "10"). A number
	/// rank is its own value.
	/// </summary>
	public Card.RANK getRank(string code)
	{
		if ("CDHS".IndexOf(code[code.Length - 1]) >= 0) {
			code = code.Substring(0, code.Length - 1);		// drop the suit letter
		}
		switch (code) {
		case "A":
			return Card.RANK.Ace;
		case "K":
			return Card.RANK.King;
		case "Q":
			return Card.RANK.Queen;
		case "J":
			return Card.RANK.Jack;
		default:
			return (Card.RANK)int.Parse(code);
		}
	}

	// shows the current back theme on a face-down card, the face on a face-up one
	public void UpdateCardTheme(GameObject cardObj)
	{
		if (cardObj.GetComponent<Card>().IsFaceDown) {
			TurnDownCard(cardObj);
		} else {
			TurnUpCard(cardObj);
		}
	}
}
