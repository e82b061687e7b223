// Stand-in for the game's Photon cloud server: the relay the PUN client stand-in (stubs/Photon) connects to.
// Rooms by name, actors from 1, names and custom properties, RPC routing and buffering, the master client,
// serialize-view forwarding. Loopback only; JSON lines (stubs/Photon/Wire.cs). One lock (Program.Gate)
// covers all state; each connection has its reader thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

class Relay
{
	class Client
	{
		public int mNumber;
		public StreamWriter mWriter;
		public string mName = "";
		public JsonObject mProps = new JsonObject();
		public Room mRoom;
		public int mActor;

		public JsonObject describe() { return new JsonObject { ["id"] = mActor, ["name"] = mName, ["props"] = mProps.DeepClone() }; }
		public string tag() { return "actor " + mActor + " (" + mName + ")"; }
	}

	class Room
	{
		public string mName;
		public int mMax;
		public bool mVisible, mOpen;
		public int mNextActor = 1;
		public int mMaster;
		public List<Client> mPlayers = new List<Client>();
		public List<KeyValuePair<int, string>> mBuffered = new List<KeyValuePair<int, string>>();	// sender actor, message

		public bool hasPlace() { return mOpen && (mMax <= 0 || mPlayers.Count < mMax); }
	}

	readonly List<Room> mRooms = new List<Room>();
	int mConnections, mRoomsMade;

	public void start(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Program.print("relay: listening on 127.0.0.1:" + port);
		new Thread(() => {
			while (true) {
				TcpClient tcp = listener.AcceptTcpClient();
				new Thread(() => serve(tcp)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	/// <summary>The fb_id values of every player at a table now.</summary>
	public HashSet<string> fbIdsAtTables()
	{
		return new HashSet<string>(mRooms.SelectMany(r => r.mPlayers).Select(c => Wire.Decode(c.mProps["fbID"], null) as string).Where(s => s != null));
	}

	void serve(TcpClient tcp)
	{
		Client c = new Client { mWriter = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
		lock (Program.Gate) {
			c.mNumber = ++mConnections;
			Program.print("relay: connection " + c.mNumber + " opened");
		}
		try {
			StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
			for (JsonObject m = Wire.Read(reader); m != null; m = Wire.Read(reader))
				lock (Program.Gate)
					handle(c, m);
		} catch (Exception) {
		}
		lock (Program.Gate) {
			leave(c);
			Program.print("relay: connection " + c.mNumber + " (" + c.mName + ") closed");
		}
		tcp.Close();
	}

	static void send(Client c, string line)
	{
		try {
			Wire.Send(c.mWriter, line);
		} catch (Exception) {
		}		// its reader thread sees the drop
	}

	static void send(Client c, JsonObject m) { send(c, m.ToJsonString()); }

	static void sendOthers(Client from, JsonObject m)
	{
		string line = m.ToJsonString();
		foreach (Client c in from.mRoom.mPlayers)
			if (c != from)
				send(c, line);
	}

	void handle(Client c, JsonObject m)
	{
		string t = (string)m["t"];
		if (t == "name") {
			c.mName = (string)m["name"];
			if (c.mRoom != null)
				sendOthers(c, new JsonObject { ["t"] = "name", ["actor"] = c.mActor, ["name"] = c.mName });
		} else if (t == "join") {
			join(c, m);
		} else if (t == "leave") {
			leave(c);
		} else if (t == "props") {
			int actor = (int)m["actor"];
			Client target = actor == 0 ? c : c.mRoom == null ? null : c.mRoom.mPlayers.FirstOrDefault(p => p.mActor == actor);
			if (target == null)
				return;
			JsonObject props = m["props"].AsObject();
			foreach (KeyValuePair<string, JsonNode> kv in props)
				if (kv.Value == null)
					target.mProps.Remove(kv.Key);
				else
					target.mProps[kv.Key] = kv.Value.DeepClone();
			if (c.mRoom == null)
				return;
			Program.print("relay: " + c.tag() + " set properties of actor " + target.mActor + ": " + string.Join(", ", props.Select(kv => kv.Key)));
			sendOthers(c, new JsonObject { ["t"] = "props", ["actor"] = target.mActor, ["props"] = props.DeepClone() });
		} else if (c.mRoom == null) {
			return;		// the rest needs a room
		} else if (t == "rpc") {
			rpc(c, m);
		} else if (t == "ser") {
			m["actor"] = c.mActor;
			sendOthers(c, m);
		} else if (t == "master") {
			Client p = c.mRoom.mPlayers.FirstOrDefault(x => x.mActor == (int)m["actor"]);
			if (p == null)
				return;
			c.mRoom.mMaster = p.mActor;
			Program.print("relay: " + c.tag() + " made " + p.tag() + " master of room " + c.mRoom.mName);
			sendOthers(c, new JsonObject { ["t"] = "master", ["actor"] = p.mActor });
		} else if (t == "unbuffer") {
			int actor = (int)m["actor"];
			int n = c.mRoom.mBuffered.RemoveAll(b => b.Key == actor);
			Program.print("relay: " + c.tag() + " removed " + n + " buffered RPC(s) of actor " + actor + " in room " + c.mRoom.mName);
		}
	}

	void join(Client c, JsonObject m)
	{
		if (c.mRoom != null)
			leave(c);
		string mode = (string)m["mode"];
		string name = (string)m["room"];
		c.mName = (string)m["name"];
		c.mProps = m["props"].AsObject().DeepClone().AsObject();
		Room room = mode == "random" ? mRooms.FirstOrDefault(r => r.mVisible && r.hasPlace()) : mRooms.FirstOrDefault(r => r.mName == name);
		bool create = room == null && (mode == "create" || mode == "joinOrCreate");
		if (room != null && (mode == "create" || !room.hasPlace()) || room == null && !create) {
			Program.print("relay: " + mode + " room " + (name ?? "(any)") + " for connection " + c.mNumber + " (" + c.mName + ") failed");
			send(c, new JsonObject { ["t"] = "fail", ["mode"] = mode });
			return;
		}
		if (create) {
			room = new Room { mName = name ?? "room" + ++mRoomsMade + "-" + Guid.NewGuid().ToString("N").Substring(0, 6), mMax = (int)m["max"], mVisible = (bool)m["visible"], mOpen = (bool)m["open"] };
			mRooms.Add(room);
			Program.print("relay: room " + room.mName + " created (" + (room.mVisible ? "visible" : "invisible") + ", max " + room.mMax + ")");
		}
		c.mRoom = room;
		c.mActor = room.mNextActor++;
		room.mPlayers.Add(c);
		if (room.mMaster == 0)
			room.mMaster = c.mActor;
		Program.print("relay: " + c.tag() + " joined room " + room.mName + (room.mMaster == c.mActor ? " as master" : ""));
		send(c, new JsonObject { ["t"] = "joined", ["created"] = create, ["me"] = c.mActor, ["master"] = room.mMaster,
			["room"] = new JsonObject { ["name"] = room.mName, ["max"] = room.mMax, ["visible"] = room.mVisible, ["open"] = room.mOpen },
			["players"] = new JsonArray(room.mPlayers.Select(p => (JsonNode)p.describe()).ToArray()) });
		sendOthers(c, new JsonObject { ["t"] = "enter", ["actor"] = c.mActor, ["player"] = c.describe() });
		foreach (KeyValuePair<int, string> b in room.mBuffered)
			send(c, b.Value);
	}

	void leave(Client c)
	{
		Room room = c.mRoom;
		if (room == null)
			return;
		room.mPlayers.Remove(c);
		room.mBuffered.RemoveAll(b => b.Key == c.mActor);
		c.mRoom = null;
		Program.print("relay: " + c.tag() + " left room " + room.mName);
		if (room.mPlayers.Count == 0) {
			mRooms.Remove(room);
			Program.print("relay: room " + room.mName + " removed (empty)");
			return;
		}
		if (room.mMaster == c.mActor) {
			room.mMaster = room.mPlayers.Min(p => p.mActor);
			Program.print("relay: actor " + room.mMaster + " is now master of room " + room.mName);
		}
		string line = new JsonObject { ["t"] = "left", ["actor"] = c.mActor, ["master"] = room.mMaster }.ToJsonString();
		foreach (Client p in room.mPlayers)
			send(p, line);
	}

	void rpc(Client c, JsonObject m)
	{
		Room room = c.mRoom;
		JsonNode to = m["to"];
		bool buffered = (bool)m["buf"];
		m.Remove("to");
		m.Remove("buf");
		m["actor"] = c.mActor;
		string line = m.ToJsonString();
		string dest;
		if (to.GetValueKind() == System.Text.Json.JsonValueKind.Number) {
			Client p = room.mPlayers.FirstOrDefault(x => x.mActor == (int)to);
			dest = "actor " + (int)to;
			if (p != null)
				send(p, line);
		} else if ((string)to == "master") {
			dest = "master (actor " + room.mMaster + ")";
			send(room.mPlayers.First(x => x.mActor == room.mMaster), line);
		} else {
			dest = "others";
			foreach (Client p in room.mPlayers)
				if (p != c)
					send(p, line);
		}
		if (buffered)
			room.mBuffered.Add(new KeyValuePair<int, string>(c.mActor, line));
		Program.print("relay: rpc " + m["method"] + " from " + c.tag() + " to " + dest + (buffered ? ", buffered" : "") + " in room " + room.mName);
	}
}
