/*
 * Toggles a dialog object; show writes the message to its "msg" child label before activating it.
 */
using UnityEngine;

public class ProgressDlg : MonoBehaviour {

	public GameObject mDialog;

	public void show(string msg) {
		setMessage(msg);
		mDialog.SetActive(true);
	}

	public void setMessage(string msg) {
		mDialog.transform.FindChild("msg").GetComponent<UILabel>().text = msg;
	}

	public void hide() {
		mDialog.SetActive(false);
	}
}
