// Stand-in for Photon PUN's client (no Photon cloud here): PhotonNetwork with offline rooms run in-process and online
// rooms through the loopback server (stubs/PhotonServer) at the address in PHOTON_SERVER (127.0.0.1:5055 when
// unset). A background thread reads the server into a queue; messages, callbacks (sent by name to every active
// object, as PUN does), RPCs and OnPhotonSerializeView (ten times a second) all run on the engine's frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Runs a connection state machine that moves from Disconnected through Connecting, Master and
/// Lobby to Joining and InRoom as the server's replies reach Handle, while offline mode skips the
/// server and builds a one-player room in EnterOfflineRoom. Instantiate gives each PhotonView of a
/// prefab an id equal to the actor number times 1000 plus a running index, skipping ids already in
/// use, and sets those ids on the template only while the copy is made. It records each copy with
/// its owner, so leaving, disconnecting or the owner leaving the room destroys it. SendRpc runs a
/// call locally, sends it to the other players, or both, and each receiver looks up [PunRPC]
/// methods by name through a reflection cache, adding a PhotonMessageInfo when an overload takes
/// one extra parameter. Clear, hooked to the engine's reset, returns every static field to its
/// starting value.
/// </summary>
public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Lobby, Joining, InRoom, Leaving }
	const byte EvRpc = 1, EvInstantiate = 2, EvSerialize = 3;

	static State state;
	static bool offline;
	static PhotonLink link;
	static Room current;
	static RoomInfo[] roomList = new RoomInfo[0];
	static PhotonPlayer local = new PhotonPlayer(-1, string.Empty, true);
	static string gameVersion = string.Empty;
	static int lastViewIndex;
	static float serializeClock;
	static readonly Queue<string> later = new Queue<string>();
	static readonly List<(GameObject go, int owner)> spawned = new List<(GameObject, int)>();
	static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();
	static readonly Dictionary<Type, MethodInfo> serializers = new Dictionary<Type, MethodInfo>();

	static PhotonNetwork()
	{
		PhotonWire.NewTable = () => new Hashtable();
		PhotonWire.Register(1, typeof(Vector3), o => { var v = (Vector3)o; return new[] { v.x, v.y, v.z }; }, f => new Vector3(f[0], f[1], f[2]));
		PhotonWire.Register(2, typeof(Quaternion), o => { var q = (Quaternion)o; return new[] { q.x, q.y, q.z, q.w }; }, f => new Quaternion(f[0], f[1], f[2], f[3]));
		Engine.FrameUpdate += Pump;
		Engine.Resetting += Clear;
	}

	// ---- state ----
	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && state != State.Disconnected) { Debug.LogWarning("PhotonNetwork: can't start offline mode while connected"); return; }
			offline = value;
			if (value) Engine.SendToAll("OnConnectedToMaster");
			else { spawned.Clear(); current = null; local.ID = -1; }
		}
	}
	public static bool connected { get { return offline || state >= State.Master; } }
	public static bool connectedAndReady { get { return offline || state == State.Master || state == State.Lobby || state == State.InRoom; } }
	public static bool inRoom { get { return current != null; } }
	public static Room room { get { return current; } }
	public static PhotonPlayer player { get { return local; } }
	public static string playerName { get { return local.name; } }
	public static bool isMasterClient { get { return offline || (current != null && current.masterId == local.ID); } }
	public static PhotonPlayer[] playerList { get { return current == null ? new PhotonPlayer[0] : new List<PhotonPlayer>(current.players.Values).ToArray(); } }
	public static bool isMessageQueueRunning { get; set; } = true;
	public static int countOfPlayers { get; private set; }
	public static int countOfPlayersInRooms { get; private set; }
	public static int countOfRooms { get; private set; }
	public static RoomInfo[] GetRoomList() { return (RoomInfo[])roomList.Clone(); }

	internal static PhotonPlayer FindPlayer(int id)
	{
		PhotonPlayer p;
		return current != null && current.players.TryGetValue(id, out p) ? p : null;
	}

	// ---- connecting ----
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline)
		{
			Debug.LogWarning("PhotonNetwork.ConnectUsingSettings: offline mode is switched off");
			offlineMode = false;
		}
		if (state != State.Disconnected) return false;
		PhotonNetwork.gameVersion = gameVersion ?? string.Empty;
		IPEndPoint address = null;
		try { address = PhotonWire.Address(); }
		catch (Exception e) { Debug.LogWarning("PhotonNetwork: bad " + PhotonWire.AddressVariable + ": " + e.Message); }
		state = State.Connecting;
		link = new PhotonLink(address);
		return true;
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false;
			LeaveLocally();
			Engine.SendToAll("OnDisconnectedFromPhoton");
			return;
		}
		if (state == State.Disconnected) return;
		LeaveLocally();
		link.Close();
		link = null;
		state = State.Disconnected;
		later.Enqueue("OnDisconnectedFromPhoton");
	}

	// ---- rooms ----
	public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
	{
		return offline ? EnterOfflineRoom(roomName, roomOptions, true) : Ask(PhotonWire.CreateRoom, roomName, roomOptions);
	}
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOfflineRoom(roomName, roomOptions, true);
		if (string.IsNullOrEmpty(roomName)) { Debug.LogError("PhotonNetwork.JoinOrCreateRoom: a room name is required"); return false; }
		return Ask(PhotonWire.JoinOrCreate, roomName, roomOptions);
	}
	public static bool JoinRandomRoom()
	{
		return offline ? EnterOfflineRoom("offline room", null, false) : Ask(PhotonWire.JoinRandom, null, null);
	}

	public static bool LeaveRoom()
	{
		if (current == null && !(state == State.Joining && !offline))
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom: not in a room");
			return false;
		}
		LeaveLocally();
		if (offline) Engine.SendToAll("OnLeftRoom");
		else { state = State.Leaving; link.Send(PhotonWire.LeaveRoom); }
		return true;
	}

	static bool EnterOfflineRoom(string name, RoomOptions options, bool created)
	{
		if (current != null) { Debug.LogWarning("PhotonNetwork: in offline mode, leave the room before entering another"); return false; }
		options = options ?? new RoomOptions();
		current = new Room(string.IsNullOrEmpty(name) ? "offline room" : name, options.maxPlayers, Copy(options.customRoomProperties), options.isOpen, options.isVisible);
		local.ID = 1;
		current.players[1] = local;
		current.masterId = 1;
		lastViewIndex = 0;
		Room entered = current;
		if (created) Engine.SendToAll("OnCreatedRoom");
		if (current == entered) Engine.SendToAll("OnJoinedRoom");
		return true;
	}

	static bool Ask(byte op, string name, RoomOptions options)
	{
		if (state != State.Lobby && state != State.Master)
		{
			Debug.LogWarning("PhotonNetwork: can't create or join a room now (" + state + "); connect and wait for the lobby first");
			return false;
		}
		options = options ?? new RoomOptions();
		state = State.Joining;
		link.Send(op, name ?? string.Empty, options.maxPlayers, options.customRoomProperties ?? new Hashtable(),
			options.customRoomPropertiesForLobby ?? new string[0], options.isOpen, options.isVisible, local.name, local.customProperties);
		return true;
	}

	/// <summary>Leaving a room or the server: PUN's clean-up destroys the network-instantiated objects.</summary>
	static void LeaveLocally()
	{
		foreach (var s in spawned) Remove(s.go);
		spawned.Clear();
		current = null;
		local.ID = -1;
		lastViewIndex = 0;
	}
	static void Remove(GameObject go)
	{
		if (go == null) return;
		foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) v.removed = true;
		UnityEngine.Object.Destroy(go);
	}

	// ---- players ----
	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null) return;
		Merge(local.customProperties, customProperties);
		if (!offline && state == State.InRoom) link.Send(PhotonWire.SetProps, customProperties);
		Engine.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { local, customProperties });
	}

	/// <summary>Hands master client status to another player of the room; the server tells everyone.</summary>
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (offline || state != State.InRoom || masterClientPlayer == null || FindPlayer(masterClientPlayer.ID) == null) return false;
		link.Send(PhotonWire.SetMaster, masterClientPlayer.ID);
		return true;
	}

	static void Merge(Hashtable into, IDictionary changes)
	{
		foreach (DictionaryEntry e in changes)
		{
			if (e.Value == null) into.Remove(e.Key);
			else into[e.Key] = e.Value;
		}
	}
	static Hashtable Copy(IDictionary table)
	{
		var copy = new Hashtable();
		if (table != null) Merge(copy, table);
		return copy;
	}

	// ---- instantiation ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (current == null) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": the client should be in a room"); return null; }
		var template = Resources.Load(prefabName) as GameObject;
		if (template == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName + " in Resources"); return null; }
		var ids = new int[template.GetComponentsInChildren<PhotonView>(true).Length];
		for (int i = 0; i < ids.Length; i++)
			do ids[i] = local.ID * 1000 + ++lastViewIndex; while (PhotonView.Find(ids[i]) != null);
		if (!offline) Raise(EvInstantiate, PhotonWire.ToOthers, true, prefabName, position, rotation, group, ids);
		return Spawn(template, position, rotation, ids, local);
	}

	static GameObject Spawn(GameObject template, Vector3 position, Quaternion rotation, int[] ids, PhotonPlayer owner)
	{
		// The ids go on the template for the copy: its views carry them from the start (Awake included).
		PhotonView[] views = template.GetComponentsInChildren<PhotonView>(true);
		var saved = new (int id, int owner)[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			saved[i] = (views[i].viewID, views[i].ownerId);
			views[i].viewID = i < ids.Length ? ids[i] : 0;
			views[i].ownerId = owner.ID;
		}
		GameObject go;
		try { go = (GameObject)UnityEngine.Object.Instantiate(template, position, rotation); }
		finally
		{
			for (int i = 0; i < views.Length; i++) { views[i].viewID = saved[i].id; views[i].ownerId = saved[i].owner; }
		}
		spawned.Add((go, owner.ID));
		Engine.Send(go, "OnPhotonInstantiate", new PhotonMessageInfo(owner, go.GetComponent<PhotonView>()));
		return go;
	}

	static void DestroyOwnedBy(int actor)
	{
		foreach (var s in spawned.FindAll(s => s.owner == actor)) Remove(s.go);
		spawned.RemoveAll(s => s.owner == actor);
	}

	// ---- RPCs ----
	internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
	{
		if (current == null) { Debug.LogWarning("PhotonView.RPC " + method + ": not in a room"); return; }
		bool here = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && isMasterClient);
		bool there = !offline && current.players.Count > 1 && !(target == PhotonTargets.MasterClient && isMasterClient);
		if (there)
		{
			if (view.viewID == 0) Debug.LogError("PhotonView.RPC " + method + ": the view on " + view.name + " has no viewID");
			else Raise(EvRpc, target == PhotonTargets.MasterClient ? PhotonWire.ToMaster : PhotonWire.ToOthers, false, view.viewID, method, args);
		}
		if (here) Execute(view, method, args, local);
	}

	static void Execute(PhotonView view, string method, object[] args, PhotonPlayer sender)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo[] candidates = RpcMethods(script.GetType(), method);
			if (candidates.Length == 0) continue;
			found = true;
			MethodInfo m = null;
			object[] call = args;
			foreach (MethodInfo c in candidates)
			{
				ParameterInfo[] ps = c.GetParameters();
				if (ps.Length == args.Length) { m = c; break; }
				if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
				{
					m = c;
					call = new object[args.Length + 1];
					args.CopyTo(call, 0);
					call[args.Length] = new PhotonMessageInfo(sender, view);
					break;
				}
			}
			if (m == null) { Debug.LogError("PhotonView.RPC " + method + " on " + script.GetType().Name + ": no overload takes " + args.Length + " arguments"); continue; }
			try { m.Invoke(script, call); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("PhotonView.RPC " + method + ": the arguments don't fit (" + e.Message + ")"); }
		}
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [PunRPC] attribute");
	}

	static MethodInfo[] RpcMethods(Type type, string name)
	{
		MethodInfo[] found;
		if (rpcMethods.TryGetValue((type, name), out found)) return found;
		var list = new List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) list.Add(m);
		return rpcMethods[(type, name)] = list.ToArray();
	}

	// ---- OnPhotonSerializeView ----
	static List<UnityEngine.MonoBehaviour> Observers(PhotonView view)
	{
		// This stub observes every script on the view's object that declares
		// OnPhotonSerializeView, in the class itself or in a base class below MonoBehaviour, and a
		// script's position in this list links the sender's stream to the receiver's script; PUN,
		// by contrast, serializes only the components in the view's observed list.
		var list = new List<UnityEngine.MonoBehaviour>();
		foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
			if (Serializer(script.GetType()) != null) list.Add(script);
		return list;
	}
	static MethodInfo Serializer(Type type)
	{
		MethodInfo m;
		if (serializers.TryGetValue(type, out m)) return m;
		for (Type t = type; t != null && m == null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			m = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
				null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
		return serializers[type] = m;
	}
	static void Observe(UnityEngine.MonoBehaviour script, PhotonStream stream, PhotonMessageInfo info)
	{
		try { Serializer(script.GetType()).Invoke(script, new object[] { stream, info }); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
	}

	/// <summary>Each script of each of my views writes its own stream; the others read them into their copies.</summary>
	static void SerializeViews()
	{
		if (offline || state != State.InRoom || current.players.Count < 2) { serializeClock = 0f; return; }
		serializeClock += Time.unscaledDeltaTime;
		if (serializeClock < 0.1f) return;
		serializeClock = serializeClock >= 0.2f ? 0f : serializeClock - 0.1f;
		var batch = new List<object>();
		foreach (PhotonView view in Engine.Active<PhotonView>())
		{
			if (view.removed || view.viewID == 0 || !view.isMine) continue;
			List<UnityEngine.MonoBehaviour> scripts = Observers(view);
			for (int i = 0; i < scripts.Count; i++)
			{
				var stream = new PhotonStream(true, null);
				Observe(scripts[i], stream, new PhotonMessageInfo(local, view));
				if (stream.Count > 0) { batch.Add(view.viewID); batch.Add(i); batch.Add(stream.ToArray()); }
			}
		}
		if (batch.Count > 0) Raise(EvSerialize, PhotonWire.ToOthers, false, batch.ToArray());
	}

	static void ReadViews(object[] batch, PhotonPlayer sender)
	{
		for (int k = 0; k + 2 < batch.Length; k += 3)
		{
			PhotonView view = PhotonView.Find((int)batch[k]);
			if (view == null) continue;
			List<UnityEngine.MonoBehaviour> scripts = Observers(view);
			int i = (int)batch[k + 1];
			if (i < scripts.Count) Observe(scripts[i], new PhotonStream(false, (object[])batch[k + 2]), new PhotonMessageInfo(sender, view));
		}
	}

	static void Raise(byte code, int target, bool cache, params object[] data)
	{
		link?.Send(PhotonWire.Raise, (int)code, target, cache, PhotonWire.Pack(data));
	}

	// ---- the pump: on the engine's frame ----
	static void Pump()
	{
		while (later.Count > 0) Engine.SendToAll(later.Dequeue());
		PhotonLink from;
		(byte code, object[] values) msg;
		while ((from = link) != null && isMessageQueueRunning && from.inbox.TryDequeue(out msg))
		{
			try { Handle(msg.code, msg.values); }
			catch (Exception e) { Debug.LogException(e); }
		}
		SerializeViews();
	}

	static void Handle(byte code, object[] v)
	{
		PhotonPlayer p;
		switch (code)
		{
			case PhotonLink.Opened:
				link.Send(PhotonWire.Hello, gameVersion, local.name);
				break;
			case PhotonLink.Failed:
			case PhotonLink.Lost:
				bool wasUp = state >= State.Master;
				LeaveLocally();
				link = null;
				state = State.Disconnected;
				var cause = code == PhotonLink.Failed ? DisconnectCause.ExceptionOnConnect : (DisconnectCause)v[0];
				Engine.SendToAll(wasUp ? "OnConnectionFail" : "OnFailedToConnectToPhoton", cause);
				Engine.SendToAll("OnDisconnectedFromPhoton");
				break;
			case PhotonWire.Welcome:
				state = State.Master;
				Engine.SendToAll("OnConnectedToPhoton");
				if (state == State.Master) Engine.SendToAll("OnConnectedToMaster");
				if (state == State.Master) link.Send(PhotonWire.JoinLobby);
				break;
			case PhotonWire.LobbyJoined:
				TakeRoomList(v);
				if (state != State.Master) break;
				state = State.Lobby;
				Engine.SendToAll("OnJoinedLobby");
				if (state == State.Lobby) Engine.SendToAll("OnReceivedRoomListUpdate");
				break;
			case PhotonWire.RoomList:
				TakeRoomList(v);
				if (state == State.Lobby) Engine.SendToAll("OnReceivedRoomListUpdate");
				break;
			case PhotonWire.Joined:
				if (state != State.Joining) break;
				var r = new Room((string)v[0], (int)v[1], (Hashtable)v[2], (bool)v[3], (bool)v[4]);
				local.ID = (int)v[5];
				r.masterId = (int)v[6];
				foreach (object[] e in (object[])v[7])
					r.players[(int)e[0]] = (int)e[0] == local.ID ? local : new PhotonPlayer((int)e[0], (string)e[1], false, (Hashtable)e[2]);
				current = r;
				state = State.InRoom;
				lastViewIndex = 0;
				if ((bool)v[8]) Engine.SendToAll("OnCreatedRoom");
				if (current == r) Engine.SendToAll("OnJoinedRoom");
				break;
			case PhotonWire.OpFailed:
				if (state == State.Joining) state = State.Lobby;
				int op = (int)v[0];
				Engine.SendToAll(op == PhotonWire.CreateRoom ? "OnPhotonCreateRoomFailed" : op == PhotonWire.JoinRandom ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed",
					new object[] { op, v[1] });
				break;
			case PhotonWire.Left:
				if (state != State.Leaving) break;
				state = State.Master;
				Engine.SendToAll("OnLeftRoom");
				if (state == State.Master) link.Send(PhotonWire.JoinLobby);
				break;
			case PhotonWire.PlayerJoined:
				if (state != State.InRoom) break;
				p = new PhotonPlayer((int)v[0], (string)v[1], false, (Hashtable)v[2]);
				current.players[p.ID] = p;
				Engine.SendToAll("OnPhotonPlayerConnected", p);
				break;
			case PhotonWire.PlayerLeft:
				if (state != State.InRoom) break;
				current.players.TryGetValue((int)v[0], out p);
				DestroyOwnedBy((int)v[0]);
				current.players.Remove((int)v[0]);
				int oldMaster = current.masterId;
				current.masterId = (int)v[1];
				Room same = current;
				if (p != null) Engine.SendToAll("OnPhotonPlayerDisconnected", p);
				if (oldMaster != same.masterId && current == same) Engine.SendToAll("OnMasterClientSwitched", FindPlayer(same.masterId));
				break;
			case PhotonWire.PropsChanged:
				if (state != State.InRoom || (p = FindPlayer((int)v[0])) == null || p.isLocal) break;
				Merge(p.customProperties, (Hashtable)v[1]);
				Engine.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { p, v[1] });
				break;
			case PhotonWire.MasterChanged:
				if (state != State.InRoom || (int)v[0] == current.masterId) break;
				current.masterId = (int)v[0];
				Engine.SendToAll("OnMasterClientSwitched", FindPlayer(current.masterId));
				break;
			case PhotonWire.Event:
				if (state != State.InRoom) break;
				OnEvent((int)v[0], FindPlayer((int)v[1]), PhotonWire.Unpack((byte[])v[2]));
				break;
		}
	}

	static void OnEvent(int code, PhotonPlayer sender, object[] data)
	{
		if (sender == null) return;
		switch (code)
		{
			case EvRpc:
				PhotonView view = PhotonView.Find((int)data[0]);
				if (view == null) Debug.LogWarning("Received RPC \"" + data[1] + "\" for viewID " + data[0] + " but this PhotonView does not exist");
				else Execute(view, (string)data[1], (object[])data[2], sender);
				break;
			case EvInstantiate:
				var template = Resources.Load((string)data[0]) as GameObject;
				if (template == null) Debug.LogError("PhotonNetwork: " + sender + " instantiated " + data[0] + ", which is not in Resources here");
				else Spawn(template, (Vector3)data[1], (Quaternion)data[2], (int[])data[4], sender);
				break;
			case EvSerialize:
				ReadViews(data, sender);
				break;
		}
	}

	static void TakeRoomList(object[] v)
	{
		var list = new List<RoomInfo>();
		foreach (object[] e in (object[])v[0]) list.Add(new RoomInfo((string)e[0], (int)e[1], (int)e[2], (Hashtable)e[3], (bool)e[4], true));
		roomList = list.ToArray();
		countOfPlayers = (int)v[1];
		countOfPlayersInRooms = (int)v[2];
		countOfRooms = (int)v[3];
	}

	static void Clear()
	{
		link?.Close();
		link = null;
		state = State.Disconnected;
		offline = false;
		current = null;
		roomList = new RoomInfo[0];
		local = new PhotonPlayer(-1, string.Empty, true);
		gameVersion = string.Empty;
		lastViewIndex = 0;
		serializeClock = 0f;
		later.Clear();
		spawned.Clear();
		isMessageQueueRunning = true;
		countOfPlayers = countOfPlayersInRooms = countOfRooms = 0;
		PhotonView.Forget();
	}
}

/// <summary>One TCP connection to the server: connects at once (so a refused connect is known on the next frame)
/// and reads on a background thread into a queue.</summary>
sealed class PhotonLink
{
	public const byte Opened = 200, Failed = 201, Lost = 202;
	public readonly ConcurrentQueue<(byte code, object[] values)> inbox = new ConcurrentQueue<(byte, object[])>();
	readonly TcpClient tcp = new TcpClient();
	readonly object sendGate = new object();
	volatile NetworkStream stream;
	volatile bool closed;

	public PhotonLink(IPEndPoint address)
	{
		try
		{
			if (address == null || !tcp.ConnectAsync(address.Address, address.Port).Wait(3000)) throw new SocketException((int)SocketError.TimedOut);
			tcp.NoDelay = true;
			stream = tcp.GetStream();
		}
		catch (Exception)
		{
			inbox.Enqueue((Failed, new object[0]));
			return;
		}
		inbox.Enqueue((Opened, new object[0]));
		new Thread(Run) { IsBackground = true, Name = "Photon link" }.Start();
	}

	void Run()
	{
		DisconnectCause cause = DisconnectCause.DisconnectByServer;
		try
		{
			byte code;
			object[] values;
			while (!closed && (values = PhotonWire.ReadFrame(stream, out code)) != null) inbox.Enqueue((code, values));
		}
		catch (Exception) { cause = DisconnectCause.InternalReceiveException; }
		if (!closed) inbox.Enqueue((Lost, new object[] { cause }));
	}

	public void Send(byte code, params object[] values)
	{
		byte[] frame = PhotonWire.Frame(code, values);
		NetworkStream s = stream;
		if (closed || s == null) return;
		try { lock (sendGate) s.Write(frame, 0, frame.Length); }
		catch (Exception) { }	// the reading thread reports the lost connection
	}

	public void Close()
	{
		closed = true;
		try { tcp.Close(); } catch (Exception) { }
	}
}
