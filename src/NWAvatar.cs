/*
 * Sends the mMeshRenderer reference through Photon from the owner to remote copies, and each frame
 * copies that renderer's main texture onto this object's own renderer when one is set.
 */
using UnityEngine;

public class NWAvatar : Photon.MonoBehaviour {

	public MeshRenderer mMeshRenderer;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (mMeshRenderer != null)
			gameObject.GetComponent<Renderer>().material.mainTexture = mMeshRenderer.GetComponent<Renderer>().material.mainTexture;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(stream.isWriting) {
			stream.SendNext(mMeshRenderer);
		} else {
			mMeshRenderer = (MeshRenderer) stream.ReceiveNext();
		}
	}
}
