/*
 * Photon test scene. Joining the lobby calls connectToRoom, which stores a profile image URL in
 * the local player's custom properties and joins or creates a fixed room. A client that joins and
 * is not master sends displayPlayer to the master, which downloads that player's image into the
 * first placeholder. The master keeps joining players in mNwPlayers up to MAX_PLAYERS_IN_ROOM. The
 * onJoinGame RPC either spawns a networked Card object at a given position or sends this client
 * back to TitleScene, and so does the Escape key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NWTest : Photon.MonoBehaviour {

	public GameObject[] mPlaceHolders;

	private bool mIsConnected = false;

	private PhotonPlayer mThisPlayer;
	
	private int MAX_PLAYERS_IN_ROOM = 4;		// incl master
	private int MIN_PLAYERS_IN_ROOM = 2;		// incl master

	//NW Profile pic test
	private string[] URL = {"https://files.example/u/1000001/profile_1.jpg",
		"https://files.example/u/1000001/profile_2.jpg",
		"https://files.example/u/1000001/profile_3.jpg",
		"https://files.example/u/1000001/profile_4.jpg",};

	/// <summary>
	/// Players added by OnPhotonPlayerConnected, in order of arrival, and removed when they
	/// disconnect.
	/// </summary>
	private List<PhotonPlayer> mNwPlayers = new List<PhotonPlayer>();
	private GameObject myNwObj;

	void Awake(){
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(PhotonNetwork.inRoom) {
				PhotonNetwork.LeaveRoom();
				PhotonNetwork.LeaveLobby();
			}
			
			// The title scene loads on Escape whether or not a room was joined.
			Application.LoadLevel("TitleScene");
		}
	}

	public void OnLeftLobby(){
	}

		void initPhoton(){
			if (!PhotonNetwork.connected){
				PhotonNetwork.ConnectUsingSettings("v1.0");
			}
			// Random.Range with ints excludes its upper bound, so names run from Player1 to
			// Player9998.
			PhotonNetwork.playerName = "Player"+Random.Range(1,9999);
		}

		void OnConnectedToPhoton(){
		}

	public void connectToRoom(){
		mThisPlayer = PhotonNetwork.player;
		
		// The key profileImage must match the key displayPlayer reads on the master.
		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable {
			{"profileImage", URL[0]}
		};
		mThisPlayer.SetCustomProperties(props);

		// The returned bool only reports whether the join-or-create request was sent; completion
		// is signalled later by OnJoinedRoom.
		bool isJoinedToRoom = PhotonNetwork.JoinOrCreateRoom ("PlayRoom1", new RoomOptions() { maxPlayers = 10 }, TypedLobby.Default);
		
		Debug.Log("isJoinedToRoom: "+isJoinedToRoom);
	}
	
	void OnJoinedLobby(){

		Debug.Log ("OnJoinedLobby: ");
		
		connectToRoom ();

	}

	void OnPhotonPlayerConnected(PhotonPlayer player){
		Debug.Log ("OnPhotonPlayerConnected: Player"+player.ID);

		if (mNwPlayers.Count < MAX_PLAYERS_IN_ROOM) {

			// The new player's slot is the current count, e.g. the third arrival gets index 2; it
			// indexes mPlaceHolders, so that array needs at least MAX_PLAYERS_IN_ROOM entries.
			int playerPos = mNwPlayers.Count;

			if (PhotonNetwork.isMasterClient) {
				
				Debug.Log("pos before: "+mPlaceHolders[playerPos].transform.position);
			}
			mNwPlayers.Add(player);
		}

	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player){
		Debug.Log ("OnPhotonPlayerDisconnected: Player"+player.ID);
		
		// Players that arrived while the list was full were never added, so only listed players
		// are removed.
		bool isPlayerPlaying = mNwPlayers.Contains (player);
		if (isPlayerPlaying) {
			mNwPlayers.Remove(player);
		}
	}
	
	void OnJoinedRoom(){
		Debug.Log ("Someone Joined Room");

		if (PhotonNetwork.isMasterClient){
			Debug.Log ("Maseter Joined Room");
		}else{
			Debug.Log ("Player Joined Room");
			// The whole PhotonPlayer is sent so the master can read its custom properties.
			photonView.RPC ("displayPlayer", PhotonTargets.MasterClient, new object[]{PhotonNetwork.player});
		}
	}

	void leaveRoom (){
		PhotonNetwork.LeaveLobby ();
	}

	void instantiatePlayer(Vector3 pos){
		
		// The resource named Card is spawned at the origin, and positionPlayer moves it a frame
		// later.
		myNwObj = PhotonNetwork.Instantiate ("Card", Vector3.zero, Quaternion.identity, 0);
		
		Transform label = myNwObj.transform.FindChild("Label");
		label.gameObject.GetComponentInChildren<UILabel>().text = PhotonNetwork.playerName;

		StartCoroutine (positionPlayer (pos));
	}

	IEnumerator positionPlayer(Vector3 pos){
		yield return null;
		myNwObj.transform.position = pos;
	}

	[PunRPC]
	void onJoinGame(bool canJoinGame, Vector3 pos){
		Debug.Log ("RPC onJoinGame: "+canJoinGame);

		Debug.Log ("position: "+pos.ToString());

		if (canJoinGame) {
			instantiatePlayer(pos);
		} else {
			leaveRoom();
			Application.LoadLevel("TitleScene");
		}
	}

	[PunRPC]
	void displayPlayer (PhotonPlayer player){
		
		// The cast requires profileImage to hold a string.
		string url = (string) player.customProperties["profileImage"];
		
		StartCoroutine (downloadImage (url));
	}

	IEnumerator downloadImage(string url){
		Debug.Log ("url: "+url);
		WWW www = new WWW (url);
		// Yielding the WWW object waits until the download finishes; the texture always goes to
		// placeholder 0, whichever player sent it.
		yield return www;
		Debug.Log ("Texture rcvd");
		mPlaceHolders[0].GetComponent<Renderer>().material.mainTexture = www.texture;

	}

}
