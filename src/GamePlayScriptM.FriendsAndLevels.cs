/*
 * Runs the social and progression side of the table: seat-marker toggles for the five seats p1–p5,
 * XP and level updates, Facebook friend invites, the friends leaderboard, and incoming table
 * invitations. Friend lists and the leaderboard come from the same server GET, and each response
 * lands in its own success handler. Dialog methods set or clear the shared mIsShowingDlg flag as
 * dialogs open and close. Incoming invitations queue in mInvitations, and only the head of the
 * queue is shown. Accepting one saves the table settings to PlayerPrefs, leaves Photon and reloads
 * GameScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public partial class GamePlayScriptM : Photon.MonoBehaviour {

	/// <summary>
	/// Non-guests only. Reads each seated player's seat tag from its Photon custom properties, then
	/// turns off the invite icon on every seat in p1–p5 that someone holds.
	/// </summary>
	void hideInviteFriendIcon(string seatTag) {
		if(!mIsGuest) {
			List<PhotonPlayer> mSeatedPlayers = getSeatedPlayers();
			
			string[] allSeatTags = {"p1", "p2", "p3", "p4", "p5"};
			List<string> seatTags = new List<string> ();
			
			foreach (PhotonPlayer player in mSeatedPlayers) {
				seatTags.Add ((string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
			}

			foreach(string tag in allSeatTags) {
				if(seatTags.Contains(tag)) {
					// FindGameObjectWithTag returns null when no object has the tag, and the
					// GetComponent call on the next line would then throw.
					GameObject pos = GameObject.FindGameObjectWithTag(tag);
					PlayerPosition p = pos.GetComponent<PlayerPosition>();
					p.mInviteFriends.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Turns off the sit-here animation on all five seats, whether they are taken or not.
	/// </summary>
	void hideAllSitHereAnims() {
		string[] allSeatTags = {"p1", "p2", "p3", "p4", "p5"};
		foreach (string tag in allSeatTags) {
			GameObject pos = GameObject.FindGameObjectWithTag(tag);
			PlayerPosition p = pos.GetComponent<PlayerPosition>();
			p.mSitHereAnim.SetActive(false);
		}
	}

	/// <summary>
	/// Turns the sit-here animation back on for all five seats.
	/// </summary>
	void showAllSitHereAnims() {
		string[] allSeatTags = {"p1", "p2", "p3", "p4", "p5"};
		foreach (string tag in allSeatTags) {
			GameObject pos = GameObject.FindGameObjectWithTag(tag);
			PlayerPosition p = pos.GetComponent<PlayerPosition>();
			p.mSitHereAnim.SetActive(true);
		}
	}

	/// <summary>
	/// Turns off the sit-here animation for one seat only.
	/// </summary>
	void hideAllSitHereAnim(string seatTag) {
		GameObject pos = GameObject.FindGameObjectWithTag(seatTag);
		PlayerPosition p = pos.GetComponent<PlayerPosition>();
		p.mSitHereAnim.SetActive(false);
	}

	/// <summary>
	/// currentXp is an award code, not a total: one of the Constants.XP_* awards. Any other value
	/// still saves and broadcasts the unchanged XP.
	/// </summary>
	public void updateXP(int currentXp) {
		int prvsXp = 0;
		int prvsLevel = 0;
		// The XP and level to start from: guests read theirs from PlayerPrefs, and everyone else
		// reads them from mThisPlayer.
		if (mIsGuest) {
			prvsXp = PlayerPrefs.GetInt("xp", 0);
			prvsLevel = PlayerPrefs.GetInt (Constants.PREF_KEY_GUEST_LEVEL);
		} else {
			prvsXp = mThisPlayer.mXP;
			prvsLevel = mThisPlayer.mLevel;
		}
			
		switch (currentXp) {
		case Constants.XP_CONTINUOUS_WINS:
			// The continuous-win award scales with the streak stored in prefs, and a missing count
			// counts as 1. With a streak of 3, the XP grows by 3 × XP_CONTINUOUS_WINS.
			int contWinCount = PlayerPrefs.GetInt ("contWinCount", 1);
			prvsXp = prvsXp + (contWinCount * Constants.XP_CONTINUOUS_WINS);
			break;
		
		case Constants.XP_DAILY_LOGIN: 
			prvsXp = prvsXp + Constants.XP_DAILY_LOGIN;
			break;

		case Constants.XP_DEALER_CHANGE: 
			prvsXp = prvsXp + Constants.XP_DEALER_CHANGE;
			break;

		case Constants.XP_STORE_PURCHASE:
			prvsXp = prvsXp + Constants.XP_STORE_PURCHASE;
			break;

		case Constants.XP_WATCH_VIDEO: 
			prvsXp = prvsXp + Constants.XP_WATCH_VIDEO;
			break;
		}

		// The level is worked out again from the new XP total, not raised by one step.
		int currentLevel = getLevelGained (prvsXp);

		// The level-up dialog opens only when the level goes strictly up. An equal or lower level
		// updates the stored values without opening it.
		LogDebug.Log ("CUR_LEVEL: " + currentLevel + " PRVS_LEVEL: " + prvsLevel);
		// if level gained show level up dialog
		if (currentLevel > prvsLevel) {
			onShowLevelUpDlg (currentLevel);
		}

		// post data to server
		mThisPlayer.mXP = prvsXp;
		// mThisPlayer takes the new values for guests too, so the labels and properties below read
		// the same numbers.
		mThisPlayer.mLevel = currentLevel;

		// Guests keep XP and level in local prefs, and signed-in players post them to the server
		// as strings.
		if (mIsGuest) {
			PlayerPrefs.SetInt ("xp", prvsXp);
			PlayerPrefs.SetInt (Constants.PREF_KEY_GUEST_LEVEL, currentLevel);
			PlayerPrefs.Save ();
		} else {
			string[] keys = {"xp", "level"};
			string[] values = {string.Empty + prvsXp, string.Empty + currentLevel};
			postDataToServer(keys, values);
		}

		// update photon player custom data
		updateCustomProperties ("xp", prvsXp, PhotonNetwork.player);
		// Writing to the Photon player properties lets the other clients in the room see the new
		// XP and level.
		updateCustomProperties ("level", currentLevel, PhotonNetwork.player);

		mXPValue.text = string.Empty + prvsXp;
		mLevelValue.text = string.Empty + currentLevel;
	}

	/// <summary>
	/// Walks XP_LEVELS in order and keeps the last index whose threshold xp has reached, stopping
	/// at the first one it hasn't. If the table were {0, 100, 300}, xp 250 would give level 1. An
	/// empty table, or xp below the first threshold, gives 0. This only works if the thresholds go
	/// up in order.
	/// </summary>
	public int getLevelGained(int xp) {
		int level = 0;
		int count = Constants.XP_LEVELS.Length;
		for (int i=0; i < count; i++) {
			int levelXP = Constants.XP_LEVELS[i];
			if (xp >= levelXP) {
				level = i;
			} else {
 				break;
			}
		}

		return level;
	}

	/// <summary>
	/// Plays the bonus sound, shows the dialog at the given level and marks a dialog as open.
	/// onHideLevelUpDlg clears that mark.
	/// </summary>
	public void onShowLevelUpDlg(int level) {
		playSound(Constants.SFX_BONUS);
		mLevelUpDlg.show (level);
		mIsShowingDlg = true;
	}

	public void onHideLevelUpDlg() {
		mIsShowingDlg = false;
		mLevelUpDlg.hide ();
	}

	/// <summary>
	/// Opens the Facebook request dialog. The JSON data payload carries the room name, host, boot
	/// value and picture, so a recipient has what it needs to find this table.
	/// </summary>
	public void onShowInviteDlg() {
		LogDebug.Log ("invite Friends");
		string title = "Teen Patti";
		string message = "Come play game with me!";
		List<object> filters = new List<object> ();
		List<string> toFriends = new List<string> ();
		List<string> exceptFriends = new List<string> ();
		JSONObject jsonObject = new JSONObject ();
		jsonObject.AddField ("roomName", PhotonNetwork.room.name);
		jsonObject.AddField ("host", mThisPlayer.mName);
		jsonObject.AddField ("bootValue", mBootAmount);
		jsonObject.AddField ("profilePic", mThisPlayer.mProfilePicUrl);
		string jsonMessage = jsonObject.ToString ();
		// The app_users filter limits the picker to friends who already use the app.
		filters.Add ("app_users");

		// Stays true until inviteFriendsCallback runs. The callback clears it whether the request
		// succeeded or not.
		mIsInvitingFriends = true;
		Facebook.Unity.FB.AppRequest(message, 
		                             null, 
		                             filters, 
		                             null,
		                             0, 
		                             jsonMessage, 
		                             title, 
		                             inviteFriendsCallback);
	}

	void inviteFriendsCallback(Facebook.Unity.IResult res) {
		mIsInvitingFriends = false;
	}

	public void hideInviteDlg() {
		mIsShowingDlg = false;
		mInviteDlg.hide ();
	}
	
	void getInvitableFriends() {
		LogDebug.Log ("getInvitableFriends");
		string getInvitableFriendsUrl = Constants.URL_TEENPATTI_SERVER + "users/me/friends.json?auth_token=" + mThisPlayer.mAuthToken;
		// Same URL as the leaderboard fetch. Only the request code differs: WWW_REQ_GET_FRIENDS here,
		// WWW_REQ_GET_LEADERBOARD there.
		mWebClient.GET (getInvitableFriendsUrl, Constants.WWW_REQ_GET_FRIENDS, gameObject);
	}

	/// <summary>
	/// Reads the friends array into Gamer objects and collects the Facebook id of every player in
	/// the room. Both go to the invite dialog. An empty array shows a notification instead.
	/// </summary>
	void onFriendsRetrieveSuccess (string resp) {
		mProgressDlg.hide ();
		JSONNode inviteResp = SimpleJSON.JSONNode.Parse (resp);
		JSONArray jArray = inviteResp["friends"].AsArray;
		LogDebug.Log ("jArray count: " + jArray.Count);
		List<Gamer> friends = new List<Gamer>();
		
		for(int i = 0; i < jArray.Count; i++) {
			Gamer gamer = new Gamer();
			gamer.mServerID = (string)jArray[i]["id"];
			gamer.mProfilePicUrl = (string)jArray[i]["image_url"];
			gamer.mName = (string)jArray[i]["name"];
			gamer.mFBId = (string)jArray[i]["fb_id"];
			// online_status arrives as a string, and int.Parse throws if it is missing or not a
			// number. The progress dialog is already hidden by then, but no list dialog opens.
			gamer.mOnlineStatus = int.Parse ((string)jArray[i]["online_status"]);
			friends.Add (gamer);
		}

		List<string> currentPlayersFBId = new List<string> ();
		// playerList covers everyone in the room, the local player included.
		PhotonPlayer[] currentPlayers = PhotonNetwork.playerList;
		foreach (PhotonPlayer player in currentPlayers) {
			string fbId = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_FB_ID];
			LogDebug.Log ("FacebookID: " + fbId);
			currentPlayersFBId.Add (fbId);
		}
		
		// if friend list is greater that 0
		if (friends.Count > 0) {
			// show invite friend dlg
			mInviteDlg.show (friends, currentPlayersFBId);
			mIsShowingDlg = true;
		} else {
			mNotificationDlg.show ("No Friends!", "None of your friends have installed Teen Patti");
		}
	}

	public void onFriendsRetrieveFailure() {
		mProgressDlg.hide ();
		mNotificationDlg.show ("Error", "Could not get your friends. Please try again later.");
	}

	/// <summary>
	/// Sends the selected friends a join-table notification through the server. The request body is
	/// {friend_ids: [...], data: {...}}, and the alert and sound fields inside data drive the push
	/// notification.
	/// </summary>
	public void onInviteFriends() {
		mIsShowingDlg = true;
		List<string> fbIds = mInviteDlg.getInvitableFriends ();
		mInviteDlg.hide ();

		JSONObject messageObj = new JSONObject ();
		messageObj.AddField ("roomName", PhotonNetwork.room.name);
		messageObj.AddField ("host", mThisPlayer.mName);
		messageObj.AddField ("type", "invite");
		messageObj.AddField ("bootValue", mBootAmount);
		messageObj.AddField ("profilePic", mThisPlayer.mProfilePicUrl);

		// fields for push notifications
		messageObj.AddField ("alert", mThisPlayer.mName + " invites you to play Teen Patti");
		messageObj.AddField ("sound", "default");

		JSONObject fbIdsArray = new JSONObject (JSONObject.Type.ARRAY);
		for (int i = 0; i < fbIds.Count; i++) {
			fbIdsArray.Add(fbIds[i]);
		}

		JSONObject reqObj = new JSONObject ();
		reqObj.AddField ("friend_ids", fbIdsArray);
		reqObj.AddField ("data", messageObj);
	
		LogDebug.Log (reqObj.ToString ());

		// With no friend selected, the payload is built but nothing is sent.
		if (fbIds.Count > 0) {
			string inviteFriendsUrl = Constants.URL_TEENPATTI_SERVER + "users/me/notifications/jointable.json?auth_token=" + mThisPlayer.mAuthToken;
			mWebClient.POST (inviteFriendsUrl, reqObj, Constants.WWW_REQ_JOIN_TABLE, gameObject);
		}
	}

	/// <summary>
	/// Starts the friends GET under the leaderboard request code, shows a progress dialog and hides
	/// the settings panel. The answer comes back in onLeaderboardRetrieveSuccess or a failure
	/// handler.
	/// </summary>
	public void onShowLeaderboardDlg() {
		playSound(Constants.SFX_BUTTON_CLICK);
		mProgressDlg.show ("Getting Leaderboard...");
		string getInvitableFriendsUrl = Constants.URL_TEENPATTI_SERVER + "users/me/friends.json?auth_token=" + mThisPlayer.mAuthToken;
		mWebClient.GET (getInvitableFriendsUrl, Constants.WWW_REQ_GET_LEADERBOARD, gameObject);
		mSettingsPanel.hide();
	}

	/// <summary>
	/// Builds one Gamer per friend, each on a new GameObject, and adds the chip count to the fields
	/// the invite list also uses.
	/// </summary>
	public void onLeaderboardRetrieveSuccess(string json) {
		mProgressDlg.hide ();
		mIsShowingDlg = true;
		JSONNode inviteResp = SimpleJSON.JSONNode.Parse (json);
		JSONArray jArray = inviteResp["friends"].AsArray;
		LogDebug.Log ("jArray count: " + jArray.Count);
		List<Gamer> friends = new List<Gamer>();
		for(int i = 0; i < jArray.Count; i++) {
			GameObject obj = new GameObject();
			Gamer gamer = obj.AddComponent<Gamer>();
			gamer.mServerID = (string)jArray[i]["id"];
			gamer.mProfilePicUrl = (string)jArray[i]["image_url"];
			gamer.mName = (string)jArray[i]["name"];
			gamer.mFBId = (string)jArray[i]["fb_id"];
			// chips is parsed as a long and online_status as an int. Either Parse throws on a
			// missing or non-numeric value.
			gamer.mMoney = long.Parse ((string)jArray[i]["chips"]);
			gamer.mOnlineStatus = int.Parse ((string)jArray[i]["online_status"]);
			friends.Add (gamer);
		}

		if (friends.Count > 0) {
			// The local player joins the list only when there is at least one friend, so it is
			// ranked among them by LeaderboardSort.
			friends.Add(mThisPlayer);
			friends.Sort(new LeaderboardSort());
			mLeaderboard.show (friends, mThisPlayer.mFBId);
			mIsShowingDlg = true;
			// The rows hold copies, so the friends' objects go; the local player stays.
			foreach(Gamer friend in friends) {
				if(friend != mThisPlayer) {
					Destroy(friend.gameObject);
				}
			}
		} else {
			mNotificationDlg.show ("No Friends!", "None of your friends have installed Teen Patti");
		}
	}

	public void hideLeaderboard() {
		mLeaderboard.hide ();
		mIsShowingDlg = false;
	}

	/// <summary>
	/// Plain ascending comparer: it returns -1, 1 or 0 as lhs is less than, greater than or equal
	/// to rhs.
	/// </summary>
	class sorter: IComparer<int> {
		public int Compare(int lhs, int rhs){
			int val = 0;
			if(lhs < rhs){
				val = -1;
			} else if(lhs > rhs){
				val = 1;
			} else {
				val = 0;
			}

			return val;
		}
	}

	/// <summary>
	/// Builds an Invitation from a JSON notification string and queues it only when this client is
	/// in a room, is not a guest, and the invite names a different room.
	/// </summary>
	void onAndroidNotificationRecvd(string msg) {
		LogDebug.Log ("onAndroidNotificationRecvd: " + msg);
		JSONNode message = SimpleJSON.JSON.Parse (msg);
		Invitation invitation = new Invitation ();
		invitation.mHost = message ["host"];
		invitation.mHostProfilePic = message ["profilePic"];
		invitation.mRoomName = message ["roomName"];
		invitation.mBootValue = message ["bootValue"];

		if (PhotonNetwork.inRoom && !mIsGuest && !invitation.mRoomName.Equals (PhotonNetwork.room.name)) {
			mInvitations.Add (invitation);
			// The head of the queue is shown, not the invitation that just came in. With one
			// invitation already waiting, a second arrival shows the first one again.
			showInviteNotification (mInvitations [0]);
		}
	}

	/// <summary>
	/// Same filter and queueing as the Android handler, but it reads the fields from a dictionary
	/// and calls ToString on each.
	/// </summary>
	void remoteNotificationReceived(IDictionary notification) {
		LogDebug.Log ("remoteNotificationReceived");
		Invitation invitation = new Invitation ();
		invitation.mHost = notification ["host"].ToString();
		invitation.mHostProfilePic = notification ["profilePic"].ToString();
		invitation.mRoomName = notification ["roomName"].ToString();
		invitation.mBootValue = notification["bootValue"].ToString();
		if (PhotonNetwork.inRoom && !mIsGuest && !invitation.mRoomName.Equals (PhotonNetwork.room.name)) {
			mInvitations.Add (invitation);
			showInviteNotification (mInvitations [0]);
		}
	}

	/// <summary>
	/// Plays a sound, fills the banner's picture and text from the invitation, then activates the
	/// banner and plays its position tween forward.
	/// </summary>
	void showInviteNotification(Invitation invitation) {
		playSound (Constants.SFX_INVITE_NOTIFICATION);

		GameObject parent = mInviteNotification.transform.FindChild ("parent").gameObject;
		
		GameObject image = parent.transform.FindChild ("image").gameObject;
		image.GetComponent<ImageDownloader> ().download (invitation.mHostProfilePic);
		
		GameObject label = parent.transform.FindChild ("label").gameObject;
		label.GetComponent<UILabel> ().text = invitation.mHost + " has invited you to play";
		
		TweenPosition pos = mInviteNotification.GetComponent<TweenPosition> ();
		pos.gameObject.SetActive (true);
		pos.PlayForward ();
	}

	/// <summary>
	/// Accepts the invitation at the head of the queue: it saves the table settings to prefs, drops
	/// the invitation, leaves the room, disconnects and reloads GameScene.
	/// </summary>
	public void onAcceptInvitation() {
		LogDebug.Log ("onAcceptInvitation");

		postDataToServer ();
		TweenPosition pos = mInviteNotification.GetComponent<TweenPosition> ();
		pos.PlayReverse ();
		
		Invitation invitation = mInvitations [0];
		int bootAmount = int.Parse (invitation.mBootValue);
		// BOOT_AMOUNTS, POT_LIMITS and MAX_BETS are parallel arrays, and the boot value's index
		// picks the matching pot limit and max bet. A boot value missing from BOOT_AMOUNTS gives
		// -1, and the lookup then throws.
		int index = System.Array.IndexOf (Constants.BOOT_AMOUNTS, bootAmount);

		PlayerPrefs.SetInt (Constants.PREF_KEY_BOOT_AMOUNT, bootAmount);
		PlayerPrefs.SetString (Constants.PREF_KEY_POT_LIMIT, string.Empty + Constants.POT_LIMITS[index]);
		PlayerPrefs.SetInt (Constants.PREF_KEY_MAX_BET, Constants.MAX_BETS[index]);
		
		// set is on invitation flag in prefs true and room name in prefs
		PlayerPrefs.SetInt (Constants.PREF_KEY_IS_ON_INVITATION, 1);
		// The prefs are saved before the disconnect and scene load, so the reloaded scene finds
		// the invited room and table settings.
		PlayerPrefs.SetString (Constants.PREF_KEY_INVITED_ROOM, invitation.mRoomName);
		PlayerPrefs.SetInt (Constants.PREF_KEY_IS_PRIVATE_TABLE, 0);
		PlayerPrefs.Save ();

		// remove item from array
		if (mInvitations.Count > 0) {
			mInvitations.RemoveAt (0);
		}

		// n/w sequence
		PhotonNetwork.LeaveRoom ();
		// Leaves the room before disconnecting, then reloads the scene.
		PhotonNetwork.Disconnect ();

		// load gameplayscene
		Application.LoadLevel ("GameScene");
	}

	/// <summary>
	/// Slides the banner back and drops the head invitation. If more are queued, the next one is
	/// shown right away, so with three queued, rejecting shows the second.
	/// </summary>
	public void onRejectInvitation() {
		// hide invitation dlg
		TweenPosition pos = mInviteNotification.GetComponent<TweenPosition> ();
		pos.PlayReverse ();
		// remove rejected lobby
		if (mInvitations.Count > 0) {
			mInvitations.RemoveAt(0);
		}

		// if there are more invitations show them
		if (mInvitations.Count > 0) {
			showInviteNotification(mInvitations[0]);
		}
	}

	/// <summary>
	/// Hides the spinner found under Spinner/wheel/wheel, adds the won chips to the player's money,
	/// and updates the Photon money property and the seat's status label.
	/// </summary>
	public void onFreeChipsSpinComplete(int chips) {

		Spinner spinner = mSpinner.transform.FindChild ("Spinner").transform.FindChild ("wheel").transform.FindChild ("wheel").gameObject.GetComponent<Spinner> ();
		spinner.hide ();

		long money = mThisPlayer.getPlayerMoney ();
		money += chips;
		mThisPlayer.setPlayerMoney (money);
		
		updateCustomProperties (Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, money, PhotonNetwork.player);
		
		string seatTag = (string)PhotonNetwork.player.customProperties [Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
		updatePlayerStatus (seatTag, "$" + money);

		// Guests also keep their money in prefs as a string.
		if (mIsGuest) {
			PlayerPrefs.SetString (Constants.PREF_KEY_GUEST_MONEY, money.ToString ());
		}
	}
}
