/*
 * Shows a popup with a daily bonus amount, optionally with a headline and subline, and hides it
 * again, finding the labels by child name under mDialog.
 */
using UnityEngine;

/**
 * DailyBonusDlg.CS
 */
public class DailyBonusDlg : MonoBehaviour {

    //Dialog instance
    public GameObject mDialog;

    //Flag to indicate showing dlg
    private bool mIsShowing;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /*
     * Show bonus
     */ 
    public void show(int bonus) {
        // FindChild returns null when no child has this name, so the GetComponent call would then
        // throw; a bonus of 500 shows as "500 Chips".
        UILabel chipsLabel = mDialog.transform.FindChild("chips_value").GetComponent<UILabel>();
        chipsLabel.text = bonus.ToString() + " Chips";
        mDialog.SetActive(true);
        mIsShowing = true;
    }

    public void hide() {
        mDialog.SetActive(false);
        mIsShowing = false;
    }

    /// <summary>
    /// Fills the labels before activating the dialog, so it never appears showing old text.
    /// </summary>
    public void show(int bonus, string msg, string subMsg) {
        UILabel chipsLabel = mDialog.transform.FindChild("chips_value").GetComponent<UILabel>();
        chipsLabel.text = bonus.ToString() + " Chips";
        UILabel messageLabel = mDialog.transform.FindChild("msg").GetComponent<UILabel>();
        UILabel subMessageLabel = mDialog.transform.FindChild("submsg").GetComponent<UILabel>();
        messageLabel.text = msg;
        subMessageLabel.text = subMsg;
        mDialog.SetActive(true);
        mIsShowing = true;
    }
}
