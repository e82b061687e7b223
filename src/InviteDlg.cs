/*
 * Shows a friend picker for inviting players. show activates the dialog, sorts the friends and
 * adds one row per friend from mRowPrefab, filling picture, name, server ID and online colour,
 * then lays out the table. getInvitableFriends reads the rows back and returns the ID text of each
 * row whose toggle is on. hide destroys every row, so calling show again without hide appends a
 * second set of rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteDlg : MonoBehaviour {

	public GameObject mDialog;
	public UITable mTable;
	public GameObject mRowPrefab;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void show (List<Gamer> friends, List<string> playersInRoom){
		mDialog.SetActive (true);
		// Sorting changes the caller's list in place, putting online friends first.
		friends.Sort(new InviteFrndSort());
		foreach (Gamer frnd in friends) {
			GameObject frndObj = NGUITools.AddChild(mTable.gameObject, mRowPrefab);
			frndObj.transform.FindChild("img").GetComponent<ImageDownloader>().download(frnd.mProfilePicUrl);
			frndObj.transform.FindChild("name").GetComponent<UILabel>().text = frnd.mName;
			// getInvitableFriends reads this label's text, so the IDs it returns are mServerID
			// values.
			frndObj.transform.FindChild("id").GetComponent<UILabel>().text = frnd.mServerID;

			// Membership is matched on mFBId, not on the server ID, and hiding the toggle means
			// such a friend can never be selected.
			if (playersInRoom.Contains(frnd.mFBId)){
				frndObj.transform.FindChild("Toggle").gameObject.SetActive(false);
			}

			int onlineStatus = frnd.mOnlineStatus;
			UISprite statusSprite = frndObj.transform.FindChild("status").GetComponent<UISprite>(); 
			// Only status 1 gets the green colour; every other value shows grey.
			if (onlineStatus == 1) {
				statusSprite.color = new Color32 (0, 255, 0, 177);
			} else {
				statusSprite.color = Color.gray;
			}
		}
		mTable.Reposition ();

	}

	public void hide (){
		mDialog.SetActive (false);
		removeAllChildren (mTable);
	}

	void removeAllChildren(UITable parent){
		if (parent != null){
			List<Transform> children = parent.GetChildList();
			for (int i = 0 ;i < children.Count ;i++){
				if (children[i]!=null && children[i].gameObject != null)
					NGUITools.DestroyImmediate(children[i].gameObject);
			}
		}
	}

	public List<string> getInvitableFriends (){
		List<string> inviteFrndList = new List<string> ();
		List<Transform> frndList = mTable.GetChildList ();
		int totalPlayers = frndList.Count;
		for (int i = 0 ; i < totalPlayers ; i++) {
			Transform player = frndList [i];
			bool value = player.FindChild("Toggle").GetComponent<UIToggle>().value;
			if (value) {
				string playerID = player.FindChild("id").GetComponent<UILabel>().text;
				inviteFrndList.Add(playerID);
				Debug.Log ("invitableFriend: "+playerID);
			}
		}

		return inviteFrndList;
	}
}
