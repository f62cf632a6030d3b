// Stand-in for Photon's wire protocol (no Photon cloud here), shared by the PUN client stand-in and the loopback
// server (stubs/PhotonServer links this file): length-prefixed frames of one code byte and tagged values (null,
// int, long, float, double, bool, string, byte[], arrays, tables, and float tuples that the client maps to its
// Vector3 and Quaternion, so the server never needs the engine). The server address comes from PHOTON_SERVER.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

internal sealed class WireFloats
{
	public readonly byte kind;
	public readonly float[] values;
	public WireFloats(byte kind, float[] values) { this.kind = kind; this.values = values; }
}

internal static class PhotonWire
{
	// client -> server operations
	public const byte Hello = 1, JoinLobby = 2, CreateRoom = 3, JoinOrCreate = 5, JoinRandom = 6,
		LeaveRoom = 7, SetProps = 8, SetMaster = 9, Raise = 10;
	// server -> client messages
	public const byte Welcome = 20, LobbyJoined = 21, RoomList = 22, Joined = 23, OpFailed = 24, PlayerJoined = 25,
		PlayerLeft = 26, PropsChanged = 27, MasterChanged = 28, Event = 29, Left = 30;
	// receivers of a raised event
	public const int ToOthers = 0, ToMaster = 2;

	public const string AddressVariable = "PHOTON_SERVER";
	public const string DefaultAddress = "127.0.0.1:5055";
	const int MaxFrame = 16 << 20;

	/// <summary>The server's address: PHOTON_SERVER as host:port, 127.0.0.1:5055 when unset.</summary>
	public static IPEndPoint Address()
	{
		string text = Environment.GetEnvironmentVariable(AddressVariable);
		if (string.IsNullOrWhiteSpace(text)) text = DefaultAddress;
		text = text.Trim();
		int colon = text.LastIndexOf(':');
		string host = colon < 0 ? text : text.Substring(0, colon);
		int port = colon < 0 ? 5055 : int.Parse(text.Substring(colon + 1));
		IPAddress ip;
		if (!IPAddress.TryParse(host.Trim('[', ']'), out ip))
			ip = Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
		return new IPEndPoint(ip, port);
	}

	// ---- types carried as float tuples (the client registers Vector3 and Quaternion) ----
	static readonly Dictionary<Type, (byte kind, Func<object, float[]> to)> byType = new Dictionary<Type, (byte, Func<object, float[]>)>();
	static readonly Dictionary<byte, (Type type, Func<float[], object> from)> byKind = new Dictionary<byte, (Type, Func<float[], object>)>();
	public static void Register(byte kind, Type type, Func<object, float[]> to, Func<float[], object> from)
	{
		byType[type] = (kind, to);
		byKind[kind] = (type, from);
	}
	/// <summary>Makes the tables that come off the wire (the client makes its Hashtable).</summary>
	public static Func<IDictionary> NewTable = () => new Dictionary<object, object>();

	// ---- frames ----
	public static byte[] Frame(byte code, params object[] values)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(0);
		w.Write(code);
		WriteList(w, values ?? new object[0]);
		w.Flush();
		byte[] frame = ms.ToArray();
		BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), frame.Length - 4);
		return frame;
	}

	/// <summary>Reads one frame; null at the end of the stream.</summary>
	public static object[] ReadFrame(Stream s, out byte code)
	{
		code = 0;
		var head = new byte[4];
		if (s.ReadAtLeast(head, 4, false) < 4) return null;
		int length = BitConverter.ToInt32(head, 0);
		if (length < 1 || length > MaxFrame) throw new InvalidDataException("bad frame length " + length);
		var body = new byte[length];
		s.ReadExactly(body);
		var r = new BinaryReader(new MemoryStream(body));
		code = r.ReadByte();
		return ReadList(r);
	}

	/// <summary>Values packed into bytes (an event's content, relayed by the server unread).</summary>
	public static byte[] Pack(object[] values)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		WriteList(w, values ?? new object[0]);
		w.Flush();
		return ms.ToArray();
	}
	public static object[] Unpack(byte[] data) { return ReadList(new BinaryReader(new MemoryStream(data))); }

	static void WriteList(BinaryWriter w, object[] values)
	{
		w.Write(values.Length);
		foreach (object v in values) Write(w, v);
	}
	static object[] ReadList(BinaryReader r)
	{
		var values = new object[r.ReadInt32()];
		for (int i = 0; i < values.Length; i++) values[i] = Read(r);
		return values;
	}

	// tags: 0 null, 1 int, 2 float, 3 bool, 4 string, 5 byte[], 6 float tuple, 7 array, 8 table, 9 long, 10 double
	static void Write(BinaryWriter w, object v)
	{
		if (v != null && byType.TryGetValue(v.GetType(), out var reg)) { WriteFloats(w, reg.kind, reg.to(v)); return; }
		switch (v)
		{
			case null: w.Write((byte)0); break;
			case int i: w.Write((byte)1); w.Write(i); break;
			case float f: w.Write((byte)2); w.Write(f); break;
			case bool b: w.Write((byte)3); w.Write(b); break;
			case string s: w.Write((byte)4); w.Write(s); break;
			case byte[] bytes: w.Write((byte)5); w.Write(bytes.Length); w.Write(bytes); break;
			case WireFloats t: WriteFloats(w, t.kind, t.values); break;
			case long l: w.Write((byte)9); w.Write(l); break;
			case double d: w.Write((byte)10); w.Write(d); break;
			case IDictionary table:
				w.Write((byte)8);
				w.Write(table.Count);
				foreach (DictionaryEntry e in table) { Write(w, e.Key); Write(w, e.Value); }
				break;
			case Array a:
				w.Write((byte)7);
				w.Write(ElementCode(a));
				w.Write(a.Length);
				foreach (object item in a) Write(w, item);
				break;
			default: throw new ArgumentException("Photon can't send a value of type " + v.GetType().Name);
		}
	}
	static void WriteFloats(BinaryWriter w, byte kind, float[] values)
	{
		w.Write((byte)6);
		w.Write(kind);
		w.Write((byte)values.Length);
		foreach (float f in values) w.Write(f);
	}

	static object Read(BinaryReader r)
	{
		byte tag = r.ReadByte();
		switch (tag)
		{
			case 0: return null;
			case 1: return r.ReadInt32();
			case 2: return r.ReadSingle();
			case 3: return r.ReadBoolean();
			case 4: return r.ReadString();
			case 5: return r.ReadBytes(r.ReadInt32());
			case 6:
			{
				byte kind = r.ReadByte();
				var values = new float[r.ReadByte()];
				for (int i = 0; i < values.Length; i++) values[i] = r.ReadSingle();
				return byKind.TryGetValue(kind, out var reg) ? reg.from(values) : new WireFloats(kind, values);
			}
			case 7:
			{
				Type type = ElementType(r.ReadByte());
				var a = Array.CreateInstance(type, r.ReadInt32());
				for (int i = 0; i < a.Length; i++) a.SetValue(Read(r), i);
				return a;
			}
			case 8:
			{
				IDictionary table = NewTable();
				int n = r.ReadInt32();
				for (int i = 0; i < n; i++) { object key = Read(r); table[key] = Read(r); }
				return table;
			}
			case 9: return r.ReadInt64();
			case 10: return r.ReadDouble();
			default: throw new InvalidDataException("unknown value tag " + tag);
		}
	}

	// element codes of typed arrays: the value tags, 16 + kind for float tuples, 0 for anything else (object[])
	static byte ElementCode(Array a)
	{
		Type t = a.GetType().GetElementType();
		if (t == typeof(int)) return 1;
		if (t == typeof(float)) return 2;
		if (t == typeof(bool)) return 3;
		if (t == typeof(string)) return 4;
		if (t == typeof(byte[])) return 5;
		if (t == typeof(long)) return 9;
		if (t == typeof(double)) return 10;
		if (byType.TryGetValue(t, out var reg)) return (byte)(16 + reg.kind);
		if (t == typeof(WireFloats) && a.Length > 0 && a.GetValue(0) is WireFloats first) return (byte)(16 + first.kind);
		return 0;
	}
	static Type ElementType(byte code)
	{
		switch (code)
		{
			case 1: return typeof(int);
			case 2: return typeof(float);
			case 3: return typeof(bool);
			case 4: return typeof(string);
			case 5: return typeof(byte[]);
			case 9: return typeof(long);
			case 10: return typeof(double);
		}
		if (code >= 16) return byKind.TryGetValue((byte)(code - 16), out var reg) ? reg.type : typeof(WireFloats);
		return typeof(object);
	}
}
