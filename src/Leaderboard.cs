/*
 * Shows a leaderboard dialog: one row per gamer, added in the order of the list given, with
 * picture, name, money and online colour, and the player's own row highlighted. The table is then
 * laid out. hide deactivates the dialog and destroys every row so the next show starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour {

	public GameObject mDialog;
	public UITable mTable;
	public GameObject mRowPrefab;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void show(List<Gamer> friends){
		// With string.Empty as myID, the highlight stays off for every gamer whose mFBId is not
		// empty.
		show (friends, string.Empty);		
	}

	public void show(List<Gamer> friends, string myID){
		mDialog.SetActive (true);

		foreach (Gamer frnd in friends) {
			GameObject frndObj = NGUITools.AddChild(mTable.gameObject, mRowPrefab);
			frndObj.transform.FindChild("img").GetComponent<ImageDownloader>().download(frnd.mProfilePicUrl);
			frndObj.transform.FindChild("name").GetComponent<UILabel>().text = frnd.mName;
			// Money is shown with a dollar prefix, e.g. mMoney 1500 gives "$1500".
			frndObj.transform.FindChild("chips").GetComponent<UILabel>().text = "$"+frnd.mMoney;

			int onlineStatus = frnd.mOnlineStatus;
			UISprite statusSprite = frndObj.transform.FindChild("status").GetComponent<UISprite>(); 
			if (onlineStatus == 1) {
				statusSprite.color = new Color32 (0, 255, 0, 177);
			} else {
				statusSprite.color = Color.gray;
			}

			// The row whose mFBId equals myID gets its bg child switched on to mark it as the
			// viewer's own.
			if (frnd.mFBId == myID){
				frndObj.transform.FindChild("bg").gameObject.SetActive(true);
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
}
