/*
 * Joins a Photon room, publishes this player's state as custom properties, negotiates seats
 * through the master client and handles the PunRPC calls that drive a card round. On joining, the
 * player's property table is either built fresh or has its existing keys reset, and the master
 * also loads the dealer and table settings and sends them to the others. A seat tap goes to the
 * master, which reserves the seat in mOccupiedSeats and answers; the seated client then publishes
 * its seat properties and broadcasts onPlayerSeated. Boot collection, turns, timers, stakes, side
 * shows, winners and the reset between rounds arrive as RPCs whose string names in photonView.RPC
 * must match the method names here. playerSeated and the round handlers read seat tag, name, money
 * and the on-board, packed and game-started flags from those property keys.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public partial class GamePlayScriptM : Photon.MonoBehaviour {

	///-----------------------------------------------------------
	///Photon callBacks
	///-----------------------------------------------------------
	void OnJoinedRoom () {
		mStatusLabel.text = "Joined Room";
		mProgressDlg.setMessage ("Joined Room");

		LogDebug.Log ("OnJoinedRoom: Name: " + PhotonNetwork.room.name);

		// Properties already on the player are kept as a table, but each listed key is
		// overwritten. Flags go false, XP goes to 0, and the picture and stats come from
		// mThisPlayer. Seat tag, seat position, name, money and cards are blanked to empty or -1
		// until a seat is granted.
		if (PhotonNetwork.player.customProperties != null && PhotonNetwork.player.customProperties.Count > 0) {
			LogDebug.Log ("HERE 1");
			LogDebug.Log (PhotonNetwork.player.customProperties.ToStringFull ());
			mCustProperties = PhotonNetwork.player.customProperties;

			// Each key goes through ContainsKey and then either the indexer or Add, because Add on
			// a key that already exists throws in this dictionary-based Hashtable.
			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_OFFLINE)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_OFFLINE] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_OFFLINE, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC] = mThisPlayer.mProfilePicUrl;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC, mThisPlayer.mProfilePicUrl);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LEVEL)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_LEVEL] = mThisPlayer.mLevel;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LEVEL, mThisPlayer.mLevel);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON] = mThisPlayer.mHandsWon;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON, mThisPlayer.mHandsWon);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED] = mThisPlayer.mHandsPlayed;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED, mThisPlayer.mHandsPlayed);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON] = mThisPlayer.mLargestPotWon;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON, mThisPlayer.mLargestPotWon);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL] = mThisPlayer.mHighestChipLevel;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL, mThisPlayer.mHighestChipLevel);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG] = string.Empty;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG, string.Empty);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS)) {
				// -1 stands for no sitting position here; onResponseToSeatRequest writes the real
				// position from mSeatTagToPosMap.
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS] = -1;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS, -1);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME] = string.Empty;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME, string.Empty);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY] = string.Empty;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, string.Empty);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, false);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS] = string.Empty;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS, string.Empty);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_XP)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_XP] = 0;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_XP, 0);
			}

			if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS)) {
				mCustProperties [Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS] = false;
			} else {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, false);
			}

			// The Facebook id key is touched only for non-guests, so a guest's table never gains
			// it in this branch.
			if (!mIsGuest) {
				if (mCustProperties.ContainsKey (Constants.PHOTON_CUST_PROP_KEY_PLAYER_FB_ID)) {
					mCustProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_FB_ID] = string.Empty;
				} else {
					mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_FB_ID, mThisPlayer.mFBId);
				}			
			}

			// SetCustomProperties sends the table to the server, and from there it reaches the
			// other clients, which read this player's state only through these keys.
			PhotonNetwork.player.SetCustomProperties (mCustProperties);

			LogDebug.Log (PhotonNetwork.player.customProperties.ToStringFull ());
		} else {
			LogDebug.Log ("HERE 2");
			// On a first join the table is built from scratch, filled from mThisPlayer's own seat
			// tag, position, upper-cased name, money and XP instead of blanks.
			mCustProperties = new ExitGames.Client.Photon.Hashtable ();
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_OFFLINE, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC, mThisPlayer.mProfilePicUrl);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LEVEL, mThisPlayer.mLevel);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON, mThisPlayer.mHandsWon);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED, mThisPlayer.mHandsPlayed);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON, mThisPlayer.mLargestPotWon);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL, mThisPlayer.mHighestChipLevel);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG, mThisPlayer.mSeatTag);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS, mThisPlayer.mSittingPosition);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME, mThisPlayer.mName.ToUpper ());
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, mThisPlayer.mMoney);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, false);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS, string.Empty);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_XP, mThisPlayer.mXP);
			mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, false);

			if (!mIsGuest) {
				mCustProperties.Add (Constants.PHOTON_CUST_PROP_KEY_PLAYER_FB_ID, mThisPlayer.mFBId);
			}

			PhotonNetwork.player.SetCustomProperties (mCustProperties);
		}

		LogDebug.Log ("OnJoinedRoom");

		// Only the master picks the dealer. OthersBuffered keeps the onUpdateDealerInfo call on
		// the server and replays it to clients that join later, so each of them loads the same
		// dealer name and deal count.
		if (PhotonNetwork.isMasterClient) {
			loadDealer (string.Empty);
			photonView.RPC ("onUpdateDealerInfo", PhotonTargets.OthersBuffered, mDealerName, mDealerDealCount);
			loadTableProperties ();
			showTableProperties ();
		} else {
			LogDebug.Log ("Player Joined Room");
		}

		mProgressDlg.hide ();
		mIsShowingDlg = false;

		// After the progress dialog closes, the free seats are offered with their sit-here
		// animations.
		showAllSitHereAnims ();

		mXPValue.text = mThisPlayer.mXP.ToString ();
		mLevelValue.text = mThisPlayer.mLevel.ToString ();
		// The wins label is read from the local PlayerPrefs counter "contWinCount", which is 0
		// when unset, not from room properties.
		mWinsValue.text = PlayerPrefs.GetInt ("contWinCount", 0).ToString ();
	}

	/// <summary>
	/// A failed join only shows an error dialog; no retry is started from here.
	/// </summary>
	void OnPhotonJoinRoomFailed() {
		LogDebug.Log ("onPhotonJoinRoomFailed: ");
		mProgressDlg.hide ();
		mNotificationDlg.show ("Error", "Could not join the room, try again!");
	}

	/// <summary>
	/// When a random join fails, the code falls back to connectToOrCreateRoom instead of reporting
	/// an error.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		LogDebug.Log ("OnPhotonRandomJoinFailed: ");
		connectToOrCreateRoom ();
	}

	void OnLeftRoom () {
		LogDebug.Log ("Left Room");
		mStatusLabel.text = "Left Room";
	}

	void OnLeftLobby () {
		LogDebug.Log ("Left Lobby");
		mStatusLabel.text = "Left Lobby";
	}

	/// <summary>
	/// Tapping a seat while seated in a started game opens that seat's player details. While not
	/// seated, the master reserves and grants the seat to itself directly, and any other client
	/// asks the master through requestSeat, which answers with responseToSeatRequest. When the
	/// master taps a seat that is already taken, nothing happens.
	/// </summary>
	public void onSeatSelected(GameObject seatObj) {
		LogDebug.Log ("onSeatSelected: " + seatObj.tag);
		string mSelectedSeatTag = seatObj.tag;

		LogDebug.Log ("ONSEAT: mIsGameStarted: " + mIsGameStarted);
		if (mIsSeated && mIsGameStarted) {
			showPlayerDetails (mSelectedSeatTag);
		}

		if (PhotonNetwork.connected && PhotonNetwork.inRoom && !mIsSeated) {
			if (PhotonNetwork.isMasterClient) {
				if (isSeatAvailable (mSelectedSeatTag)) {
					onResponseToSeatRequest (true, mSelectedSeatTag);
				}
			} else {
				photonView.RPC ("requestSeat", PhotonNetwork.masterClient, PhotonNetwork.player, mSelectedSeatTag);
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke in onBeginGame, so renaming this method breaks that call
	/// without a compile error.
	/// </summary>
	private void updateOtherPlayerCards() {
		StartCoroutine (dealEx ());
	}

	/// <summary>
	/// Deals the other players' hands visually, player by player, from the card string in each
	/// player's PHOTON_CUST_PROP_KEY_PLAYER_CARDS property.
	/// </summary>
	private System.Collections.IEnumerator dealEx() {
		// Waits one frame before reading any properties.
		yield return null;

		Debug.Log ("*****DealEx********");

		PhotonPlayer[] players = PhotonNetwork.playerList;
		foreach (PhotonPlayer player in players) {

			string playerCards = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
			Debug.Log ("CARDS: " + playerCards);

			// Every player in the list costs 0.2 s, including those with no cards.
			yield return new WaitForSeconds (0.2f);


			if (!string.IsNullOrEmpty (playerCards)) {
				List<GameObject> cards = getCardsObjFromString (playerCards);

				// A string that parses to anything other than three cards is read once more after
				// 1.2 s. If the new string is empty, the first parse is kept, and whatever list
				// results is dealt as is.
				if (cards.Count != 3) {
					yield return new WaitForSeconds (1.2f);

					playerCards = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
					if (!string.IsNullOrEmpty (playerCards)) {
						cards.Clear ();
						cards = getCardsObjFromString (playerCards);
					}
				}

				Debug.Log ("Length: " + cards.Count);
				// Cards are dealt 0.2 s apart. For example, a full three-card hand takes 0.2 + 3 ×
				// 0.2 = 0.8 s when no re-read is needed.
				for (int i = 0; i < cards.Count; i++) {
					Card card = cards [i].GetComponent<Card> ();
					yield return new WaitForSeconds (0.2f);
					dealCardEx (player, card.GetSuitString (), card.GetRankString ());
				}
			}
		}
	}

	private void onResponseToSeatRequest(bool isAvailable, string seatTag){
		string isGameStarted = Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED;
		// The grant applies only once: a client that is already seated, disconnected or outside a
		// room ignores a late or repeated answer.
		if (PhotonNetwork.connected && PhotonNetwork.inRoom && !mIsSeated && isAvailable) {
			mIsSeated = true;

			// The game-started state is taken from the master's property, not from local state, so
			// a player seating mid-round learns to wait.
			mIsGameStarted = (bool) PhotonNetwork.masterClient.customProperties [isGameStarted];

			// Two lookups are made: the seat object's tag maps to the player tag, and the player
			// tag maps to the sitting position.
			mThisPlayer.mSeatTag = mSeatToTagMap [seatTag];
			mThisPlayer.mSittingPosition = mSeatTagToPosMap [mThisPlayer.mSeatTag];

			// The chat input colour follows the chosen seat.
			mChatTextColor = ColorToHex (mSeatToChatTxtColorMap [mThisPlayer.mSeatTag]);
			mChatPanel.mChatInput.setTextColor (mChatTextColor);

			// These writes come before playerSeated, which reads this player's seat tag, name,
			// money and picture back from its own custom properties.
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG, mThisPlayer.mSeatTag, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS, mThisPlayer.mSittingPosition, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME, mThisPlayer.mName, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, mThisPlayer.mMoney, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, false, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, false, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS, string.Empty, PhotonNetwork.player);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED, true, PhotonNetwork.player);

			if (!mIsGuest) {
				mThisPlayer.updateDetails (PhotonNetwork.player);
			}

			// A player seating during a round is not put on board, so it takes no part until the
			// next round.
			if (!mIsGameStarted) {
				LogDebug.Log ("PLAYER ONBOARD");
				updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD, true, PhotonNetwork.player);
			} else {
				mBoardNotification.setText ("Please wait till the next round.");
			}

			swapSeats (mThisPlayer.mSeatTag);

			mThisPlayer.setMaxBet (mMaxBet);
			hideAllSitHereAnims ();

			showInviteFriendsIcon ();

			// The seat is shown locally first. onPlayerSeated is then buffered for the others, so
			// clients joining later also draw this seat.
			playerSeated (PhotonNetwork.player);

			photonView.RPC ("onPlayerSeated", PhotonTargets.OthersBuffered, PhotonNetwork.player);
		}
	}

	/// <summary>
	/// Master only. seatTag is the seat object's tag; mOccupiedSeats holds the player tags it maps
	/// to. A free seat is taken at once, so a second request for it is refused.
	/// </summary>
	private bool isSeatAvailable(string seatTag){
		string playerTag = mSeatToTagMap [seatTag];
		if (mOccupiedSeats.Contains (playerTag)) {
			return false;
		}
		mOccupiedSeats.Add (playerTag);
		return true;
	}

	/// <summary>
	/// Shows the player's name, chips and picture at the seat. Another player at p3 uses the
	/// "_other" avatar and amount. A picture URL is downloaded; a guest's avatar name loads from
	/// Resources. On the master, two seated players start the first round's countdown.
	/// </summary>
	private void playerSeated(PhotonPlayer player){
		string seatTag = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
		LogDebug.Log ("playerSeated: " + player.name + " " + seatTag);
		GameObject seat = GameObject.FindGameObjectWithTag (seatTag);
		// For example, another player at p3 uses "Amount_other" and "Avatar_other", while this
		// player at p3, or anyone at p1, uses the plain child names.
		string suffix = (seatTag.Equals ("p3") && player.ID != PhotonNetwork.player.ID) ? "_other" : string.Empty;

		seat.transform.FindChild ("Status").GetComponent<UILabel> ().text = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_NAME];
		// The money property is unboxed as long, so it must hold a long by the time this runs.
		seat.transform.FindChild ("Amount" + suffix).GetComponent<UILabel> ().text = "$" + (long)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY];

		GameObject avatar = seat.transform.FindChild ("Seat").transform.FindChild ("Avatar" + suffix).gameObject;
		avatar.SetActive (true);
		string pic = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_PIC];
		// A picture value starting with "http" is downloaded; any other value is treated as a
		// texture name under Resources/avatars.
		if (pic.StartsWith ("http")) {
			avatar.GetComponent<ImageDownloader> ().download (pic);
		} else {
			avatar.GetComponent<UITexture> ().mainTexture = Resources.Load ("avatars/" + pic, typeof(Texture2D)) as Texture2D;
		}

		hideAllSitHereAnim (seatTag);
		hideInviteFriendIcon (seatTag);

		if (PhotonNetwork.isMasterClient) {
			if (!mOccupiedSeats.Contains (seatTag)) {
				mOccupiedSeats.Add (seatTag);
			}

			// The countdown sets the master's game-started flag at once, so it runs only once.
			bool isGameStarted = (bool)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED];
			if (getSeatedPlayers ().Count >= 2 && !isGameStarted) {
				StartCoroutine (showGameStartTimer (string.Empty));
			}
		}
	}


	///-----------------------------------------------------------
	///RPC callBacks 
	///-----------------------------------------------------------
	[PunRPC]
	private void showResult(string str) {

	}

	[PunRPC]
	private void updateBoardNotification(string msg){
		mBoardNotification.setText (msg);
	}

	[PunRPC]
	private void requestSeat(PhotonPlayer player, string seatTag){
		bool isAvailable = isSeatAvailable (seatTag);
		int activePlayersCount = getActivePlayersCount ();
		if (activePlayersCount == 0) {
			PhotonNetwork.SetMasterClient (player);
		}

		photonView.RPC ("responseToSeatRequest", player, isAvailable, seatTag);
	}

	[PunRPC]
	private void responseToSeatRequest(bool isAvailable, string seatTag){
		onResponseToSeatRequest (isAvailable, seatTag);
	}

	[PunRPC]
	private void onPlayerSeated(PhotonPlayer player){
		playerSeated (player);
	}

	[PunRPC]
	private void onPlayerOffline(PhotonPlayer player){
		LogDebug.Log ("onPlayerOffline " + player.name);
		string seatTag = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
		updatePlayerStatus (seatTag, "OFFLINE");
	}

	[PunRPC]
	private void onKnowYourMaster(PhotonPlayer player){

	}

	[PunRPC]
	private void onUpdateTimeGameStartTimer(int remainingTime, string prefix){
		mBoardNotification.setText (prefix + "Game starts in " + remainingTime);
	}

	[PunRPC]
	private void onUpdateTimeNewGameStartTimer(int remainingTime, string text){
		mBoardNotification.setText (text);
	}

	[PunRPC]
	private void onBeginGame(){

		// Each client sets the local flag and its own game-started property.
		mIsGameStarted = true;
		mBoardNotification.setText ("Game started!");
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, true, PhotonNetwork.player);

		bool isOnBoard = (bool)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD];
		LogDebug.Log ("IS ON BOARD: " + isOnBoard);

		// A client that is not on board and is not preparing a new round gets the other hands
		// dealt to its view one second later, through dealEx.
		if (!isOnBoard && !misPreparingForNewGame) {
			LogDebug.Log ("not on board");
			Invoke ("updateOtherPlayerCards", 1f);
		}
	}

	[PunRPC]
	private void onDealCard(string data){
		Debug.Log ("**CARDS:**" + data);
		StartCoroutine (deal (data));
	}

	[PunRPC]
	private void onSetTableProperties(int bootAmount, long potLimit, int maxBet, bool isNoLimitTable, bool isFastTable) {
		mBootAmount = bootAmount;
		mBootAmountUI = bootAmount;
		mPotLimit = potLimit;
		mMaxBet = maxBet;
		mIsNoLimitTable = isNoLimitTable;
		mIsFastTable = isFastTable;

		mMaxBlinds = 4;
		mBlindStake = (int)mBootAmount;
		mSeenStake = mBlindStake * 2;

		showTableProperties ();
	}

	[PunRPC]
	private void setLastDealingPlayerPos(int pos) {
		mLastDealingPlayerSeatpos = pos;
	}

	[PunRPC]
	private void onSetTurn(PhotonPlayer currentPlayer, PhotonPlayer previousPlayer){
        // After onCollectBootAmount, mBootAmount holds the collected sum. Once it reaches
        // mPotLimit (for example 1000 against a limit of 1000), a show is forced instead of
        // handing out the turn.
        if (mBootAmount >= mPotLimit)
        {
            onShow(true);
        }
        else
        {
            mCurrentPlayer = currentPlayer;
            mPreviousPlayer = previousPlayer;
            hideSideShowDlg();
            hideSideShowRejectDlg();

            string seatTag = (string)currentPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
            GameObject seat = GameObject.FindGameObjectWithTag(seatTag);

            if (seat != null)
            {
                Vector3 timerPos = Vector3.zero;
                // The turn timer sits on the same avatar that playerSeated uses: "Avatar_other"
                // for another player at p3, "Avatar" otherwise.
                if (seatTag.Equals("p3") && currentPlayer.ID != PhotonNetwork.player.ID)
                {
                    timerPos = seat.transform.FindChild("Seat").transform.FindChild("Avatar_other").gameObject.transform.position;
                }
                else
                {
                    timerPos = seat.transform.FindChild("Seat").transform.FindChild("Avatar").gameObject.transform.position;
                }

                mTimerUI.transform.position = new Vector3(timerPos.x, timerPos.y, timerPos.z);

                // On this client's own turn, onMyTurn decides whether the action controls appear.
                if (currentPlayer.ID == PhotonNetwork.player.ID)
                {
                    mIsMyTurn = true;
                    bool showControls = onMyTurn();
                    if (showControls)
                    {
                        this.showControls();
                    }
                }
                else
                {
                    mIsMyTurn = false;
                    highlightSeat(seatTag, false);
                }
            }
        }

	}

	[PunRPC]
	private void onTurnOver(PhotonPlayer curPlayer){
		// Only the master advances the turn; other clients ignore this call.
		if (PhotonNetwork.isMasterClient) {
			onNextPlayerTurn (curPlayer);
		} else {
			
		}
	}

	[PunRPC]
	private void onStartPlayTimer(){
		// Restarts the countdown display from zero with the sprite full. mTempTimer is set to -1
		// before the timer is shown.
		mPlayerTimer = 0F;
		mTempTimer = -1;
		mTimerUI.GetComponent<UISprite> ().fillAmount = 1f;
		mTimerUI.SetActive (true);
		mIsShowPlayTimer = true;
	}

	[PunRPC]
	private void onEndPlayTimer(){
		mTimerUI.SetActive (false);
		mIsShowPlayTimer = false;
	}

	[PunRPC]
	private void onCollectBootAmount(int sumBootAmount, int individualAmount){
		LogDebug.Log ("RPC: onCollectionBootAmount");
		bool isActive = false;
		string key = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED;
		PhotonPlayer player = PhotonNetwork.player;
		if (player != null && player.customProperties != null && player.customProperties.ContainsKey (key)) {
			isActive = (bool)player.customProperties [key];
		}

		if (!isActive) {
			LogDebug.Log ("onCollectionBootAmount: isActive: " + isActive);
			mBootAmount = sumBootAmount;
			mBoardNotification.setText ("Collecting Boot Amount of $" + individualAmount);
			mThisPlayer.setPlayerMoney (mThisPlayer.getPlayerMoney () - individualAmount);
			updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, mThisPlayer.getPlayerMoney (), PhotonNetwork.player);
			collectBootAmount (individualAmount);

			string seatTag = (string)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			photonView.RPC ("onUpdatePlayerPlayStatus", PhotonTargets.All, PhotonNetwork.player, seatTag, "$" + mThisPlayer.getPlayerMoney ().ToString ());
		}
	}

	[PunRPC]
	private void onDisplayBetOnBoard(int bootAmount) {
		// Passes false to displayBetOnBoard, where onUpdateBetOnBoard passes true for the same
		// amount.
		displayBetOnBoard (bootAmount, false);
	}

	[PunRPC]
	private void onEnableSeeButton(){
		string isOnBoardKey = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD;
		string isPackedKey = Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED;
		string isSeatedKey = Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED;
		PhotonPlayer player = PhotonNetwork.player;
		mThisPlayer.setCurrentStake (mBlindStake);
		if (player != null && player.customProperties != null && player.customProperties.ContainsKey (isOnBoardKey) &&
			 player.customProperties.ContainsKey (isPackedKey) && player.customProperties.ContainsKey (isSeatedKey)) {

			if ((bool)player.customProperties [isOnBoardKey] && !(bool)player.customProperties [isPackedKey]) {
				mSeeCardsButton.SetActive (true);
			}
		}
	}

	[PunRPC]
	private void onUpdateBetOnBoard(int bootAmount) {
		displayBetOnBoard (bootAmount, true);
	}

	[PunRPC]
	private void onPlayerBlindChal(PhotonPlayer player, int betAmount){
		string seatTag = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
		spawnBetChip (seatTag, betAmount, true);
	}

	[PunRPC]
	private void onUpdateBlindStake(int stake){
		mBlindStake = stake;
		int seenStake = mBlindStake * 2;
		if (seenStake < mMaxBet) {
			mSeenStake = seenStake;
		}
	}

	[PunRPC]
	private void onUpdateSeenStake(int stake){
		mSeenStake = stake;
		mBlindStake = mSeenStake / 2;
	}

	[PunRPC]
	private void onRequestCards(PhotonPlayer fromPlayer){
	}

	[PunRPC]
	private void onResponseToCardRequest(string cardStr){
	}

	[PunRPC]
	private void onNotofication(string msg){
		mBoardNotification.setText (msg);
	}

	[PunRPC]
	private void onHideNotification(){
		mBoardNotification.setText (string.Empty);
	}

	/// <summary>
	/// Every client resets the finished round: cards back to the deck, chips, gifts, win
	/// animations and statuses cleared, stakes back to the boot, and its own packed, seen and card
	/// properties cleared. The chips and gifts destroy themselves when their tweens end. The
	/// master shuffles, puts the seated players on board and counts down the next round.
	/// </summary>
	[PunRPC]
	private void onPrepareForNewGame(){
		LogDebug.Log ("RPC: onPrepareForNewGame");
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			movebackCards (player);
		}
		mThisPlayer.reset ();
		mSpawnedChips.Clear ();
		mSpawnedGifts.Clear ();
		mMyWinAnimator.SetActive (false);

		// The five seat tags are fixed, and each must exist in the scene, or GetComponent is
		// called on a null object.
		string[] seats = {"p1", "p2", "p3", "p4", "p5"};
		foreach (string seat in seats) {
			PlayerPosition pPos = GameObject.FindGameObjectWithTag (seat).GetComponent<PlayerPosition> ();
			pPos.clearCards ();
			pPos.mWinAnimator.SetActive (false);
			pPos.mGiftPos.SetActive (false);
			updateSeatAlpha (null, seat, false);
		}

		// Seat statuses go back to showing each seated player's balance, read from that player's
		// money property.
		foreach (PhotonPlayer player in getSeatedPlayers ()) {
			string seatTag = (string)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
			updatePlayerStatus (seatTag, "$" + (long)player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY]);
		}

		GameObject blindBtnLabel = mControls.transform.FindChild ("Blind").gameObject.transform.FindChild ("Label").gameObject;
		blindBtnLabel.GetComponent<UILabel> ().text = "BLIND";

		// Each client clears only its own properties; the other players' clients clear theirs.
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, false, PhotonNetwork.player);
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, false, PhotonNetwork.player);
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS, string.Empty, PhotonNetwork.player);
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE, string.Empty, PhotonNetwork.player);

		// mBootAmount was overwritten with the collected sum during the round, and mBootAmountUI
		// still holds the table's boot. For example, a boot of 50 gives back a blind stake of 50
		// and a seen stake of 100.
		mBootAmount = mBootAmountUI;
		mBlindStake = (int)mBootAmountUI;
		mSeenStake = mBlindStake * 2;
		mMaxBlinds = 4;
		mIsGameStarted = false;
		mIsMyTurn = false;
		mIsSideShowRequested = false;
		misPreparingForNewGame = false;

		// Only the master reshuffles and starts the next countdown, so this happens once per room.
		if (PhotonNetwork.isMasterClient) {
			DeckManager.Instance.shuffleCards ();
			makeSeatedPlayersOnBoard ();
			StartCoroutine (showNewGameStartTimer ());
		}
	}

	/// <summary>
	/// A round has one winner. A time-out seen by the master and by the player who timed out
	/// announces it twice; the second is dropped until onPrepareForNewGame.
	/// </summary>
	[PunRPC]
	private void onAnnounceWinner(PhotonPlayer winner, string winnerSeat, long winAmount){
		if (!misPreparingForNewGame) {
			announceWinner (winner, winnerSeat, winAmount);
		}
	}

	[PunRPC]
	private void onUpdatePlayerPlayStatus(PhotonPlayer player, string seatTag, string status){
		updatePlayerStatus (seatTag, status);
	}

	[PunRPC]
	private void onDeActivateGift(string seatTag){
		// Hides the gift marker at the given seat; the seat object must exist for that tag.
		GameObject seat = GameObject.FindGameObjectWithTag (seatTag);
		seat.GetComponent<PlayerPosition> ().mGiftPos.SetActive (false);
	}

	[PunRPC]
	private void onShowByPlayer(PhotonPlayer player, int betAmount, bool isPotLimitExceeded){
		show (player, betAmount, isPotLimitExceeded);
	}

	[PunRPC]
	private void onRequestSideShow(PhotonPlayer requestee, PhotonPlayer requester){
		if (requestee.ID == PhotonNetwork.player.ID) {
			mSideShowReqPlayer = requester;
			showSideShowDlg (requester.name + " asks you for a side show");
		} else {
			mBoardNotification.setText (requester.name + " asked " + requestee.name + " for a side show");
		}
	}

	[PunRPC]
	private void onAcceptSideShow(PhotonPlayer accepter){
		// Every client turns up the accepting player's cards.
		turnUpCards (accepter);
	}

	/// <summary>
	/// Only the requester acts, and only while its request is open (a time-out already passed the
	/// turn). A requester who lost turns the winner's cards down again and packs; then its turn
	/// passes.
	/// </summary>
	[PunRPC]
	private void onResponseToSideShow(PhotonPlayer responder, PhotonPlayer requester, bool isAccepted, bool isRequesterWon){
		if (requester.ID == PhotonNetwork.player.ID && mIsSideShowRequested) {
			mIsSideShowRequested = false;
			if (!isAccepted) {
				showSideShowRejectedDlg (responder.name + " has denied your side show request!");
			} else if (isRequesterWon) {
				mBoardNotification.setText ("You Win in Side Show");
			} else {
				mBoardNotification.setText ("You Lost in Side Show");
				turndownCards (responder, true);
				forcePack ();
			}
			onMyTurnOver ();
		}
	}

	[PunRPC]
	private void onRequestPlayerDetail(PhotonPlayer requester){
		photonView.RPC ("onResponsePlayerDetail", requester, mThisPlayer.mName, mThisPlayer.mProfilePicUrl, mThisPlayer.getPlayerMoney (), mThisPlayer.mHandsPlayed,
			mThisPlayer.mHandsWon, mThisPlayer.mLargestPotWon, mThisPlayer.mHighestChipLevel, mThisPlayer.mLevel, mIsGuest);
	}

	[PunRPC]
	private void onResponsePlayerDetail(string name, string pic, long money, int handsPlayed, int handsWon, long largestPotWon, long highChipLevel, int level, bool isGuest){
		showPlayerProfile (name, pic, money, handsPlayed, handsWon, largestPotWon, highChipLevel, level, isGuest);
	}

	[PunRPC]
	private void onGroupChat(string msg){
		onAddChat (msg, false);
	}

	[PunRPC]
	private void onPresentGift(string fromSeatTag, string toSeatTag, string giftName){
		presentGift (fromSeatTag, toSeatTag, giftName);
	}

	[PunRPC]
	private void onUpdateDealerInfo(string dealerName, int dealCount){
		mDealerDealCount = dealCount;
		loadDealer (dealerName);
	}

	[PunRPC]
	private void onPlayerPause(PhotonPlayer player, bool wasMaster){
		LogDebug.Log ("onPlayerPause: " + player.name + " wasMaster: " + wasMaster);
		mBoardNotification.setText (player.name + " has paused the game");
		// The paused master's next round ends with it; between rounds the new master starts one.
		if (wasMaster && PhotonNetwork.isMasterClient && (!mIsGameStarted || misPreparingForNewGame)) {
			// newGameStartTimer is called by name through Invoke after three seconds, so renaming
			// it breaks this call without a compile error.
			Invoke ("newGameStartTimer", 3);
		}
	}
}
