using UnityEngine;

public class NWLabel : Photon.MonoBehaviour {

	private string mLabel = string.Empty;
	private Vector3 correctPlayerPos;
	private Quaternion correctPlayerRot;
	private bool appliedInitialUpdate;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Only the owner pushes mLabel into the UILabel; setLabel shows up on its next Update.
		if (photonView.isMine) {
			GetComponent<UILabel>().text = mLabel;
		}
	}

	/// <summary>
	/// The owner sends the UILabel text; remote copies store what arrives in mLabel and show it.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(stream.isWriting) {
			stream.SendNext(GetComponent<UILabel>().text);
		} else {
			mLabel = (string)stream.ReceiveNext();
			GetComponent<UILabel>().text = mLabel;
		}
	}

	public void setLabel(string label){
		mLabel = label;
	}
}
