/*
 * Shows a dialog with a title and message. show finds the msg and title labels under mDialogObj,
 * sets their text and activates the dialog; hide only deactivates it.
 */
using UnityEngine;

public class NotificationDlg : MonoBehaviour {

	public GameObject mDialogObj;

	private UILabel mMessageLabel;
	private UILabel mTitleLabel;

	// Use this for initialization
	void Start () {
		mMessageLabel = mDialogObj.transform.FindChild("msg").GetComponent<UILabel>(); 
		mTitleLabel = mDialogObj.transform.FindChild("title").GetComponent<UILabel>(); 

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void show(string title, string msg){

		// Repeating the lookups done in Start means show also works when it runs before Start has
		// cached the labels.
		mMessageLabel = mDialogObj.transform.FindChild("msg").GetComponent<UILabel>(); 
		mTitleLabel = mDialogObj.transform.FindChild("title").GetComponent<UILabel>(); 
		mMessageLabel.text = msg;
		mTitleLabel.text = title;
		mDialogObj.SetActive (true);
	}

	public void hide(){
		mDialogObj.SetActive (false);
	}
}
