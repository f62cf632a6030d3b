// Stand-in for Photon PUN's client types (no Photon cloud here): players, rooms and their options, RPC targets and
// attribute, the serialize-view stream and message info, disconnect causes, Photon's Hashtable and
// Photon.MonoBehaviour. The behaviour behind them is in PhotonNetwork.cs.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's key-value table: a missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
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

/// <summary>
/// Only three targets exist in this stub, unlike PUN, whose PhotonTargets also offers buffered and
/// via-server values.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient }

/// <summary>
/// Only three causes exist in this stub; PUN's DisconnectCause lists many more.
/// </summary>
public enum DisconnectCause { ExceptionOnConnect, DisconnectByServer, InternalReceiveException }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public readonly double timestamp;
	internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
	{
		this.sender = sender;
		photonView = view;
		// The timestamp is the local time since startup when the info is built, unlike PUN, where
		// it is the server time at which the message was sent.
		timestamp = UnityEngine.Time.realtimeSinceStartup;
	}
}

public class PhotonStream
{
	readonly List<object> data;
	int next;
	public PhotonStream(bool writing, object[] values)
	{
		isWriting = writing;
		data = values == null ? new List<object>() : new List<object>(values);
	}
	public bool isWriting { get; }
	internal int Count { get { return data.Count; } }
	public object[] ToArray() { return data.ToArray(); }

	public void SendNext(object obj)
	{
		if (!isWriting) { UnityEngine.Debug.LogError("PhotonStream: SendNext on a stream that is being read"); return; }
		data.Add(obj);
	}
	public object ReceiveNext()
	{
		if (isWriting) { UnityEngine.Debug.LogError("PhotonStream: ReceiveNext on a stream that is being written"); return null; }
		return next < data.Count ? data[next++] : null;
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; set; }
	public readonly bool isLocal;
	public Hashtable customProperties { get; internal set; }

	internal PhotonPlayer(int id, string name, bool isLocal, Hashtable props = null)
	{
		ID = id;
		this.name = name ?? string.Empty;
		this.isLocal = isLocal;
		customProperties = props ?? new Hashtable();
	}
	public static PhotonPlayer Find(int ID) { return PhotonNetwork.FindPlayer(ID); }
	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

public class RoomInfo
{
	internal RoomInfo(string name, int playerCount, int maxPlayers, Hashtable props, bool open, bool visible)
	{
		this.name = name;
		count = playerCount;
		this.maxPlayers = maxPlayers;
		customProperties = props ?? new Hashtable();
		this.open = open;
		this.visible = visible;
	}
	internal int count;
	public string name { get; }
	public virtual int playerCount { get { return count; } }
	public int maxPlayers { get; }
	public Hashtable customProperties { get; }
	public bool open { get; }
	public bool visible { get; }
}

public class Room : RoomInfo
{
	internal readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
	internal int masterId;
	internal Room(string name, int maxPlayers, Hashtable props, bool open, bool visible) : base(name, 0, maxPlayers, props, open, visible) { }
	public override int playerCount { get { return players.Count; } }
	public override string ToString()
	{
		return "Room: '" + name + "' " + (visible ? "visible" : "hidden") + "," + (open ? "open" : "closed") + " " + playerCount + "/" + maxPlayers + " players.";
	}
}

public class RoomOptions
{
	public int maxPlayers;
	public bool isOpen = true;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}
