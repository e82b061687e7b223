// Stand-in for Photon PUN's PhotonNetwork: a TCP client of the relay stand-in (stubs/Server) at the address
// of the PHOTON_RELAY setting (host:port, default 127.0.0.1:5055). A background thread reads; what arrives is
// dispatched in order on the frame loop (Engine.BeforeFrame); callbacks go by SendMessage to every active
// object. Connecting joins the lobby by itself. Messages are JSON lines (see Wire.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

public static class PhotonNetwork
{
	static readonly ConcurrentQueue<Action> mIncoming = new ConcurrentQueue<Action>();
	static readonly Stopwatch mClock = Stopwatch.StartNew();
	static readonly PhotonPlayer mLocal = new PhotonPlayer(-1, "", true);
	static readonly SortedDictionary<int, PhotonPlayer> mPlayers = new SortedDictionary<int, PhotonPlayer>();
	static TcpClient mTcp;
	static StreamWriter mWriter;
	static int mGen;				// connection generation: what an old connection still delivers is dropped
	static bool mHooked, mConnecting, mInLobby;
	static int mMasterId;
	static int mLastViewId;
	static double mLastSerialize;

	/// <summary>
	/// Only stored: nothing here reads it, while PUN uses it to limit resends of reliable commands.
	/// </summary>
	public static int MaxResendsBeforeDisconnect { get; set; }
	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static bool inRoom { get { return room != null; } }
	public static PhotonPlayer player { get { return mLocal; } }
	/// <summary>The players of the room, sorted by ID; empty outside a room.</summary>
	public static PhotonPlayer[] playerList { get { return mPlayers.Values.ToArray(); } }
	public static PhotonPlayer masterClient { get { return find(mMasterId); } }
	public static bool isMasterClient { get { return isMaster(mLocal.ID); } }

	public static string playerName {
		get { return mLocal.name; }
		set { mLocal.name = value; send(new JsonObject { ["t"] = "name", ["name"] = value }); }
	}

	internal static double time { get { return mClock.Elapsed.TotalSeconds; } }
	internal static bool isMaster(int id) { return inRoom && id == mMasterId; }
	internal static PhotonPlayer find(int id) { PhotonPlayer p; return mPlayers.TryGetValue(id, out p) ? p : null; }

	/// <summary>
	/// gameVersion is ignored, so clients of any version meet at the relay, whereas PUN keeps
	/// players with different game versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected || mConnecting)
			return false;
		if (!mHooked) {
			mHooked = true;
			Engine.BeforeFrame += update;
		}
		mConnecting = true;
		int gen = ++mGen;
		string[] relay = (Environment.GetEnvironmentVariable("PHOTON_RELAY") ?? "127.0.0.1:5055").Split(':');
		new Thread(() => run(gen, relay[0], int.Parse(relay[1]))) { IsBackground = true }.Start();
		return true;
	}

	static void run(int gen, string host, int port)
	{
		TcpClient tcp = new TcpClient();
		try {
			tcp.Connect(host, port);
		} catch (Exception e) {
			post(gen, () => {
				Debug.LogError("Photon: cannot reach the relay at " + host + ":" + port + ": " + e.Message);
				mConnecting = false;
				callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				callback("OnDisconnectedFromPhoton");
			});
			return;
		}
		StreamWriter writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
		mIncoming.Enqueue(() => {
			if (gen != mGen) {
				tcp.Close();
				return;
			}
			mTcp = tcp;
			mWriter = writer;
			mConnecting = false;
			connected = mInLobby = true;
			send(new JsonObject { ["t"] = "name", ["name"] = mLocal.name });
			callback("OnConnectedToPhoton");
			callback("OnJoinedLobby");
		});
		try {
			StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
			for (JsonObject m = Wire.Read(reader); m != null; m = Wire.Read(reader)) {
				JsonObject msg = m;
				post(gen, () => handle(msg));
			}
		} catch (Exception) {
		}
		post(gen, () => {
			Debug.LogError("Photon: the connection to the relay dropped");
			closeConnection();
			callback("OnConnectionFail", DisconnectCause.DisconnectByServerLogic);
			callback("OnDisconnectedFromPhoton");
		});
	}

	static void post(int gen, Action action)
	{
		mIncoming.Enqueue(() => { if (gen == mGen) action(); });
	}

	static void callback(string method, object arg = null)
	{
		if (arg == null)
			Engine.BroadcastMessage(method);
		else
			Engine.BroadcastMessage(method, arg);
	}

	static void send(JsonObject m)
	{
		StreamWriter w = mWriter;
		if (w == null)
			return;
		try {
			Wire.Send(w, m.ToJsonString());
		} catch (Exception) {
		}		// the reader sees the drop
	}

	static void update()
	{
		Action a;
		while (mIncoming.TryDequeue(out a)) {
			try {
				a();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
		}
		if (inRoom && time - mLastSerialize >= 0.1) {
			mLastSerialize = time;
			foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>()) {
				if (!v.isMine || v.ObservedComponents.Count == 0)
					continue;
				PhotonStream stream = new PhotonStream(true, new List<object>());
				v.serialize(stream, mLocal);
				if (stream.mValues.Count > 0)
					send(new JsonObject { ["t"] = "ser", ["view"] = v.viewID, ["vals"] = encode(stream.mValues.ToArray()) });
			}
		}
	}

	static void handle(JsonObject m)
	{
		string t = (string)m["t"];
		if (t == "joined") {
			JsonObject r = m["room"].AsObject();
			room = new Room((string)r["name"], (int)r["max"], (bool)r["visible"], (bool)r["open"]);
			mInLobby = false;
			mLocal.ID = (int)m["me"];
			mPlayers[mLocal.ID] = mLocal;
			foreach (JsonNode p in m["players"].AsArray())
				if ((int)p["id"] != mLocal.ID)
					addPlayer(p);
			mMasterId = (int)m["master"];
			if ((bool)m["created"])
				callback("OnCreatedRoom");
			callback("OnJoinedRoom");
			return;
		}
		if (t == "fail") {
			string mode = (string)m["mode"];
			callback(mode == "random" ? "OnPhotonRandomJoinFailed" : mode == "create" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
			return;
		}
		if (room == null)
			return;		// the rest belongs to a room this client has left
		int id = (int)m["actor"];
		PhotonPlayer from = find(id) ?? new PhotonPlayer(id, "", false);
		switch (t) {
		case "enter":
			callback("OnPhotonPlayerConnected", addPlayer(m["player"]));
			break;
		case "left":
			// as PUN: the new master first (the leaver still listed), then the leaver is removed and announced
			if ((int)m["master"] != mMasterId)
				switchMaster((int)m["master"]);
			mPlayers.Remove(id);
			callback("OnPhotonPlayerDisconnected", from);
			break;
		case "props":
			from.merge(decodeProperties(m["props"].AsObject()));
			break;
		case "name":
			from.name = (string)m["name"];
			break;
		case "master":
			switchMaster(id);
			break;
		case "rpc":
		case "ser":
			PhotonView view = UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == (int)m["view"]);
			if (view == null)
				Debug.LogError("Photon: no PhotonView with ID " + m["view"] + " for " + (t == "rpc" ? "RPC " + m["method"] : "its serialized data"));
			else if (t == "rpc")
				view.execute((string)m["method"], (object[])decode(m["args"]), from);
			else if (!view.isMine)
				view.serialize(new PhotonStream(false, ((object[])decode(m["vals"])).ToList()), from);
			break;
		}
	}

	static PhotonPlayer addPlayer(JsonNode p)
	{
		PhotonPlayer pp = new PhotonPlayer((int)p["id"], (string)p["name"], false);
		pp.merge(decodeProperties(p["props"].AsObject()));
		mPlayers[pp.ID] = pp;
		return pp;
	}

	static void switchMaster(int id)
	{
		mMasterId = id;
		callback("OnMasterClientSwitched", find(id));
	}

	static void leftRoom()
	{
		room = null;
		mPlayers.Clear();
		mMasterId = 0;
		mLocal.ID = -1;
	}

	static void closeConnection()
	{
		if (mTcp != null)
			mTcp.Close();
		mTcp = null;
		mWriter = null;
		connected = mConnecting = mInLobby = false;
		leftRoom();
	}

	public static bool JoinRandomRoom() { return join("random", null, null); }
	public static bool JoinRoom(string roomName) { return join("join", roomName, null); }
	/// <summary>A null roomName lets the relay name the room.</summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return join("create", roomName, roomOptions); }
	/// <summary>
	/// typedLobby is ignored by both this method and CreateRoom, while PUN lists the room in the
	/// given lobby.
	/// </summary>
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return join("joinOrCreate", roomName, roomOptions); }

	static bool join(string mode, string roomName, RoomOptions options)
	{
		if (!connected || inRoom) {
			Debug.LogError("Photon: cannot join a room " + (inRoom ? "while in one" : "before the connection is ready"));
			return false;
		}
		options = options ?? new RoomOptions();
		send(new JsonObject { ["t"] = "join", ["mode"] = mode, ["room"] = roomName, ["max"] = options.maxPlayers,
			["visible"] = options.isVisible, ["open"] = options.isOpen, ["name"] = mLocal.name,
			["props"] = encodeProperties(mLocal.customProperties) });
		return true;
	}

	/// <summary>
	/// Only OnLeftRoom follows here, on the next frame; PUN also goes back to the master server
	/// and, when it joins the lobby by itself, calls OnJoinedLobby again.
	/// </summary>
	public static bool LeaveRoom()
	{
		if (!inRoom)
			return false;
		send(new JsonObject { ["t"] = "leave" });
		leftRoom();
		mIncoming.Enqueue(() => callback("OnLeftRoom"));
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!mInLobby)
			return false;
		mInLobby = false;
		mIncoming.Enqueue(() => callback("OnLeftLobby"));
		return true;
	}

	public static void Disconnect()
	{
		if (!connected && !mConnecting)
			return;
		mGen++;
		closeConnection();
		mIncoming.Enqueue(() => callback("OnDisconnectedFromPhoton"));
	}

	/// <summary>Switches at once here (OnMasterClientSwitched) and through the relay on the others.</summary>
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!inRoom || find(masterClientPlayer.ID) == null || masterClientPlayer.ID == mMasterId)
			return false;
		send(new JsonObject { ["t"] = "master", ["actor"] = masterClientPlayer.ID });
		switchMaster(masterClientPlayer.ID);
		return true;
	}

	/// <summary>Nothing waits: every message is written when it is made.</summary>
	public static void SendOutgoingCommands() { }

	/// <summary>Drops the player's buffered RPCs at the relay.</summary>
	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		// This is sent for any player, while PUN lets only the master client remove another
		// player's RPCs and logs an error otherwise.
		send(new JsonObject { ["t"] = "unbuffer", ["actor"] = targetPlayer.ID });
	}

	/// <summary>Local only: the prefab from Resources (or an empty object of that name) with a PhotonView of this player.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		GameObject go = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation) : new GameObject(prefabName);
		go.transform.position = position;
		go.transform.rotation = rotation;
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null)
			view = go.AddComponent<PhotonView>();
		view.viewID = Math.Max(mLocal.ID, 0) * 1000 + ++mLastViewId;
		view.ownerId = mLocal.ID;
		return go;
	}

	internal static void sendProperties(PhotonPlayer target, List<KeyValuePair<object, object>> changes)
	{
		JsonObject props = new JsonObject();
		foreach (KeyValuePair<object, object> kv in changes)
			props[(string)kv.Key] = encode(kv.Value);
		send(new JsonObject { ["t"] = "props", ["actor"] = target.isLocal ? 0 : target.ID, ["props"] = props });
	}

	// All/AllBuffered/AllViaServer and the local player run here at once; the rest goes through the relay.
	internal static void rpc(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
	{
		// PUN runs AllViaServer and AllBufferedViaServer locally only when the server sends them
		// back, so every client runs them in the same order; here they run at once, like All.
		bool local = to != null ? to.isLocal : target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || isMasterClient);
		JsonNode dest = to != null ? (to.isLocal ? null : JsonValue.Create(to.ID)) : target == PhotonTargets.MasterClient ? (local ? null : JsonValue.Create("master")) : JsonValue.Create("others");
		if (dest != null)
			send(new JsonObject { ["t"] = "rpc", ["to"] = dest, ["buf"] = target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer,
				["view"] = view.viewID, ["method"] = method, ["args"] = encode(args) });
		if (local)
			view.execute(method, args, mLocal);
	}

	static JsonObject encodeProperties(ExitGames.Client.Photon.Hashtable h)
	{
		JsonObject o = new JsonObject();
		foreach (KeyValuePair<object, object> kv in h)
			if (kv.Key is string)
				o[(string)kv.Key] = encode(kv.Value);
		return o;
	}

	static List<KeyValuePair<object, object>> decodeProperties(JsonObject o)
	{
		return o.Select(kv => new KeyValuePair<object, object>(kv.Key, decode(kv.Value))).ToList();
	}

	static JsonNode encode(object v)
	{
		return Wire.Encode(v, other => {
			if (other is Vector3) {
				Vector3 p = (Vector3)other;
				return new JsonObject { ["v"] = new JsonArray(p.x, p.y, p.z) };
			}
			if (other is PhotonPlayer)
				return new JsonObject { ["p"] = ((PhotonPlayer)other).ID };
			if (other is GameObject)
				return new JsonObject { ["o"] = Engine.PathOf((GameObject)other) };
			if (other is Component)
				return new JsonObject { ["o"] = Engine.PathOf(((Component)other).gameObject), ["c"] = other.GetType().AssemblyQualifiedName };
			Debug.LogError("Photon: cannot send a " + other.GetType().Name + "; sent null");
			return null;
		});
	}

	static object decode(JsonNode n)
	{
		return Wire.Decode(n, (kind, node) => {
			if (kind == "v") {
				JsonArray a = node["v"].AsArray();
				return new Vector3((float)a[0], (float)a[1], (float)a[2]);
			}
			if (kind == "p")
				return find((int)node["p"]) ?? new PhotonPlayer((int)node["p"], "", false);
			GameObject go = GameObject.Find((string)node["o"]);
			return go == null || node["c"] == null ? go : (object)go.GetComponent(Type.GetType((string)node["c"]));
		});
	}
}
