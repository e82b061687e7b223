using UnityEngine;

public class LevelUpDlg : MonoBehaviour {

	public GameObject mDialog;

	private bool mIsShowing = false;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The text is set before activation so the dialog first appears with the new level.
	/// </summary>
	public void show(int level){
		UILabel levelLabel = mDialog.transform.FindChild("level_value").GetComponent<UILabel>(); 
		levelLabel.text = "Level "+level;

		mDialog.SetActive (true);
		mIsShowing = true;
	}

	public void hide(){
		mDialog.SetActive (false);
		mIsShowing = false;
	}
}
