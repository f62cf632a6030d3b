// Stand-in for Photon's servers (no Photon cloud here): keeps the lobby, the rooms (name, players, max players,
// properties, open), the players (actor numbers, names, properties) and the master client of each room (the
// lowest actor number, or the one a SetMasterClient names), and relays events between the clients of one room,
// caching instantiations for late joiners. It knows nothing of the game. Startable in-process for tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PhotonServer
{
	/// <summary>
	/// LoopbackServer.Start stops any running Hub under a lock and opens a new one, returning the
	/// bound address, which matters when port 0 is used. The Hub accepts TCP clients on a
	/// background thread and gives each one a reading thread and a writing thread. The reading
	/// thread handles each frame under the Hub's lock, so room and lobby state is changed one frame
	/// at a time. Replies are queued in the peer's outbox, and its writing thread sends them, so a
	/// slow client does not hold up the handler. When a client's stream ends or fails, it is
	/// dropped: it leaves its room, and peers in the lobby get a new listing.
	/// </summary>
	public static class LoopbackServer
	{
		static Hub hub;
		static readonly object gate = new object();

		/// <summary>Listens on the address in PHOTON_SERVER (127.0.0.1:5055 when unset).</summary>
		public static IPEndPoint Start() { return Start(PhotonWire.Address()); }
		/// <summary>Listens on 127.0.0.1:port (0 picks a free port; see the returned address).</summary>
		public static IPEndPoint Start(int port) { return Start(new IPEndPoint(IPAddress.Loopback, port)); }
		public static IPEndPoint Start(IPEndPoint address)
		{
			lock (gate)
			{
				hub?.Stop();
				hub = new Hub(address);
				return hub.address;
			}
		}
		/// <summary>Closes the listener and every client's connection (the clients see the server go away).</summary>
		public static void Stop()
		{
			lock (gate)
			{
				hub?.Stop();
				hub = null;
			}
		}
	}

	sealed class Peer
	{
		public TcpClient tcp;
		public readonly BlockingCollection<byte[]> outbox = new BlockingCollection<byte[]>();
		public bool hello, inLobby;
		public string name = string.Empty;
		public IDictionary props = new Dictionary<object, object>();
		public Room room;
		public int actor;
	}

	sealed class Room
	{
		public string name;
		public int maxPlayers, master, nextActor = 1;
		public IDictionary props;
		public string[] lobbyProps;
		public bool open, visible;
		public readonly List<Peer> players = new List<Peer>();
		public readonly List<(int actor, byte[] frame)> cache = new List<(int, byte[])>();
		public bool Full { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
	}

	sealed class Hub
	{
		public readonly IPEndPoint address;
		readonly TcpListener listener;
		readonly object gate = new object();
		readonly List<Peer> peers = new List<Peer>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		volatile bool stopped;

		public Hub(IPEndPoint at)
		{
			listener = new TcpListener(at);
			listener.Start();
			address = (IPEndPoint)listener.LocalEndpoint;
			new Thread(Accept) { IsBackground = true, Name = "Photon server accept" }.Start();
		}

		public void Stop()
		{
			stopped = true;
			try { listener.Stop(); } catch (Exception) { }
			lock (gate)
			{
				foreach (Peer p in peers.ToArray()) Close(p);
				peers.Clear();
				rooms.Clear();
			}
		}

		void Accept()
		{
			while (!stopped)
			{
				TcpClient tcp;
				try { tcp = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				tcp.NoDelay = true;
				var p = new Peer { tcp = tcp };
				lock (gate)
				{
					if (stopped) { tcp.Close(); return; }
					peers.Add(p);
				}
				new Thread(() => Read(p)) { IsBackground = true, Name = "Photon server read" }.Start();
				new Thread(() => Write(p)) { IsBackground = true, Name = "Photon server write" }.Start();
			}
		}

		void Read(Peer p)
		{
			try
			{
				NetworkStream s = p.tcp.GetStream();
				byte code;
				object[] values;
				while ((values = PhotonWire.ReadFrame(s, out code)) != null)
					lock (gate) { if (!stopped) Handle(p, code, values); }
			}
			catch (Exception) { }
			lock (gate) { Drop(p); }
		}

		static void Write(Peer p)
		{
			try
			{
				NetworkStream s = p.tcp.GetStream();
				foreach (byte[] frame in p.outbox.GetConsumingEnumerable()) s.Write(frame, 0, frame.Length);
			}
			catch (Exception) { }
			try { p.tcp.Close(); } catch (Exception) { }
		}

		static void Send(Peer p, byte code, params object[] values) { Post(p, PhotonWire.Frame(code, values)); }
		static void Post(Peer p, byte[] frame)
		{
			try { p.outbox.Add(frame); } catch (InvalidOperationException) { }	// closed
		}
		static void Close(Peer p)
		{
			p.outbox.CompleteAdding();
			try { p.tcp.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			try { p.tcp.Close(); } catch (Exception) { }
		}

		void Handle(Peer p, byte code, object[] v)
		{
			switch (code)
			{
				case PhotonWire.Hello:
					p.hello = true;
					p.name = v.Length > 1 ? (string)v[1] ?? string.Empty : string.Empty;
					Send(p, PhotonWire.Welcome);
					LobbyChanged();
					break;
				case PhotonWire.JoinLobby:
					if (p.room != null) break;
					p.inLobby = true;
					Send(p, PhotonWire.LobbyJoined, Listing());
					break;
				case PhotonWire.CreateRoom:
				case PhotonWire.JoinOrCreate:
				case PhotonWire.JoinRandom:
					Join(p, code, v);
					break;
				case PhotonWire.LeaveRoom:
					Leave(p);
					Send(p, PhotonWire.Left);
					break;
				case PhotonWire.SetProps:
					Merge(p.props, (IDictionary)v[0]);
					if (p.room != null) ToRoom(p.room, p, PhotonWire.Frame(PhotonWire.PropsChanged, p.actor, v[0]));
					break;
				case PhotonWire.SetMaster:
					if (p.room == null || !p.room.players.Exists(q => q.actor == (int)v[0])) break;
					p.room.master = (int)v[0];
					ToRoom(p.room, null, PhotonWire.Frame(PhotonWire.MasterChanged, p.room.master));
					break;
				case PhotonWire.Raise:
					Relay(p, (int)v[0], (int)v[1], (bool)v[2], (byte[])v[3]);
					break;
			}
		}

		// payload of the room operations: name, max players, properties, lobby property names, open, visible,
		// player name, player properties
		void Join(Peer p, byte op, object[] v)
		{
			if (p.room != null) { Fail(p, op, "already in a room"); return; }
			string name = (string)v[0];
			Room r = null;
			switch (op)
			{
				case PhotonWire.JoinRandom:
					foreach (Room each in rooms.Values) if (each.open && each.visible && !each.Full) { r = each; break; }
					if (r == null) { Send(p, PhotonWire.RoomList, Listing()); Fail(p, op, "No match found"); return; }
					break;
				case PhotonWire.JoinOrCreate:
					rooms.TryGetValue(name, out r);
					break;
				case PhotonWire.CreateRoom:
					if (rooms.ContainsKey(name)) { Fail(p, op, "A game with the specified id already exists"); return; }
					break;
			}
			bool created = r == null;
			if (created)
			{
				r = new Room
				{
					name = name == string.Empty ? Guid.NewGuid().ToString() : name,
					maxPlayers = (int)v[1], props = Copy((IDictionary)v[2]), lobbyProps = (string[])v[3],
					open = (bool)v[4], visible = (bool)v[5]
				};
				rooms[r.name] = r;
			}
			else if (!r.open || r.Full) { Fail(p, op, r.open ? "Game full" : "Game closed"); return; }
			p.inLobby = false;
			p.room = r;
			p.actor = r.nextActor++;
			p.name = (string)v[6] ?? string.Empty;
			p.props = Copy((IDictionary)v[7]);
			if (r.players.Count == 0) r.master = p.actor;
			r.players.Add(p);
			var players = new List<object>();
			foreach (Peer q in r.players) players.Add(new object[] { q.actor, q.name, q.props });
			Send(p, PhotonWire.Joined, r.name, r.maxPlayers, r.props, r.open, r.visible, p.actor, r.master, players.ToArray(), created);
			foreach (var cached in r.cache) Post(p, cached.frame);
			ToRoom(r, p, PhotonWire.Frame(PhotonWire.PlayerJoined, p.actor, p.name, p.props));
			LobbyChanged();
		}

		static void Fail(Peer p, byte op, string message) { Send(p, PhotonWire.OpFailed, (int)op, message); }

		void Leave(Peer p)
		{
			Room r = p.room;
			if (r == null) return;
			r.players.Remove(p);
			r.cache.RemoveAll(c => c.actor == p.actor);
			p.room = null;
			if (r.players.Count == 0) rooms.Remove(r.name);
			else
			{
				if (r.master == p.actor)
				{
					r.master = int.MaxValue;
					foreach (Peer q in r.players) r.master = Math.Min(r.master, q.actor);
				}
				ToRoom(r, null, PhotonWire.Frame(PhotonWire.PlayerLeft, p.actor, r.master));
			}
			p.actor = 0;
			LobbyChanged();
		}

		void Drop(Peer p)
		{
			if (!peers.Remove(p)) return;
			Leave(p);
			Close(p);
			LobbyChanged();
		}

		static void Relay(Peer from, int code, int target, bool cache, byte[] data)
		{
			Room r = from.room;
			if (r == null) return;
			byte[] frame = PhotonWire.Frame(PhotonWire.Event, code, from.actor, data);
			if (cache) r.cache.Add((from.actor, frame));
			foreach (Peer q in r.players)
				if ((target == PhotonWire.ToOthers && q != from) || (target == PhotonWire.ToMaster && q.actor == r.master))
					Post(q, frame);
		}

		static void ToRoom(Room r, Peer except, byte[] frame)
		{
			foreach (Peer q in r.players) if (q != except) Post(q, frame);
		}

		// the lobby's list: visible rooms (name, players, max players, the properties named for the lobby, open)
		// and the counts of players, players in rooms and rooms
		object[] Listing()
		{
			var list = new List<object>();
			int inRooms = 0, players = 0;
			foreach (Room r in rooms.Values)
			{
				inRooms += r.players.Count;
				if (!r.visible) continue;
				var shown = new Dictionary<object, object>();
				foreach (string key in r.lobbyProps ?? new string[0]) if (r.props.Contains(key)) shown[key] = r.props[key];
				list.Add(new object[] { r.name, r.players.Count, r.maxPlayers, shown, r.open });
			}
			foreach (Peer p in peers) if (p.hello) players++;
			return new object[] { list.ToArray(), players, inRooms, rooms.Count };
		}

		void LobbyChanged()
		{
			object[] listing = null;
			foreach (Peer p in peers)
				if (p.inLobby)
				{
					listing = listing ?? Listing();
					Send(p, PhotonWire.RoomList, listing);
				}
		}

		static IDictionary Copy(IDictionary table)
		{
			var copy = new Dictionary<object, object>();
			Merge(copy, table);
			return copy;
		}
		static void Merge(IDictionary into, IDictionary changes)
		{
			if (changes == null) return;
			foreach (DictionaryEntry e in changes)
			{
				if (e.Value == null) into.Remove(e.Key);
				else into[e.Key] = e.Value;
			}
		}
	}
}
