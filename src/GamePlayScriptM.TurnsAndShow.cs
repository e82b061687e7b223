/*
 * Runs the turn cycle and end-of-hand flow of a networked card table: passing turns, the per-turn
 * countdown, the betting buttons, side show and show, packing, and announcing the winner. Each
 * player's state lives in Photon custom properties (on board, seated, packed, seen cards, cards,
 * seat tag, win type, money). The helpers here read those properties to find active players and
 * write them through updateCustomProperties. Table-wide actions go out as PhotonView RPCs so that
 * every client updates its own seats and labels. On a show the master client ranks the hands with
 * TeenPatti and broadcasts onAnnounceWinner, while a side show is ranked by the client that
 * accepts it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using ExitGames.Client.Photon;

public partial class GamePlayScriptM : Photon.MonoBehaviour {

	private void onNextPlayerTurn(PhotonPlayer curPlayer)
	{
		// The player after curPlayer comes from getNextPlayerEx; a null result means no one can
		// take the turn, so nothing is sent.
		PhotonPlayer nextPlayer = getNextPlayerEx (curPlayer);
		
		if(nextPlayer != null)
		{
			// The three RPCs go to every client, this one included, in this order: clear the
			// notification, move the turn from curPlayer to nextPlayer, then restart the
			// countdown.
			photonView.RPC("onHideNotification", PhotonTargets.All);
			photonView.RPC("onSetTurn", PhotonTargets.All, nextPlayer, curPlayer);
			photonView.RPC("onStartPlayTimer", PhotonTargets.All);
		}
		else
		{
			LogDebug.Log("NEXT PLAYER: NOT FOUND!");
		}
	}
	
	private void showPlayTimer()
	{
		// The timer sprite's fill serves as the remaining time. Each frame removes
		// deltaTime/MAX_GAME_PLAY_TIME, so a full bar of 1 empties after MAX_GAME_PLAY_TIME
		// seconds. For example, with a 30-second limit at 60 frames per second, each frame removes
		// about 0.00056.
		float fillAmount = mTimerUI.GetComponent<UISprite>().fillAmount;
		mTimerUI.GetComponent<UISprite>().fillAmount = fillAmount - (Time.deltaTime/MAX_GAME_PLAY_TIME);
		if(mTimerUI.GetComponent<UISprite>().fillAmount <= 0)
		{
			// The flag is cleared before the timeout handling runs, so it already reads false
			// while onTimeOut packs or passes the turn.
			mIsShowPlayTimer = false;
			onGamePlayTimeOver();
		}
	}

	private void hidePlayTimer()
	{
		// Ends the countdown on every client, not only this one.
		photonView.RPC("onEndPlayTimer", PhotonTargets.All);
	}

	private void onGamePlayTimeOver()
	{
		LogDebug.Log("onGamePlayTimeOver, hence packing");
		onTimeOut();
	}

	private void showTableProperties()
	{
		// mIsShowingDlg stays true until hideTableRulesDlg clears it.
		mIsShowingDlg = true;
		this.GetComponent<TableRules>().showRules(mBootAmountUI, mPotLimit, mMaxBet, mIsNoLimitTable, mIsFastTable);
	}

	public void hideTableRulesDlg()
	{
		mIsShowingDlg = false;
		this.GetComponent<TableRules>().hideRules ();
	}

	private void highlightSeat(string seatTag, bool isMine)
	{
		// Only seats that belong to a player with a non-empty seat tag are touched. The seat
		// matching seatTag gets its "highlight" child shown and every other player's highlight is
		// hidden. Seats without a player keep whatever state they had.
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.customProperties.ContainsKey(Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG))
			{
				string tag = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
				if(!string.IsNullOrEmpty(tag))
				{
					GameObject seat = GameObject.FindGameObjectWithTag(tag);
					GameObject highlight = seat.transform.FindChild("highlight").gameObject;
					
					if(tag.Equals(seatTag))
					{
						highlight.SetActive(true);
						// For this client's own seat, the highlight is also switched to the larger
						// "seat-me-active" sprite at 340 by 251.
						if(isMine == true)
						{
							highlight.GetComponent<UISprite>().spriteName = "seat-me-active";
							highlight.GetComponent<UISprite>().width = 340;
							highlight.GetComponent<UISprite>().height = 251;
						}
					}
					else
					{
						highlight.SetActive(false);
					}
				}
			}
		}
	}
	
	private void deHighlightSeat(string seatTag)
	{
		// Unlike highlightSeat, a tag with no matching seat object is skipped here rather than
		// dereferenced.
		GameObject seat = GameObject.FindGameObjectWithTag(seatTag);
		if(seat != null)
		{
			GameObject highlight = seat.transform.FindChild("highlight").gameObject;
			highlight.SetActive(false);
		}
	}

	private void displayPlayerBetAmount(int amount)
	{
		LogDebug.Log ("displayPlayerBetAmount: " + amount);
		GameObject amountLabel = mControls.transform.FindChild ("Amount").gameObject.transform.FindChild ("Label").gameObject;
		// The label shows the amount with a "$" prefix, e.g. 50 becomes "$50".
		amountLabel.GetComponent<UILabel> ().text = "$" + amount.ToString ();
	}

	private void displayBetOnBoard(int inBootAmount, bool isUpdate)
	{
		GameObject betAmount = mBetDisplay.transform.FindChild ("parent").transform.FindChild ("Amount").gameObject;
		// With isUpdate set, the amount is added to mBootAmount and the new total is shown: 100 on
		// the board plus 20 shows 120. Without it, the given value is shown as is and mBootAmount
		// is left alone.
		if (isUpdate == true)
		{
			mBootAmount += inBootAmount;
			betAmount.GetComponent<UILabel> ().text = mBootAmount.ToString ();
		}
		else
		{
			betAmount.GetComponent<UILabel> ().text = inBootAmount.ToString ();
		}
		mBetDisplay.SetActive (true);
	}
	
	private void clearSpawnedChips()
	{
		// Each chip is hidden before it is destroyed. The list is then emptied so that later
		// spawns start from an empty list and no destroyed objects are reached again.
		foreach(GameObject chip in mSpawnedChips)
		{
			chip.SetActive(false);
			NGUITools.Destroy(chip);
		}
		mSpawnedChips.Clear ();
	}

	private void showControls()
	{
		// Slides the control panel to the show target over half a second.
		HOTween.To(this.mControls.transform, 0.5f, "position",mControlsShowTarget.transform.position);

		// At the start of a turn Decrement is always dimmed, and Increment is lit only if the
		// player may still raise.
		if (!mThisPlayer.canIncrementBet())
		{
			disableButton(mControls.transform.FindChild("Increment").gameObject);
			disableButton(mControls.transform.FindChild("Decrement").gameObject);
		}
		else
		{
			enableButton(mControls.transform.FindChild ("Increment").gameObject);
			disableButton(mControls.transform.FindChild ("Decrement").gameObject);
		}

		// Side show takes priority over show. If neither applies, the two buttons keep whatever
		// visibility they had. mIsSideShowEnabled is only ever set to true here.
		if(canEnableSideShow())
		{
			enableSideShow();
			mIsSideShowEnabled = true;
			LogDebug.Log("********************EnableSideShow*******************");
		}
		else if(canEnableShow())
		{
			enableShow();
			LogDebug.Log("********************EnableShow*******************");
		}
	}

	private void enableSideShow()
	{
		// Side show and show share one place on the panel, so turning one on turns the other off.
		GameObject sideShowButton = mControls.transform.FindChild("SideShow").gameObject;
		sideShowButton.SetActive(true);
		GameObject showButton = mControls.transform.FindChild("Show").gameObject;
		showButton.SetActive(false);
	}

	private void enableShow()
	{
		GameObject showButton = mControls.transform.FindChild("Show").gameObject;
		showButton.SetActive(true);
		GameObject sideShowButton = mControls.transform.FindChild("SideShow").gameObject;
		sideShowButton.SetActive(false);
	}
	
	private void hideControls()
	{
		HOTween.To(this.mControls.transform, 0.5f, "position",mControlsHideTarget.transform.position);
	}

	private void disableButton(GameObject btn)
	{
		// Only the tint changes (alpha 100 of 255). Clicks are still gated by the checks in
		// onIncrementBet and onDecrementBet.
		btn.GetComponent<UISprite> ().color = new Color32 (255, 255, 255, 100);
	}

	private void enableButton(GameObject btn)
	{
		btn.GetComponent<UISprite> ().color = new Color32 (255, 255, 255, 255);
	}

	private IEnumerator disableHeartAnimator(GameObject animator)
	{
		// After 4.5 seconds the sprite animation is rewound and hidden, so the next time it is
		// shown it starts from its first frame.
		yield return new WaitForSeconds(4.5f);
		UISpriteAnimation animation = animator.GetComponent<UISpriteAnimation> ();
		animation.ResetToBeginning ();
		animator.SetActive (false);
	}
#region GamePlayLogic

	private void updatePlayerAmount(string tag, long amount)
	{
		LogDebug.Log ("updatePlayerAmount: " + tag + " " + amount.ToString ());
		GameObject seat = GameObject.FindGameObjectWithTag(tag);
		// Writes the amount without a currency prefix into the seat's "Amount" child.
		GameObject amountLabel = seat.transform.FindChild("Amount").gameObject;
		amountLabel.GetComponent<UILabel> ().text = amount.ToString ();
	}

	private int getActivePlayersCount()
	{
		PhotonPlayer[] players = PhotonNetwork.playerList;
		int count = 0;
		string keyOnBoard = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD;
		string keyPacked = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED;
		string keySeated = Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED;
		foreach (PhotonPlayer player in players)
		{
			// A player counts only if all three keys exist and read on board true, packed false
			// and seated true. A player missing any of the keys, for example before their
			// properties arrive, is not counted.
			if(player != null && player.customProperties != null &&
			   player.customProperties.ContainsKey(keyOnBoard) && player.customProperties.ContainsKey(keyPacked) && player.customProperties.ContainsKey(keySeated)
			   && (bool)player.customProperties[keyOnBoard] == true && (bool)player.customProperties[keyPacked] == false && (bool)player.customProperties[keySeated] == true)
			{
				count ++;
			}
		}
		return count;
	}

	/// <summary>
	/// The players getActivePlayersCount counts: on board, not packed and seated.
	/// </summary>
	private List<PhotonPlayer> getActivePlayers()
	{
		List<PhotonPlayer> activePlayers = new List<PhotonPlayer>();
		string keyPacked = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED;
		List<PhotonPlayer> seatedPlayers = getSeatedPlayers();
		// The result keeps the order of PhotonNetwork.playerList, because getOnBoardPlayers walks
		// that list. processOnShow relies on that order matching the order of its hand list.
		foreach (PhotonPlayer player in getOnBoardPlayers())
		{
			if(seatedPlayers.Contains(player) && player.customProperties.ContainsKey(keyPacked) && (bool)player.customProperties[keyPacked] == false)
			{
				activePlayers.Add(player);
			}
		}
		return activePlayers;
	}

	private List<PhotonPlayer> getOnBoardPlayers()
	{
		return getPlayersWith(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD);
	}

	private List<PhotonPlayer> getSeatedPlayers()
	{
		return getPlayersWith(Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED);
	}

	/// <summary>
	/// Players whose bool property key is true. A player whose properties have not arrived yet
	/// lacks the key and is left out.
	/// </summary>
	private List<PhotonPlayer> getPlayersWith(string key)
	{
		List<PhotonPlayer> players = new List<PhotonPlayer>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.customProperties.ContainsKey(key) && (bool)player.customProperties[key] == true)
			{
				players.Add(player);
			}
		}
		return players;
	}

	/// <summary>
	/// Sets one custom property of the given player, this client's or another's.
	/// </summary>
	private void updateCustomProperties(string key, object value, PhotonPlayer player)
	{
		// Only this one key is sent; Photon merges it into the player's existing properties.
		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties.Add(key, value);
		player.SetCustomProperties(properties);
	}

	private bool canEnableSideShow()
	{
		bool canEnable = false;
		// A side show needs this client to have seen its cards, more than two active players, and
		// a previous player who has also seen theirs. With exactly two active players,
		// showControls falls through to canEnableShow instead.
		bool isPlayerSeen = (bool)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS];
		List<PhotonPlayer> players = getActivePlayers ();
		if (isPlayerSeen == true && players.Count > 2)
		{
			PhotonPlayer prevPlayer = getPreviousPlayerEx();
			if(prevPlayer != null)
				canEnable = (bool)prevPlayer.customProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS];
		}
		
		return canEnable;
	}
	
	private bool canEnableShow()
	{
		List<PhotonPlayer> players = getActivePlayers ();
		// Show is offered only when exactly two players remain active.
		return (players.Count == 2)? true : false;
	}

	public PhotonPlayer processOnShow(PhotonPlayer[] players)
	{
		LogDebug.Log("processOnShow");

		PhotonPlayer winner = null;
				
		//Calculate hand type of active players
		//Get the active players
		List<PhotonPlayer> activePlayers = new List<PhotonPlayer>();		
		activePlayers = getActivePlayers ();
		
		// With fewer than two active players no hand is ranked and null is returned.
		if(activePlayers.Count > 1)
		{
			List<Constants.HandType> handList = new List<Constants.HandType>();
			TeenPatti tp = new TeenPatti();
			
			// handList[i] holds the hand type of activePlayers[i], and both the winner lookup and
			// the tie filter depend on that alignment.
			foreach(PhotonPlayer player in activePlayers)
			{
				//Get the cards dealt 
				string cards = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
				LogDebug.Log ("ID: " + player.ID + " Cards: " + cards);
				List<GameObject> objCards = getCardsObjFromString(cards);
							
				//Calculdate the hand type
				handList.Add(tp.getHandType(objCards));
			}
			
			// The first player holding the top type is picked. For example, types [Pair, Trail,
			// Trail] give index 1, and because two players hold Trail the high-card branch decides
			// between players 1 and 2.
			int highTypeIndex = getHighestHandTypeIndex (handList);
			Constants.HandType highHandType = handList[highTypeIndex];
			List<Constants.HandType> list = handList.FindAll (delegate(Constants.HandType p) { return p == highHandType; });
			
			// A single holder of the top type wins outright with that type's display name. A tie,
			// or a table where the best hand is only HighCard, goes to card-by-card comparison,
			// and the win type is then stored as "HighCard".
			if(list.Count == 1 && highHandType != Constants.HandType.HighCard)
			{	
				LogDebug.Log ("======Comparing Conditions =======");
				winner = activePlayers[highTypeIndex];
				updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE, getHandTypeStr(handList[highTypeIndex]),winner);
			}
			else
			{
				LogDebug.Log ("======Comparing High Cards=======");
				// Only the players holding the top hand type compare their cards.
				winner = getHighCardPlayer(activePlayers.FindAll(delegate(PhotonPlayer p) { return handList[activePlayers.IndexOf(p)] == highHandType; }));
				updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE, "HighCard",winner);
			}
		}

		return winner;
	}
	
	private PhotonPlayer getHighCardPlayer(List<PhotonPlayer> playerList)
	{
		List<Gamer> gamers = new List<Gamer> ();
		foreach(PhotonPlayer player in playerList)
		{
			string cards = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
			List<GameObject> objCards = getCardsObjFromString(cards);

			// Each candidate is wrapped in a throwaway GameObject that carries a Gamer component,
			// because getHighestCardGamer compares Gamer instances.
			GameObject obj = new GameObject();
			Gamer gamer = obj.AddComponent<Gamer>();
			gamer.updateDetails(player);
			gamer.setCards(objCards);
			gamers.Add(gamer);
		}
		
		TeenPatti tp = new TeenPatti ();
		Gamer highGamer = tp.getHighestCardGamer (gamers);
		// The winner is mapped back to its PhotonPlayer before the temporary objects are
		// destroyed.
		PhotonPlayer pp = getPhotonPlayer (highGamer);
		foreach(Gamer gamer in gamers)
		{
			Destroy(gamer.gameObject);
		}
		return pp;
	}
	
	private List<GameObject> getCardsObjFromString(string cardStr)
	{
		List<GameObject> cards = new List<GameObject> ();

		// A null or empty string gives an empty list.
		if (cardStr != null && !string.IsNullOrEmpty(cardStr))
		{
			// Cards are separated by ':' and empty pieces are skipped, so a trailing separator
			// adds no card. Each piece is read for both rank and suit, and the matching object
			// comes from DeckManager.
			string[] cardList = cardStr.Split (':');
			foreach(string str in cardList)
			{
				if(!string.IsNullOrEmpty(str))
				{
					Card.RANK myRank = CardManager.Instance.getRank(str);
					Card.SUIT mySuit = CardManager.Instance.getSuit(str);
					GameObject card = DeckManager.Instance.GetCard(mySuit, myRank);
					cards.Add(card);
				}
			}
		}
		
		return cards; 
	}
	
	public int getHighestHandTypeIndex(List<Constants.HandType> list)
	{
		// Hand types are ranked by their enum's numeric values. The strict > keeps the first index
		// on ties, e.g. [2, 5, 5] returns 1. An empty list returns -1.
		int index = -1;
		int max = int.MinValue;
		
		for(int count=0; count<list.Count; count++)
		{
			Constants.HandType type = list[count];
			if((int)type > max)
			{
				max = (int)type;
				index = count;
			}
		}
		return index;
	}

	private string getHandTypeStr(Constants.HandType type)
	{
		// Any type not listed below is shown as "none".
		string str = "none";

		if(type == Constants.HandType.HighCard)
		{
			str = "High Card";
		}
		else if(type == Constants.HandType.Pair)
		{
			str = "Pair";
		}
		else if(type == Constants.HandType.PureSequence)
		{
			str = "Pure Sequence";
		}
		else if(type == Constants.HandType.SameColor)
		{
			str = "Same Color";
		}
		else if(type == Constants.HandType.Sequence)
		{
			str = "Sequence";
		}
		else if(type == Constants.HandType.Trail)
		{
			str = "Trail";
		}

		return str;
	}

	private void showSideShowRejectedDlg(string msg)
	{
		GameObject message = mSideShowRejectDlg.transform.FindChild("Message").gameObject;
		message.GetComponent<UILabel>().text = msg;
		mSideShowRejectDlg.SetActive(true);
	}

	public void hideSideShowRejectDlg()
	{
		mSideShowRejectDlg.SetActive(false);
	}

	private void showSideShowDlg(string msg)
	{
		GameObject message = mSideShowDlg.transform.FindChild("Message").gameObject;
		message.GetComponent<UILabel>().text = msg;
		// Opening the request dialog also hides any rejection dialog still on screen.
		mSideShowDlg.SetActive(true);
		mSideShowRejectDlg.SetActive(false);
	}
	
	private void hideSideShowDlg()
	{
		mSideShowDlg.SetActive(false);
	}

	public void onSideShowAccept()
	{
		// Started by name, so it can also be stopped by the name "acceptSideShow".
		StartCoroutine ("acceptSideShow");
	}

	/// <summary>
	/// Runs on the client that was asked for the side show. It reveals the requester's cards here,
	/// tells only the requester that the request was accepted, and then ranks the two hands itself.
	/// </summary>
	private IEnumerator acceptSideShow(){
		hideSideShowDlg();
		turnUpCards(mSideShowReqPlayer);
		photonView.RPC("onAcceptSideShow", mSideShowReqPlayer, PhotonNetwork.player);
		string othPlayerCards = (string)mSideShowReqPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
		string thisPlayerCards = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
		Gamer otherPlayer = new Gamer(null);
		otherPlayer.setCards(getCardsObjFromString(othPlayerCards));
		Gamer thisPlayer = new Gamer(null);
		thisPlayer.setCards(getCardsObjFromString(thisPlayerCards));
		
		TeenPatti tp = new TeenPatti();
		Constants.HandType otherHandType = tp.getHandType(otherPlayer.getCards());
		tp = new TeenPatti();
		Constants.HandType thisHandType = tp.getHandType(thisPlayer.getCards());
		
		// A higher hand type wins outright. In the onResponseToSideShow RPCs the third argument
		// marks the request as accepted and the fourth is true exactly when this client lost. This
		// client then packs, and the requester's cards go face down but stay visible. The
		// two-second pause leaves the revealed cards on screen before the result is sent.
		if(otherHandType > thisHandType)
		{
			yield return new WaitForSeconds(2);
			photonView.RPC("onResponseToSideShow", PhotonTargets.Others, PhotonNetwork.player, mSideShowReqPlayer, true, true);
			mBoardNotification.setText("You Lost in Side Show");
			forcePack();
			turndownCards(mSideShowReqPlayer, true);
		}
		else if(otherHandType < thisHandType)
		{
			yield return new WaitForSeconds(2);
			photonView.RPC("onResponseToSideShow", PhotonTargets.Others, PhotonNetwork.player, mSideShowReqPlayer, true, false);
			mBoardNotification.setText("You Win in Side Show");
			
		}
		else
		{
			// With equal hand types the two hands are compared card by card, and the result is
			// sent without the pause.
			List<Gamer> gamers = new List<Gamer>();
			gamers.Add (otherPlayer);
			gamers.Add (thisPlayer);
			
			tp = new TeenPatti();
			Gamer winner = tp.getHighestCardGamer (gamers);
			if(winner.Equals (otherPlayer))
			{
				photonView.RPC("onResponseToSideShow", PhotonTargets.Others, PhotonNetwork.player, mSideShowReqPlayer, true, true);
				mBoardNotification.setText("You Lost in Side Show");
				forcePack();
			}
			else if(winner.Equals (thisPlayer))
			{
				photonView.RPC("onResponseToSideShow", PhotonTargets.Others, PhotonNetwork.player, mSideShowReqPlayer, true, false);
				mBoardNotification.setText("You Win in Side Show");
			}
		}
	}

	public void onSideShowReject()
	{
		hideSideShowDlg();
		// Sends "not accepted" and "not lost" to the other clients.
		photonView.RPC ("onResponseToSideShow", PhotonTargets.Others, PhotonNetwork.player, mSideShowReqPlayer, false, false);
	}

	public void updatePlayerStatus(string seatTag, string status)
	{
		UnityEngine.Debug.Log ("updatePlayerStatus: " + seatTag);
		if(!string.IsNullOrEmpty(seatTag))
		{
			GameObject seat = GameObject.FindGameObjectWithTag(seatTag);
			if(seat != null)
			{
				PlayerPosition position = seat.GetComponent<PlayerPosition>();
				// The status text replaces whatever the seat's amount label showed.
				position.mAmount.text = status;
			}
		}
	}

	private void movebackCards(PhotonPlayer player)
	{
		LogDebug.Log ("moveBackCards");
		string propKey = Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS;
		if(player.customProperties.ContainsKey(propKey))
		{
			string cards = (string)player.customProperties [propKey];
			if(!string.IsNullOrEmpty(cards))
			{
				LogDebug.Log ("moveBAckCards: " + cards);
				List<GameObject> objCards = getCardsObjFromString (cards);
				foreach(GameObject card in objCards)
				{
					// Each card goes back under the deck's starting position, face down and
					// hidden.
					card.transform.parent = DeckManager.Instance.mDeckInitialPos.transform;
					CardManager.Instance.TurnDownCard(card);
					card.SetActive(false);
				}
			}
		}
	}

	private void turndownCards(PhotonPlayer player, bool isEnable)
	{
		string propKey = Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS;
		if(player.customProperties.ContainsKey(propKey))
		{
			string cards = (string)player.customProperties [propKey];
			List<GameObject> objCards = getCardsObjFromString (cards);
			foreach(GameObject card in objCards)
			{
				CardManager.Instance.TurnDownCard(card);
				// Cards are turned face down and then shown or hidden according to isEnable.
				card.SetActive(isEnable);
			}
		}
	}
	
	private void turnUpCards(PhotonPlayer player)
	{
		// This cast reads the cards property directly; when the value is null or empty no cards
		// are turned.
		string cards = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];				
		List<GameObject> objCards = getCardsObjFromString (cards);
		foreach(GameObject card in objCards)
		{
			CardManager.Instance.TurnUpCard(card);
			CardManager.Instance.setCardEnabled(card, true);
		}
	}
	

	/// <summary>
	/// Packs this client the same way onPack does: it sets the property, broadcasts "PACKED",
	/// returns the cards and dims the seat. It neither checks for a last remaining player nor ends
	/// the turn.
	/// </summary>
	private void forcePack()
	{
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, PhotonNetwork.player);
		string seatTag = (string)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
		photonView.RPC ("onUpdatePlayerPlayStatus", PhotonTargets.All, PhotonNetwork.player, seatTag, "PACKED");
		turndownCards (PhotonNetwork.player, false);
		movebackCards (PhotonNetwork.player);
		updateSeatAlpha(PhotonNetwork.player, seatTag, true);
	}
#endregion
#region Listeners

	public void onNotificationDlgOK()
	{
		mNotificationDlg.hide ();
		if(mShouldQuitScene == true)
		{
			// The stored flag of 1 is saved before the scene changes, so it has been written by
			// the time PostLoginScene loads.
			PlayerPrefs.SetInt(Constants.PREF_KEY_IS_FROM_GAME_SCENE, 1);
			PlayerPrefs.Save();
			Application.LoadLevel("PostLoginScene");
		}
	}

	public void onTimeOut()
	{
		LogDebug.Log ("onTimeOut");
		//If seat owner missed his 30sec, hence pack his cards
		if (mIsMyTurn == true && !mIsSideShowRequested)
		{
			LogDebug.Log ("onTimeOut hence packing");
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, PhotonNetwork.player);
			string seatTag = (string)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			photonView.RPC ("onUpdatePlayerPlayStatus", PhotonTargets.All, PhotonNetwork.player, seatTag, "TIMED OUT");

			deHighlightSeat(seatTag);
			mSeeCardsButton.SetActive(false);	//See button would be visible for seat owner

			turndownCards (PhotonNetwork.player, false);
			movebackCards(PhotonNetwork.player);
			updateSeatAlpha(PhotonNetwork.player, seatTag, true);
			int playerCount = getActivePlayersCount();
			
			// If one active player remains, they win the current board amount. Otherwise the turn
			// passes on.
			if(playerCount == 1) //last player standing
			{	
				hideControls();
				hidePlayTimer();
				mTimerUI.SetActive(false);
				PhotonPlayer winner = getActivePlayers()[0];
				string seatTagWinner = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
				photonView.RPC ("onAnnounceWinner", PhotonTargets.All, winner, seatTagWinner, mBootAmount);
			}
			else
			{
				onMyTurnOver ();
			}
		}
		else if(mIsSideShowRequested == true)
		{
			LogDebug.Log ("No response for side-show req.");
			// The request flag is cleared before notifying, so a second timeout does not repeat
			// the denial.
			mIsSideShowRequested = false;
			string reqPlayer = PhotonNetwork.player.name;
			string reqteePlayer = mSideShowRequestee.name;
			string reqMessage = "Side show request denied!";
			photonView.RPC("onNotofication", PhotonTargets.Others, "Side show request denied for " + reqPlayer + " from " + reqteePlayer);
			this.showSideShowRejectedDlg(reqMessage);
			onMyTurnOver();
		}
		//If This client was master client, they do the processing for the seat occupier and move ahead with TurnOverRPC
		else if(PhotonNetwork.isMasterClient == true)
		{
			// The master writes the packed flag into another player's properties and drives their
			// turn change through the onEndPlayTimer and onTurnOver RPCs.
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, mCurrentPlayer);
			string seatTag = (string)mCurrentPlayer.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			photonView.RPC ("onUpdatePlayerPlayStatus", PhotonTargets.All, mCurrentPlayer, seatTag, "TIMED OUT");

			deHighlightSeat(seatTag);
			turndownCards (mCurrentPlayer, false);
			movebackCards (mCurrentPlayer);
			updateSeatAlpha(mCurrentPlayer, seatTag, true);

			int playerCount = getActivePlayersCount();
			if(playerCount == 1)
			{	//last player standing
				hideControls();
				hidePlayTimer();
				mTimerUI.SetActive(false);
				PhotonPlayer winner = getActivePlayers()[0];
				string seatTagWinner = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
				photonView.RPC ("onAnnounceWinner", PhotonTargets.All, winner, seatTagWinner, mBootAmount);
			}
			else
			{
				photonView.RPC ("onEndPlayTimer", PhotonTargets.All);
				photonView.RPC ("onTurnOver", PhotonTargets.All, mCurrentPlayer);
			}
		}
	}

	private void show(PhotonPlayer player, int betAmount, bool isPotLimitExceeded)
	{
		if(isPotLimitExceeded == true){
			mBoardNotification.setText("Pot Limit Exceeded!");
		}else {
			mBoardNotification.setText("Show by " + player.name);
		}
		hideControls();
		mIsShowPlayTimer = false;
		mTimerUI.SetActive(false);
		mSeeCardsButton.SetActive (false);
		// The pot is worked out before displayBetOnBoard adds the bet to mBootAmount. With 500 on
		// the board and a bet of 50, both pot and mBootAmount end up at 550. When the pot limit is
		// exceeded, no bet is added and the pot is the current board amount.
		long pot = mBootAmount;
		if(isPotLimitExceeded == false){		
			pot = mBootAmount + betAmount;
			string boardTag = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			spawnBetChip(boardTag, betAmount, true);
			displayBetOnBoard((betAmount), true);
		}
		// Only the master client ranks the hands. A null winner is still broadcast with an empty
		// seat tag, and announceWinner then returns early.
		if (PhotonNetwork.isMasterClient)
		{
			PhotonPlayer winner = processOnShow (PhotonNetwork.playerList);
			//Need to announce winner
			string seatTag = string.Empty;
			if (winner != null) {
				seatTag = (string)winner.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			}
			photonView.RPC ("onAnnounceWinner", PhotonTargets.All, winner, seatTag, pot);
		}
	}
	
	private void announceWinner(PhotonPlayer winner, string winnerSeat, long winAmount)
	{
		// A null winner returns before any table state or the timer is reset.
		if (winner == null) {
						return;
				}
		string winningType = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE];
		if(string.IsNullOrEmpty(winningType))
		{
			mBoardNotification.setText(" Winner: " + winner.name);
		}
		else 
		{
			mBoardNotification.setText(" Winner: " + winner.name + " Type: " + winningType);
		}
		
		misPreparingForNewGame = true;
		mSeeCardsButton.SetActive (false);
		mIsShowPlayTimer = false;
		mTimerUI.SetActive(false);
		hideSideShowRejectDlg();
		hideControls();
		LogDebug.Log ("RPC: onAnnounceWinner: seat: " + winnerSeat);
		// The win streak is read before it is updated. XP is awarded when the stored count is
		// already above 1, so a stored 2 becomes 3 and earns the bonus, which means from the third
		// win in a row. A loss resets the streak to 0.
		int contWinCount = PlayerPrefs.GetInt ("contWinCount", 0);
		if(winner.ID == PhotonNetwork.player.ID) //if this client is winner, update client about money
		{
			playSound(Constants.SFX_WIN);
			// Only the winner's own client adds winAmount to its money and publishes the new
			// total.
			long playerMoney = mThisPlayer.getPlayerMoney() + winAmount;
			mThisPlayer.mMoney = playerMoney;
			
			updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, winner);
			mMyWinAnimator.SetActive(true);
			PlayerPrefs.SetInt("contWinCount", contWinCount +1);
			if (contWinCount > 1) {
				updateXP(Constants.XP_CONTINUOUS_WINS);
			}
		}
		else //else, the client is loser, play sound.
		{
			playSound(Constants.SFX_LOSE);
			GameObject seat = GameObject.FindGameObjectWithTag(winnerSeat);
			PlayerPosition playerPos = seat.GetComponent<PlayerPosition>();
			mMyWinAnimator.SetActive(false);
			playerPos.mWinAnimator.SetActive(true);
			PlayerPrefs.SetInt("contWinCount", 0);
		}
		mWinsValue.text = PlayerPrefs.GetInt ("contWinCount", 0).ToString ();

		PlayerPrefs.Save ();
		List<PhotonPlayer> activePlayers = getActivePlayers();
		foreach(PhotonPlayer player in activePlayers)
		{
			turnUpCards(player);
		}
		updatePlayerDetails (winner, winAmount);
		// Removes this player's buffered RPCs so that clients joining later do not replay this
		// hand's calls.
		PhotonNetwork.RemoveRPCs (PhotonNetwork.player);
		
		if(PhotonNetwork.isMasterClient)
		{
			// The master marks dealing as under way and starts the next game after five seconds.
			updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, true, PhotonNetwork.player);
			this.Invoke("newGameStartTimer", 5f);	
		}
	}
	
	public void onPack()
	{
		LogDebug.Log ("onPack");
		// Packing is ignored outside this client's turn.
		if (mIsMyTurn == true)
		{
			playSound(Constants.SFX_PACK);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, PhotonNetwork.player);
			string seatTag = (string)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			photonView.RPC ("onUpdatePlayerPlayStatus", PhotonTargets.All, PhotonNetwork.player, seatTag, "PACKED");
			photonView.RPC("onDeActivateGift", PhotonTargets.All, seatTag);
			deHighlightSeat(seatTag);
			mSeeCardsButton.SetActive(false);	

			turndownCards(PhotonNetwork.player, false);
			movebackCards (PhotonNetwork.player);
			updateSeatAlpha(PhotonNetwork.player, seatTag, true);
			int playerCount = getActivePlayersCount();

			if(playerCount == 1) //last player standing
			{
				hideControls();
				hidePlayTimer();
				mTimerUI.SetActive(false);
				PhotonPlayer winner = getActivePlayers()[0];
				string seatTagWinner = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];

				// The win type is cleared so that announceWinner shows only the winner's name for
				// a win by default.
				updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE, string.Empty, winner);
				photonView.RPC ("onAnnounceWinner", PhotonTargets.All, winner, seatTagWinner, mBootAmount);
			}
			else
			{
				onMyTurnOver ();
			}
		}
	}
	
	public void onIncrementBet()
	{
		LogDebug.Log ("onIncrementBet: " + mIsMyTurn);
		// The click sound plays even when the raise is refused.
		playSound(Constants.SFX_BUTTON_CLICK);
		if(mIsMyTurn == true && mThisPlayer.canIncrementBet() == true)
		{
			// A raise can be made once per turn: afterwards Increment is dimmed and Decrement is
			// lit. The new stake is broadcast through the blind or the seen RPC, depending on how
			// this player is playing.
			mThisPlayer.incrementBet();
			int amount = mThisPlayer.getBetAmount();
			displayPlayerBetAmount (amount);
			
			mThisPlayer.setCurrentStake(amount);
			if(mThisPlayer.isPlayingBlind() == true)
			{
				photonView.RPC("onUpdateBlindStake", PhotonTargets.All, amount);
			}
			else
			{
				photonView.RPC ("onUpdateSeenStake", PhotonTargets.All, amount);
			}
			
			disableButton(mControls.transform.FindChild("Increment").gameObject);
			enableButton(mControls.transform.FindChild ("Decrement").gameObject);
		}
		else
		{
			LogDebug.Log (" CAN'T INCREMENT");
		}
	}
	
	public void onDecrementBet()
	{
		LogDebug.Log("onDecrementBet");
		// Decrement works only after a raise this turn, and it restores the Increment button.
		if(mIsMyTurn == true && mThisPlayer.hasIncrementedBet() == true)
		{
			playSound(Constants.SFX_BUTTON_CLICK);
			mThisPlayer.decrementBet();
			
			int amount = mThisPlayer.getBetAmount();
			mThisPlayer.setCurrentStake(amount);
			
			displayPlayerBetAmount (amount);
			
			if(mThisPlayer.isPlayingBlind() == true)
			{
				photonView.RPC("onUpdateBlindStake", PhotonTargets.All, amount);
			}
			else
			{
				photonView.RPC ("onUpdateSeenStake", PhotonTargets.All, amount);
			}
			
			disableButton(mControls.transform.FindChild ("Decrement").gameObject);
			enableButton(mControls.transform.FindChild("Increment").gameObject);
		}
		else
		{
			LogDebug.Log (" CAN'T DECREMENT");
		}
	}
	
#endregion
}
