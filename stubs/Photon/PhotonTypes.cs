// Stand-in for Photon PUN's small client types: PhotonPlayer, Room, RoomOptions, TypedLobby, the enums,
// [PunRPC], PhotonStream, PhotonMessageInfo, Photon.MonoBehaviour, ExitGames' Hashtable and ToStringFull.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	/// <summary>A missing key reads null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] {
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public static class PhotonExtensions
{
	/// <summary>"{(String)key=(Int32)value, ...}"</summary>
	public static string ToStringFull(this IDictionary origin)
	{
		List<string> parts = new List<string>();
		foreach (DictionaryEntry e in origin)
			parts.Add("(" + e.Key.GetType().Name + ")" + e.Key + "=" + (e.Value == null ? "null" : "(" + e.Value.GetType().Name + ")" + e.Value));
		return "{" + string.Join(", ", parts) + "}";
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum DisconnectCause { ExceptionOnConnect, Exception, DisconnectByServerLogic }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
	public int maxPlayers;			// 0: no limit
	public bool isVisible = true;	// false: only joined by name (private tables)
	public bool isOpen = true;
}

public class Room
{
	public string name { get; private set; }
	public int maxPlayers { get; private set; }
	public bool visible { get; private set; }
	public bool open { get; private set; }
	public int playerCount { get { return PhotonNetwork.playerList.Length; } }

	internal Room(string name, int maxPlayers, bool visible, bool open)
	{
		this.name = name; this.maxPlayers = maxPlayers; this.visible = visible; this.open = open;
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; internal set; }
	public readonly bool isLocal;
	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer(int id, string name, bool isLocal)
	{
		ID = id; this.name = name; this.isLocal = isLocal; customProperties = new Hashtable();
	}

	/// <summary>The custom properties plus the name under key (byte)255.</summary>
	public Hashtable allProperties {
		get {
			Hashtable all = new Hashtable();
			foreach (KeyValuePair<object, object> kv in customProperties)
				all[kv.Key] = kv.Value;
			all[(byte)255] = name;
			return all;
		}
	}

	public bool isMasterClient { get { return PhotonNetwork.isMaster(ID); } }

	/// <summary>Merges the string-keyed entries (null deletes) at once and sends them to every other client.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		List<KeyValuePair<object, object>> changes = propertiesToSet.Where(kv => kv.Key is string).ToList();
		merge(changes);
		PhotonNetwork.sendProperties(this, changes);
	}

	internal void merge(IEnumerable<KeyValuePair<object, object>> changes)
	{
		foreach (KeyValuePair<object, object> kv in changes) {
			if (kv.Value == null)
				customProperties.Remove(kv.Key);
			else
				customProperties[kv.Key] = kv.Value;
		}
	}

	public override bool Equals(object obj) { PhotonPlayer p = obj as PhotonPlayer; return p != null && p.ID == ID; }
	public override int GetHashCode() { return ID; }
	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

/// <summary>What OnPhotonSerializeView writes on the owner and reads on the other clients.</summary>
public class PhotonStream
{
	internal readonly List<object> mValues;
	int mNext;
	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }

	public PhotonStream(bool write, List<object> values) { isWriting = write; mValues = values; }

	public void SendNext(object obj) { mValues.Add(obj); }
	public object ReceiveNext() { return mValues[mNext++]; }
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
	{
		this.sender = sender; photonView = view; timestamp = PhotonNetwork.time;
	}
}
